/*
 * Changes a location's shadow to the given side through the locations controller and finishes
 * immediately. An empty location name does nothing.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class LocationShadowAction : ScActionBase
    {
        public string locationName;
        public bool side;

        public override void Start()
        {
            base.Start();
            ChangeLocationShadow();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            ChangeLocationShadow();
        }

        private void ChangeLocationShadow()
        {
            if (!string.IsNullOrEmpty(locationName))
            {
                MonoSingleton<GameController>.Instance.Locations.ChangeLocationShadow(locationName, side);
            }
        }
    }
}
