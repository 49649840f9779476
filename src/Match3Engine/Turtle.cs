/*
 * Keeps a board piece in one slot with gravity off and, when a match of its current shell color
 * happens next to it, steps it one slot left or right. Each step clears whatever lies in the slot
 * ahead, updates the field's block grid, starts a tween coroutine and then switches the shell
 * color. On reaching the last slot in its direction, the piece is handed to the collect logic and
 * destroyed. The _birth stamp taken from SessionAssistant.EventCount keeps it from moving twice in
 * one event.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Match3Engine {
    
    public class Turtle : Block {

        public float moveSpeed;             // Скорость передвижения
        public bool moveRight;              // Вправо (false - влево)
        public bool destroing;              // Переходит ли в другой жетон

        // Наборы цветов
        public int[] colorsID;              // Цвета переключения первого набора
        /// <summary>
        /// Index into colorsID, not a color id; the sprite shown is colors[colorsID[_colorIndex]],
        /// so every colorsID entry must be a valid index into colors.
        /// </summary>
        private int _colorIndex;            // Текущий цвет
        public bool random;                 // Случаный выбор цвета

        public Sprite[] colors;             // Спрайты оболочек
        public SpriteRenderer ShellSpriteRenderer;

        /// <summary>
        /// Инициализация
        /// </summary>
        public override void Initialize() {
            persistant = true;
            slot.gravity = false;
            // Stamping the current event count makes TryCrush ignore near matches from the same
            // event that placed the piece.
            _birth = SessionAssistant.EventCount;
            ShellSpriteRenderer.sprite = colors[colorsID[_colorIndex]];
            // A left-moving piece is mirrored by turning it half a turn around the up axis.
            if (!moveRight)
                transform.Rotate(Vector3.up, 180f);
            _animation = GetComponent<Animation>();
            _animation.Play("Idle");
        }



        public override bool ProcessClear() {
            return base.ProcessClear();
        }

        /// <summary>
        /// Очистка со стороны матча
        /// </summary>
        public override bool ProcessMatchIn() {
            // Returning true with no effect means a match on the piece's own slot leaves it
            // untouched.
            return true;
        }

        /// <summary>
        /// Очистка со стороны взрыва
        /// </summary>
        public override bool ProcessExplodeIn() {
            PlayAnimation();
            return true;
        }

        /// <summary>
        /// Анимация очистки
        /// </summary>
        private void PlayAnimation() {
            _animation = GetComponent<Animation>();
            _animation.Play("Hide");
            _animation.PlayQueued("Idle");
        }

        /// <summary>
        /// Матч рядом: при совпадении цвета попытаться передвинуться
        /// </summary>
        public override bool ProcessMatchNear(int nearId)
        {
            // Only a match whose id equals the current shell color makes the piece step; other
            // colors are ignored.
            if (nearId == colorsID[_colorIndex])
            {
                TryCrush(false);
            }
            return true;
        }

        /// <summary>
        /// Попытка передвинуться
        /// </summary>
        public override void TryCrush(bool force = false) {
            // Equal stamps mean the piece already moved or was placed during this event, so a
            // second near match in the same cascade does nothing.
            if (_birth == SessionAssistant.EventCount)
                return;
            Slot nextSlot = null;
            if (moveRight)
                nextSlot = FieldAssistant.main.GetSlot(slot.x + 1, slot.y);
            else
                nextSlot = FieldAssistant.main.GetSlot(slot.x - 1, slot.y);
            if (nextSlot == null)
                return;

            // Obstacle state of both slots is read before anything is cleared, because later steps
            // use it to decide whether the block grid and gravity are touched.
            bool nextObstacle = false;
            bool currentObstacle = false;
            if (nextSlot.GetObstacle() != null)
                nextObstacle = true;
            if (slot.GetObstacle() != null)
                currentObstacle = true;

            _birth = SessionAssistant.EventCount;
            slot.SetBlock(null);
            slot.ProcessClear();

            // Если следующий слот последний
            // то уничтожить слот с блоком
            if ((moveRight && nextSlot.rightSlot == null)
                || (!moveRight && nextSlot.leftSlot == null))
                DestroyTurtle(nextObstacle);

            DeleteSlotCotent(nextSlot);
            // The coroutine runs up to its first yield right away, so its distance is measured
            // while slot still names the old slot; slot is reassigned only after the tween ends.
            StartCoroutine(CrushRoutine(nextSlot, nextObstacle));

            if (destroing)
                return;

            // Занять слот
            nextSlot.gravity = false;
            nextSlot.waitChip = false;
            nextSlot.SetBlock(this);

            // Reparenting does not move the piece, because DOMove already animates its world
            // position toward the new slot.
            transform.SetParent(nextSlot.transform);

            // Освободить старый слот
            if (!currentObstacle)
                FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;
            
            // Занять следующий
            if (!nextObstacle)
                FieldAssistant.main.field.blocks[nextSlot.x, nextSlot.y] = 1;
            
            // slot still names the old slot here, so the old slot gets its gravity back only when
            // it holds no obstacle, matching the block-grid release above.
            if (!currentObstacle)
                slot.gravity = true;
        }

        /// <summary>
        /// Сменить цвет
        /// </summary>
        void NextColor() {
            // With random on, the new index can equal the old one, so the color may stay the same;
            // otherwise it cycles, e.g. with three colors index 2 wraps to 0.
            if (random)
                _colorIndex = Random.Range(0, colorsID.Length);
            else {
                _colorIndex++;
                if (_colorIndex >= colorsID.Length)
                    _colorIndex = 0;
            }
            ShellSpriteRenderer.sprite = colors[colorsID[_colorIndex]];
        }
        
        /// <summary>
        /// Разрушения на слоте и под ним
        /// </summary>
        private void DeleteSlotCotent(Slot slot) {
            // Here slot is the parameter, the slot ahead, and it hides the field, which is reached
            // as this.slot; a slot with an obstacle is left intact.
            if (slot.GetObstacle())
                return;
            
            Chip chip = slot.GetChip();
            // On a transporter, an empty slot or an Empty chip leaves nothing to clear.
            if (slot.GetTransporter())
            {
                if (chip == null || chip.chipType == "Empty")
                    return;
            }

            if (chip && chip.chipType == "Juice" && 
                !FieldAssistant.main.IsSlotLocked(slot, false)) {
                chip.GetComponent<Juice>().CollectJuice();
                return;
            }

            // Стартовый блок
            if (chip && chip.shell) {
                // Every branch that clears something also records the first move if none has been
                // made yet.
                chip.shell.ProcessClear();
                chip.lockDestroy = false;
                if (!SessionAssistant.logic.IsFirstMoveMaked)
                    SessionAssistant.logic.ProcessFirstMove();
            }
            // Кнопка
            if (slot.GetLock()) {
                slot.GetLock().ProcessClear();
                if (chip)
                    chip.lockDestroy = false;
                if (!SessionAssistant.logic.IsFirstMoveMaked)
                    SessionAssistant.logic.ProcessFirstMove();
            }

            // Пирожное или блок
            if (chip && chip.powerup == Chip.PowerupType.Rainbow && !FieldAssistant.main.IsSlotLocked(slot, false)) {
                var sr = chip.GetComponentInChildren<SpriteRenderer>();
                // Raising the sorting order by 100 draws the rainbow chip above its neighbours
                // while it fires.
                sr.sortingOrder += 100;
                var counts = new int[7];

                foreach (var item in FieldAssistant.main.allChips)
                    if (item.id < 7) 
                        counts[item.id]++;

                var mostId = 0;
                var mostCount = 0;
                for (int i = 0; i < counts.Length; i++) {
                    // Strict greater-than keeps the lowest id on a tie, e.g. counts 4, 6, 6 give
                    // id 1; if no chip has an id below 7, the id stays 0.
                    if (counts[i] > mostCount) {
                        mostCount = counts[i];
                        mostId = i;
                    }
                }

                chip.GetComponent<Rainbow>().ActivateForChipsById(mostId);

                if (!SessionAssistant.logic.IsFirstMoveMaked)
                    SessionAssistant.logic.ProcessFirstMove();
            }
            else if (slot.GetBlock()) {
                // When the slot ahead holds another Turtle, both pieces are collected and both
                // slots are emptied in the block grid.
                if (slot.GetBlock().GetComponent<Turtle>()) {
                    Debug.LogError("Clear Block");
                    DestroyTurtle(false);
                    slot.GetBlock().GetComponent<Turtle>().DestroyTurtle(false);
                    slot.ProcessClear();
                    this.slot.ProcessClear();
                    slot.SetBlock(null);
                    this.slot.SetBlock(null);
                    FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;
                    FieldAssistant.main.field.blocks[this.slot.x, this.slot.y] = 0;
                }
                else
                    slot.GetBlock().ProcessClear();
                if (!SessionAssistant.logic.IsFirstMoveMaked)
                    SessionAssistant.logic.ProcessFirstMove();
            } else if (chip && chip.chipType == "Ground") {
                var ground = slot.transform.GetComponentInChildren<Ground>();
                // Setting the ground's lock power to zero first lets the hammer booster that
                // follows clear it.
                ground.SetLockPower(0);
                slot.ProcessBooster(BoosterType.Hammer);
                if (!SessionAssistant.logic.IsFirstMoveMaked)
                    SessionAssistant.logic.ProcessFirstMove();
            }  else if (slot.ProcessBooster(BoosterType.Hammer)) {
                if (!SessionAssistant.logic.IsFirstMoveMaked)
                    SessionAssistant.logic.ProcessFirstMove();
            }
            // Swapping is unlocked on every path that reaches this point, but not after the early
            // returns above.
            ControlAssistant.UnlockSwap();
        }

        /// <summary>
        /// Сбор
        /// </summary>
        private void DestroyTurtle(bool nextObstacle = false) {
            // Setting destroing makes TryCrush return before it takes over the slot ahead.
            destroing = true;
            if (!nextObstacle) {
                slot.SetBlock(null);
                slot.gravity = true;
                FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;
            }
            var coldata = new CollectItemData();
            coldata.id = id;
            coldata.item = transform;
            coldata.bornPos = transform.position;
            coldata.simple = true;
            SessionAssistant.logic.Collect(coldata);
            // The 0.1 second delay keeps the object alive briefly after it is handed to Collect.
            Destroy(gameObject, 0.1f);
        }

        /// <summary>
        /// Анимация передвижения
        /// </summary>
        IEnumerator CrushRoutine(Slot nextSlot, bool nextObstacle) {
            var dist = Mathf.Abs(slot.x - nextSlot.x);
            // Example: a distance of 1 with moveSpeed 4 gives a 0.25 second linear tween.
            var time = dist / moveSpeed;
            var tween = transform.DOMove(nextSlot.transform.position, time).SetEase(Ease.Linear);
            _animation.Play("Move");
            yield return new WaitForSeconds(tween.Duration(true));

            AudioAssistant.Shot("BlockCrush");
            _animation.Play("Idle");

            // Only here does the slot field move to the new slot, after the tween has finished.
            slot = nextSlot;

            SlotGravity.Reshading();
            NextColor();
        }
    }
}
