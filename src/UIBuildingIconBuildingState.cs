/*
 * Icon that fills a progress bar from its building's quest timer on each state update.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildingIconBuildingState : UIBuildingIconBase
{
	[SerializeField] public Image progressBarImage;
    [SerializeField] public float minValue = .05f;

    protected override void UpdateState()
    {
        base.UpdateState();

        var quest = _parent.Parent;
        if ( quest == null || progressBarImage == null )
            return;

        // Fraction elapsed: a total of 100 with 25 remaining gives 0.75. A fresh quest gives 0,
        // which the clamp raises to minValue.
        var progress = 1f - quest.GetRemainingTime() /  ( float ) quest.DurationTotal;
        progressBarImage.fillAmount = Mathf.Clamp( progress, minValue, 1 );
    }

    public override BuildingIconType GetIconType()
    {
        return BuildingIconType.BuildingState;
    }
}
