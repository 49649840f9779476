/*
 * Moves every saved character within a radius of an old ground point to a new ground point, both
 * at height zero. It runs on start and again on force finish.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class FixCharactersPositionsAction : ScActionBase
    {
        #region Fields

        public float prevx;

        public float prevz;

        public float prevradius;

        public float newx;

        public float newz;

        #endregion

        #region Override methods

        public override void Start()
        {
            base.Start();

            Fix();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            Fix();
        }

        #endregion

        #region Private methods

        private void Fix()
        {
            Vector3 oldPos = new Vector3(prevx, 0, prevz);
            Vector3 newPos = new Vector3(newx, 0, newz);
            var list = StorageController.Instance.SavesData.CharactersData;
            if(list != null)
            {
                foreach(var item in list)
                {
                    var pos = item.GetPosition();
                    // Distance is measured in 3D, so a saved height counts, and the test is
                    // strict. With old point (0, 0) and radius 2, a character at (1, 0, 1) lies
                    // about 1.41 away and moves, while one exactly 2 away stays.
                    if(Vector3.Distance(pos, oldPos) < prevradius)
                    {
                        item.SetPosition(newPos);
                    }
                    
                }
            }
        }

        #endregion
    }
}
