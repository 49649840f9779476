/*
 * Tutorial step that gives colliders only to the available slots and disables the HUD buttons. It
 * waits until the session reports it can finish, then shows the popup, a mask on the centre slot
 * and the extra items. From then on it lets through only swaps between chips in available slots.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [NodeGroup(FUEAttribute.ACTION)]
    public class FUETapBombAction : FUEMatchSlotsAction
    {
        public override IEnumerator PlayAction()
        {
            InitSlots();
            SetAllColliders(false);
            SetAvailColliders(true);
            HUDController.Instance.DisableButtons();

            float scale = data.GetScale();

            // Nothing is shown until CanIFinish returns true.
            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());

            ShowPopup(data.popupShownPositions[0], data.popupHidePositions, data.popupTextKey);
            ShowMask(data.maskProperties, centerSlot.SlotWorldPosition, 0, 1, scale, scale, 1);
            ShowAdditionalItems();

            // Replaces the board's swap check: a swap passes only when both chips are found in
            // availSlots and both of those slots test true. Any chip outside the list gives false.
            AnimationAssistant.main.SwapChecker = delegate (Chip a, Chip b)
            {
                SceneSlot aSlot = availSlots.Find(x => x.Slot.GetChip() == a);
                SceneSlot bSlot = availSlots.Find(x => x.Slot.GetChip() == b);

                return aSlot != null
                    && bSlot != null
                    && aSlot.Slot && bSlot.Slot;
            };
        }

        /// <summary>
        /// Not marked override, so this version runs only when called through FUETapBombAction, as
        /// PlayAction does. After the base version runs, each item goes to the centre slot's UI
        /// position at unit scale and zero rotation.
        /// </summary>
        protected void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for(int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];

                item.transform.position = centerSlot.SlotPositionUI;
                item.transform.localScale = Vector3.one;
                item.transform.localEulerAngles = Vector3.zero;
            }
        }
    }
}
