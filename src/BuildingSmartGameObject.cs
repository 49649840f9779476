/*
 * Skin switcher that toggles BuildingSkinComponent entries instead of plain children. With a
 * transition it calls SetSkin, and without one it calls ForceSetSkin. It then syncs the active
 * skin's stage objects, plays transitions and updates icons; unlike the base UpdateSkin, it does
 * not spawn workers.
 */
using UnityEngine;

public class BuildingSmartGameObject : BuildingGameObject
{
    /// <summary>
    /// Each entry is matched against skinName by its object name; null entries are skipped.
    /// </summary>
    public BuildingSkinComponent[] buildingSkinComponents;

    public override void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        foreach (BuildingSkinComponent component in buildingSkinComponents)
        {
            if (component == null) { continue; }

            bool active = skinName.Equals(component.name);

            if (transitionType != BuildingTransitionType.None)
            {
                component.SetSkin(active);
            }
            else
            {
                component.ForceSetSkin(active);
            }
            if (active)
            {
                BuildingSkinGameObject buildingSkinBehaviour = component.GetComponent<BuildingSkinGameObject>();
                if (buildingSkinBehaviour != null)
                {
                    buildingSkinBehaviour.UpdateByState(Parent.CurrentState);
                }
            }
        }

        if (transitionType != BuildingTransitionType.None)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }

        if (_showIcons)
        {
            UpdateIcon();
        }
    }

}
