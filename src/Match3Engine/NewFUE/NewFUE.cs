/*
 * Holds the data and shared behaviour for tutorial steps. FUEStepFieldState is a data asset of
 * grid positions, prefabs, popup text and popup positions. FUEAction is the base for each step:
 * subclasses provide the play coroutine, finish condition and step data. The base blocks board
 * input by disabling every slot collider and the HUD buttons before a step and restoring them
 * afterwards, and it drives the popup window and highlight mask. Every popup and mask helper reads
 * FUEController.fueInProgress, so they may run only while a tutorial is in progress.
 */
using DG.Tweening;
using Match3Engine.NewFUE;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FUEStepFieldState : ScriptableObject
{
    [Serializable]
    public struct Pos
    {
        public int x, y;
    }

    public Pos[] availSlotsPos;
    public Pos centerSlotPos;

    public Pos nearSlotPos;

    public GameObject maskPrefab;
    public GameObject popupPrefab;

    public GameObject[] prefabs;
    public string popupText;

    public Vector2 popupShownPos, popupHidePos;
    public Vector2 popupShownPos2, popupHidePos2;

    public GameObject[] popupItems;
}

namespace Match3Engine.NewFUE
{
    [Serializable]
    public abstract class FUEAction : Assets.Scripts.Cutscene.Node
    {
        public abstract System.Collections.IEnumerator PlayAction();
        public abstract FUECondition GetActionFinishCondition();
        public abstract FUEBaseStepData GetActionData();

        public AliceLocation aliceLocateSide = AliceLocation.LeftSide;
        public TextPopUpStatus textPopUpStatus = TextPopUpStatus.Active;

        protected List<AdditionalItem> additionalItems = new List<AdditionalItem>();


        /// <summary>
        /// Missing slots and slots without a Collider2D are skipped; turning the colliders off
        /// stops taps from reaching the board during a step.
        /// </summary>
        protected virtual void SetAllColliders(bool state)
        {
            for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
            {
                Slot slot = FieldAssistant.main.allSlots[i];
                if (!slot)
                    continue;

                Collider2D coll = slot.GetComponent<Collider2D>();
                if (!coll)
                    continue;

                coll.enabled = state;
            }
        }

        public virtual void SetSceneBeforAction()
        {
            SetAllColliders(false);
            SessionAssistant.main.showHint = false;

            MonoSingleton<HUDController>.Instance.DisableButtons();
        }

        /// <summary>
        /// Additional items are destroyed and the popup and mask fade out over delay. Only after
        /// that wait is the swap checker cleared, hints turned back on, and colliders and buttons
        /// re-enabled.
        /// </summary>
        public virtual System.Collections.IEnumerator SetSceneDefault(float delay)
        {
            for (int i = additionalItems.Count - 1; i >= 0; i--)
            {
                if (additionalItems[i])
                    additionalItems[i].DestroyItem();
                else
                    additionalItems.Remove(additionalItems[i]);
            }

            HidePopup(delay);
            HideMask(delay);

            yield return new WaitForSeconds(delay);

            AnimationAssistant.main.SwapChecker = null;
            SessionAssistant.main.showHint = true;

            SetAllColliders(true);

            MonoSingleton<HUDController>.Instance.EnableButtons();
        }

        public virtual void SetAliceSide()
        {
            // The int cast passes the enum's underlying value, so the window's side index must
            // follow the AliceLocation order.
            UIMatch3FUEWindow ui = FUEController.fueInProgress.popup;
            ui.ChangeAliceSide((int)aliceLocateSide);
        }

        public void SetPopUpText()
        {
            UIMatch3FUEWindow ui = FUEController.fueInProgress.popup;
            if (textPopUpStatus == TextPopUpStatus.Hide)
                ui.HideTextBox();
        }

        protected virtual void ShowPopup( Vector2 showPos, Vector2 hidePos, string textKey )
        {
            var ui = FUEController.fueInProgress.popup;
            var animation = ui.tween;

            if (animation.IsAnimationPlaying())
            {
                animation.DOKill();
            }
            ui.OpenWindow();
            ui.textPanel.SetAsLastSibling();

            animation.TargetElement.anchoredPosition = hidePos;

            animation.fromPosition = showPos;
            animation.toPosition = hidePos;

            animation.isElementShown = false;
            animation.ShowElement();

            if (textPopUpStatus == TextPopUpStatus.Active)
                ui.ShowTextBox( textKey );
            else
                ui.HideTextBox();
        }

        protected virtual void ShowMask(FUEMaskProperties data, Vector2 position, float fromOpacity = 0f, float toOpacity = 1f, float fromScale = 0f, float toScale = 1f, float duration = 1f)
        {
            var mask = FUEController.fueInProgress.mask;
            // Slice is scaled by the final scale up front, while scale and opacity start at their
            // from values and tween toward the to values.
            mask.slice = data.slice * toScale;
            mask.isOn = data.isOn;
            mask.ApplyOnAwake = data.applyOnAWake;
            mask.texture = data.texture;
            mask.position = position;
            mask.scale = fromScale * Vector2.one;
            mask.pivot = data.pivot;
            mask.size = data.size;
            mask.flipXY = data.flipXY;
            mask.mirrorX = data.mirrorX;
            mask.mirrorY = data.mirrorY;
            mask.opacity = fromOpacity;
            mask.additive = data.additive;
            mask.ApplyParams();

            // A tween starts only when the from and to values differ, and each tween step calls
            // ApplyParams so the change is applied every frame.
            if (fromOpacity != toOpacity)
            {
                DOTween.To(() => mask.opacity, x => { mask.opacity = x; mask.ApplyParams(); }, toOpacity, duration);
            }
            if (fromScale != toScale)
            {
                // Only x is tweened and it is copied to y, so the mask scales evenly.
                DOTween.To(() => mask.scale.x, x => { mask.scale.x = mask.scale.y = x; mask.ApplyParams(); }, toScale, duration);
            }
        }

        protected virtual void HidePopup( float delay )
        {
            UIMatch3FUEWindow ui = FUEController.fueInProgress.popup;

            ui.tween.HideElement();
            // CloseWindow is invoked by name after delay, which leaves time for the hide tween.
            ui.Invoke("CloseWindow", delay);
        }

        protected virtual void HideMask( float delay )
        {
            UIImageMaskController mask = FUEController.fueInProgress.mask;

            // Only opacity fades to zero; scale and the other mask settings stay as they are until
            // the next ShowMask.
            DOTween.To(() => mask.opacity, x => { mask.opacity = x; mask.ApplyParams(); }, 0f, delay);
        }

        protected virtual void ShowAdditionalItems()
        {
            FUEBaseStepData data = GetActionData();
            // Only step data of the additional-items type creates items. The list is cleared
            // first, so it tracks just the items from this call, which SetSceneDefault later
            // destroys.
            if (data is FUEWithAdditionalItemsStepData)
            {
                FUEWithAdditionalItemsStepData additionalData = data as FUEWithAdditionalItemsStepData;
                additionalItems.Clear();
                if (additionalData != null)
                {
                    for (int i = 0; i < additionalData.additionalItems.Count; i++)
                    {
                        AdditionalItem item = additionalData.additionalItems[i];
                        additionalItems.Add(item.CreateItem());
                    }
                }
            }
        }
    }
}
