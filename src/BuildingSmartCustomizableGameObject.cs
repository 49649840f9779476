/*
 * Skin switcher for customizable buildings. Compared with BuildingSmartGameObject, it skips
 * repeated requests for the same skin and completes running child tweens first. It also leaves the
 * previously shown skin active for SetSkin(false) to act on. It does not spawn workers.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// <para> Needed for customize and seasons buildings</para>
/// <para> Just add it for new buildings which will use skins</para>
/// </summary>
public class BuildingSmartCustomizableGameObject : BuildingSmartGameObject
{
    public string lastSkinName = string.Empty;

    public override void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {
        // Example: with lastSkinName "red", a request for "red" with transition None returns at
        // once. A FreeCustomization request still replays the switch.
        if (lastSkinName == skinName && transitionType != BuildingTransitionType.FreeCustomization) { return; }

        // Finishes any running BuildingSkinChildItem tween so that the new switch starts from
        // settled values.
        for (int i = 0; i < goTransitions.Length; i++)
        {
            var t = goTransitions[i];
            if (!t) { continue; }
            var buildingSkinChildItem = t.GetComponent<BuildingSkinChildItem>();
            if (buildingSkinChildItem && buildingSkinChildItem.tween != null && buildingSkinChildItem.tween.IsPlaying()) { buildingSkinChildItem.tween.Complete(); }
        }

        for (int i = 0; i < buildingSkinComponents.Length; i++)
        {
            var component = buildingSkinComponents[i];
            if (component == null) { continue; }
            var active = skinName.Equals(component.name);

            component.SetSkin(active);
            if (active)
            {
                BuildingSkinGameObject buildingSkinBehaviour = component.GetComponent<BuildingSkinGameObject>();
                if (buildingSkinBehaviour != null)

                {
                    buildingSkinBehaviour.UpdateByState(Parent.CurrentState);
                }
            }
            else
            {
                // Every non-matching skin except the last one shown is hidden at once.
                if (component.name != lastSkinName)
                {
                    component.gameObject.SetActive(active);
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

        // Recorded only after a full switch, so the first call, made while the name is still
        // empty, always proceeds unless the requested name is also empty.
        lastSkinName = skinName;
    }

}
