/*
 * Makes a building customizable and gives it its default customize skin as a free customization,
 * unless it is already customizable. Start and ForceFinish both run this check.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class BuildingDefaultCustomizeAction : ScBuildingBase
    {
        public BuildingDefaultCustomizeAction()
        {
        }

        public override void Start()
        {
            base.Start();
            CustomizeByDefault();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            CustomizeByDefault();
        }

        private void CustomizeByDefault()
           
        {
            if (Building == null)
                return;

            // Once the building is customizable, later calls change nothing. This makes a
            // ForceFinish after Start a no-op.
            if (!Building.IsCustomizable())
            {
                Building.MakeCustomizeable();
                Building.ChangeCustomizeSkin(GetDefaultCustomizeSkin().Name,
                    BuildingTransitionType.MakeCustomizable);
                // The default skin is looked up again here and granted as a free customization.
                Building.GetFreeCustomization(Building.GetDefaultCustomizeSkin());
            }
        }

        private BuildingSkinOption GetDefaultCustomizeSkin()
            
        {
            return Building.GetDefaultCustomizeSkin();
        }
    }
}
