/*
 * Base action that moves each additional item to a point near the step's target position, pulled
 * slightly toward the popup.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEShowUIAction : FUEAction
    {
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for(int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];
                // GetActionData must return a FUESearchItemStepData or a subtype of it; any other
                // type gives null here.
                FUESearchItemStepData Data = GetActionData() as FUESearchItemStepData;
                Vector2 position = Vector2.zero;

                if(i < Data.additionalItemsOffset.Count)
                {
                    position = Data.additionalItemsOffset[i];
                }
                Vector2 itemPoint = Data.GetPosition() + position;
                Vector3 popupPosition = FUEController.fueInProgress.popup.transform.position;
                // The lerp by 0.15 moves the item 15% of the way toward the popup: target (100, 0)
                // and popup (200, 0) give (115, 0). The UI camera then converts the point to world
                // space.
                item.transform.position = (Vector2)UIMainController.Instance.GetUICamera().ScreenToWorldPoint(Vector3.Lerp(itemPoint, popupPosition, 0.15f));
            }
        }
    }
}
