/*
 * Runs the swap booster while the component is enabled: it listens to slot press and release
 * events and starts SwapRoutine. A press selects a slot only if the slot can be swapped and has at
 * least one swappable neighbour. If needMask is set, the press also shows a UI highlight mask. The
 * mask's prefab number and flip or mirror flags come from which neighbours are swappable. A
 * release on the same slot clears the selection unless SelectMode keeps it. SwapRoutine forces
 * swap mode until a move is registered, then resets state and consumes the booster. OnDisable
 * unsubscribes and resets.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine {
    public class BoosterSwap : MonoBehaviour {
        // Масочные поля между которыми карта вырезается
        private const int LEFT_SIDE = 0;
        private const int RIGHT_SIDE = 1;
        private const int TOP_SIDE = 2;
        private const int BOTTOM_SIDE = 3;

        public Action<Slot> OnSelectSlot;
        public bool needMask = true;

        // Возвращает и устанавливает выбранный слот
        public Slot SelectedSlot {
            get => _selectedSlot;
            private set {
                if (_selectedSlot != value) {
                    _selectedSlot = value;
                    OnSelectSlot?.Invoke(_selectedSlot);
                }
            }
        }

        public bool SelectMode = false;
        public bool LockIfSelected = false;

        private Slot _selectedSlot;
        private UIImageMaskController _currentMask;
        private Coroutine _currSwapRoutine;
        private bool _selector;
        private float _scale = 1f;

        /// <summary>
        /// Destroys the mask and clears the selection, which notifies OnSelectSlot with null if a
        /// slot was selected. It also stops the pending swap routine and clears the SelectMode
        /// toggle.
        /// </summary>
        private void SoftReset() {
            if (_currentMask)
                Destroy(_currentMask.gameObject);

            SelectedSlot = null;
            if (_currSwapRoutine != null) {
                StopCoroutine(_currSwapRoutine);
                _currSwapRoutine = null;
            }

            _selector = false;
        }

        private void OnEnable() {
            ControlAssistant.OnPressStartSlot += OnPressStartSlotHandler;
            ControlAssistant.OnPressEndSlot += OnPressEndSlotHandler;
            _currSwapRoutine = StartCoroutine(SwapRoutine());
            _scale = FieldCamera.GetFieldScale();
        }

        private void OnDisable() {
            ControlAssistant.OnPressStartSlot -= OnPressStartSlotHandler;
            ControlAssistant.OnPressEndSlot -= OnPressEndSlotHandler;
            AnimationAssistant.main.forceSwap = false;
            SoftReset();
            this.StopAllCoroutines();
        }

        //Выбор слота при нажатии
        private void OnPressStartSlotHandler(Slot slot) {
            if (!enabled)
                return;

            // Only one slot is selected at a time; new presses are ignored until the current
            // selection is released.
            if (SelectedSlot != null)
                return;

            if (!CheckSlotForSwap(slot))
                return;

            if (_currentMask)
                Destroy(_currentMask.gameObject);

            var maskId = GetMaskId(slot, out var sides);

            // A mask id of 0 means no neighbour can be swapped, so the slot is not selected at
            // all.
            if (maskId == 0) {
                return;
            }

            SelectedSlot = slot;

            if (needMask) {
                // The mask id picks the prefab, SwapMask1 to SwapMask5.
                var prefab = ResourceManager.GetResource<GameObject>($"UI/Match3/SwapMask/SwapMask{maskId}");

                Vector2 pos = MonoSingleton<FieldCamera>.Instance.camera.WorldToScreenPoint(slot.transform.position);

                // The mask fades from 0.5 to full opacity and shrinks from 1.2 times to 1 times
                // GetScale over 0.4 seconds.
                _currentMask = CreateMask(prefab, pos, 0.5f, 1f, GetScale() * 1.2f, GetScale(), 0.4f);

                SetupMask(_currentMask, maskId, sides);
            }
        }

        // для анимации свапа под телефон
        public virtual float GetScale() {
            var p1 = FieldCamera.WorldToScreenPoint(Vector3.one * FieldAssistant.main.slotOffset);
            var p0 = FieldCamera.WorldToScreenPoint(Vector3.zero);
            float dist = Vector3.Distance(p1, p0);
            return dist / 135f;
        }
        
        //Выбор слота для свапа
        private void OnPressEndSlotHandler(Slot slot) {
            if (!enabled)
                return;

            // A release counts only on the selected slot; releasing over another slot keeps the
            // selection.
            if (SelectedSlot == null || SelectedSlot != slot)
                return;

            // In SelectMode, the first release on the slot turns _selector on and keeps the
            // selection, and a second release turns it off and deselects. With LockIfSelected,
            // once _selector is on, releases never deselect; only SoftReset does.
            if (SelectMode) {
                if (LockIfSelected && _selector)
                    return;

                _selector = !_selector;
                if (_selector)
                    return;
            }

            SelectedSlot = null;

            if (_currentMask)
                Destroy(_currentMask.gameObject);
        }

        //Проверка, что слот нам подходит
        private bool CheckSlotForSwap(Slot slot) {
            // Edge neighbours are null and fail here, as do locked slots, empty slots and chips
            // with lockSwap.
            return slot != null
                   && !FieldAssistant.main.IsSlotLocked(slot)
                   && slot.GetChip()
                   && !slot.GetChip().lockSwap;
        }

        //Определяем id маски и с каких сторон её нужно вырезать (доступные слоты для свапа с выбранным)
        private int GetMaskId(Slot slot, out bool[] sides) {
            var ret = 0;
            sides = new bool[4];

            bool cleftSlot = sides[LEFT_SIDE] = CheckSlotForSwap(slot.leftSlot);
            bool crightSlot = sides[RIGHT_SIDE] = CheckSlotForSwap(slot.rightSlot);
            bool ctopSlot = sides[TOP_SIDE] = CheckSlotForSwap(slot.topSlot);
            bool cbottomSlot = sides[BOTTOM_SIDE] = CheckSlotForSwap(slot.bottomSlot);

            if (cleftSlot)
                ret++;

            if (crightSlot)
                ret++;

            if (ctopSlot)
                ret++;

            if (cbottomSlot)
                ret++;


            if (ret == 2) {
                if (cleftSlot && ctopSlot ||
                    ctopSlot && crightSlot ||
                    cbottomSlot && crightSlot ||
                    cbottomSlot && cleftSlot
                ) {
                    ret = 5;
                    //Угол
                }
            }

            return ret;
        }

        //Установка параметров маски (превращение в уголок и т.п.)
        private void SetupMask(UIImageMaskController mask, int maskId, bool[] sides) {
            if (maskId == 1) {
                //|_
                if (sides[LEFT_SIDE]) {
                    mask.flipXY = true;
                    mask.mirrorY = true;
                }
                else if (sides[RIGHT_SIDE]) {
                    mask.flipXY = true;
                }
                else if (sides[BOTTOM_SIDE]) {
                    mask.mirrorY = true;
                }
            }

            if (maskId == 2) {
                //T
                if (sides[LEFT_SIDE])
                    mask.flipXY = true;
            }

            if (maskId == 3) {
                // For id 3 the missing side decides the orientation.
                if (!sides[LEFT_SIDE]) {
                    mask.mirrorX = true;
                }
                else if (!sides[TOP_SIDE]) {
                    mask.flipXY = true;
                }
                else if (!sides[BOTTOM_SIDE]) {
                    mask.flipXY = true;
                    mask.mirrorX = true;
                }
            }

            if (maskId == 5) {
                if (sides[RIGHT_SIDE] && sides[TOP_SIDE]) {
                    mask.mirrorX = true;
                }
                else if (sides[RIGHT_SIDE] && sides[BOTTOM_SIDE]) {
                    mask.mirrorX = true;
                    mask.mirrorY = true;
                }
                else if (sides[LEFT_SIDE] && sides[BOTTOM_SIDE]) {
                    mask.mirrorY = true;
                }
            }

            mask.ApplyParams();
        }

        //Создание маски
        private UIImageMaskController CreateMask(GameObject prefab, Vector2 pos, float fromOpacity, float toOpacity,
            float fromScale, float toScale,
            float duration = 1f) {
            // The mask is parented under the popup container with worldPositionStays false. Its
            // initial values take effect only when ApplyParams runs, either from SetupMask or from
            // a tween step.
            var go = Instantiate(prefab);
            var mask = go.GetComponent<UIImageMaskController>();

            mask.transform.SetParent(UIMainController.Instance.GetWindow("Match3PopupsRoot").ContainerForPopups, false);

            mask.position = pos;
            mask.scale = Vector2.one * fromScale;
            mask.opacity = fromOpacity;

            // A tween starts only if the start and end values differ, and each step reapplies the
            // mask parameters.
            if (fromOpacity != toOpacity)
                DOTween.To(
                    () => mask.opacity,
                    x => {
                        mask.opacity = x;
                        mask.ApplyParams();
                    }, toOpacity, duration);

            if (fromScale != toScale)
                DOTween.To(
                    () => mask.scale.x,
                    x => {
                        // Both axes are set from x so the scale stays uniform.
                        mask.scale.x = mask.scale.y = x;
                        mask.ApplyParams();
                    }, toScale, duration);

            return mask;
        }

        //Сам свап
        private IEnumerator SwapRoutine() {
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait));

            var currentEventCount = SessionAssistant.EventCount;
            var currentMovesCount = SessionAssistant.MovesCount;
            AnimationAssistant.main.forceSwap = true;
            // The loop runs while either counter is unchanged, so forceSwap stays on until both
            // the event count and the move count have moved past their snapshots.
            while (currentEventCount == SessionAssistant.EventCount || currentMovesCount == SessionAssistant.MovesCount) {
                yield return 0;
            }

            AnimationAssistant.main.forceSwap = false;

            SessionAssistant.MovesCount++;

            SoftReset();
                
            // Analytics records the booster only when UseBooster returns true, but the booster is
            // deselected either way.
            if (MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Swap)) {
                SessionAssistant.logic.AnalyticsCollector.OnUseBooster(BoosterType.Swap);
            }

            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Swap);
            if(!SessionAssistant.logic.IsFirstMoveMaked)
                SessionAssistant.logic.ProcessFirstMove();
            
            MonoSingleton<HUDController>.Instance.RefreshBoosterButtons();
        }
        
    }
}
