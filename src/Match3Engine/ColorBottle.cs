/*
 * A grid block that wraps a LiquidBottle component, passes its capacity and fill state through,
 * and steps through a level-defined sequence of target colors. Initialize(data) stores the color
 * list and capacity, shows the first color and subscribes to the bottle's filled, processing and
 * emptied events. When the bottle fills, a collect item with id 29 is reported to the session
 * logic and the full capacity is poured back out. When it empties, the next color is shown, or
 * after the last color the block plays its destroy animation, frees its slot and destroys itself.
 */
using Match3Engine;
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class ColorBottle : Block, ILiquidBottle
    {
        [SerializeField]
        private LiquidBottle bottleImpl;
        [SerializeField]
        public SpriteRenderer luquidRenderer;
        [SerializeField]
        public SpriteRenderer luquidTopRenderer;
        [SerializeField]
        public SpriteRenderer targetChipRenderer;
        [SerializeField]
        public AnimationCurve luquidScaleCurve;
        [SerializeField]
        private Sprite[] targetEnumeration;
        [SerializeField]
        private Sprite[] liquidEnumeration;
        [SerializeField]
        private Sprite[] liquidTopEnumeration;
        public bool destroyed = false;

        /// <summary>
        /// -1 means no color has been assigned yet, and ItSameColor rejects every color in that
        /// state.
        /// </summary>
        public int TargetColor { get; private set; }

        private int[] _colorEnumeration;
        private int _targetColorIndex;

        private readonly String _filledParamName = "_Filled";

        private void Awake()
        {
            _animation = GetComponent<Animation>();

            // If no bottle was assigned in the inspector, the LiquidBottle on the same GameObject
            // is used.
            bottleImpl = bottleImpl ?? GetComponent<LiquidBottle>();

            _targetColorIndex = -1;
            TargetColor = -1;

            // The instance stays in the FieldAssistant cache from Awake until OnDestroy removes
            // it.
            FieldAssistant.main.CacheItem(this);
        }

        #region ILiquidBottle
        public float ReservedCapacity { get { return bottleImpl.ReservedCapacity; } }

        public float FillingProgress { get { return bottleImpl.FillingProgress; } }

        public float FillingProgressLimit { get { return bottleImpl.FillingProgressLimit; } }

        public float Capacity { get { return bottleImpl.Capacity; } set { bottleImpl.Capacity = value; } }

        public bool Filled { get { return bottleImpl.Filled; } }

        public bool Emptied { get { return bottleImpl.Emptied; } }

        public bool FullReserve { get { return bottleImpl.FullReserve; } }

        public bool EmptyReserve { get { return bottleImpl.EmptyReserve; } }

        public bool IsProcessing()
        {
            return bottleImpl.Processing;
        }
        #endregion

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
            // The block is persistant and its slot has gravity off, so nothing falls through it;
            // DestroyRoutine turns gravity back on.
            persistant = true;
            slot.gravity = false;
            _birth = SessionAssistant.EventCount;
        }

        public void Initialize(Match3Level.ColorBottleData data)
        {
            _colorEnumeration = data.colorEnumeration;

            Capacity = data.capacity;

            // OnEmptied advances this index through _colorEnumeration.
            _targetColorIndex = 0;
            // The bottle runs at speed 5 while filling toward a color and at 15 while draining
            // after OnFilled; OnEmptied sets it back to 5.
            bottleImpl.ProccesSpeed = 5;

            SetLiquidSkin(_targetColorIndex);
            SetFilled(0);

            bottleImpl.OnFilled += OnFilled;
            bottleImpl.OnProccesing += OnProccesing;
            bottleImpl.OnEmptied += OnEmptied;
        }

        public void ReserveCapacity(float amount)
        {
            bottleImpl.ReserveCapacity(amount);
        }

        public void FillIn(float amount)
        {
            bottleImpl.FillIn(amount);
        }

        public bool ItSameColor(int checkColor)
        {
            // Also false before Initialize(data), because TargetColor is still -1 then.
            return TargetColor != -1 && TargetColor == checkColor;
        }

        /// <summary>
        /// Matches and explosions in or next to the bottle always return true, whatever the fill
        /// state.
        /// </summary>
        public override bool ProcessMatchIn()
        {
            return true;
        }

        public override bool ProcessExplodeIn()
        {
            return true;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            return true;
        }

        public int GetColorCounts()
        {
            return _colorEnumeration.Length;
        }

        void OnFilled(LiquidBottle bottle)
        {
            bottle.ProccesSpeed = 15.0f;

            // FillIn receives the negated capacity through InvokeHelper with 0.2f, so a bottle of
            // capacity 10 gets FillIn(-10), which drains it completely.
            InvokeHelper.Invoke<float>((castAmount) => FillIn(castAmount), -Capacity, 0.2f);

            var logic = SessionAssistant.logic;

            logic.Collect(new CollectItemData()
            {
                id = 29,
                item = transform,
                bornPos = transform.position,
                objGenerator = () =>
                {
                    // Each collected item's visual is a pooled FlyEnergy object spawned with a
                    // downward offset of 50 units.
                    return MonoSingleton<PoolManager>.Instance.FlyEnergy_Pool.GetObject().Spawn(null, Vector3.down  * 50.0f).gameObject;
                }
            });
        }

        void OnProccesing(LiquidBottle bottle)
        {
            // Fill fraction is progress over capacity, for example 3 of 10 gives 0.3.
            SetFilled(bottle.FillingProgress / bottle.Capacity);
        }

        void OnEmptied(LiquidBottle bottle)
        {
            // The index is incremented before the check; with three colors, emptying at index 2
            // makes it 3, which fails the test and starts destruction.
            if ((_targetColorIndex += 1) < _colorEnumeration.Length)
            {
                bottle.ProccesSpeed = 5.0f;

                SetLiquidSkin(_targetColorIndex);
                // Passing the negated current reservation clears whatever was reserved for the
                // previous color.
                ReserveCapacity(-ReservedCapacity);
            }
            else
            {
                StartCoroutine(DestroyRoutine());
            }

        }

        void SetFilled(float value)
        {
            luquidRenderer.material.SetFloat(_filledParamName, value);
            // With the liquid sprite at local y 0, a height of 1 and value 0.5, the bottom is -0.5
            // and the level is 0; the top sprite sits 0.015 below that level, and its z becomes 0.
            float charge_bottom = luquidRenderer.transform.localPosition.y - luquidRenderer.sprite.bounds.size.y * 0.5f;
            float charge_level = charge_bottom + luquidRenderer.sprite.bounds.size.y * value;
            luquidTopRenderer.transform.localPosition = new Vector3(luquidTopRenderer.transform.localPosition.x, charge_level - 0.015f);
            // The surface sprite is scaled by the curve evaluated at the same 0..1 fraction.
            luquidTopRenderer.transform.localScale = Vector3.one * luquidScaleCurve.Evaluate(value);
        }

        void SetLiquidSkin(int index)
        {
            // TargetColor indexes all three sprite arrays, so each array needs an entry for every
            // color value that appears in the enumeration.
            TargetColor = _colorEnumeration[index];

            targetChipRenderer.sprite = targetEnumeration[TargetColor];
            luquidRenderer.sprite = liquidEnumeration[TargetColor];
            luquidTopRenderer.sprite = liquidTopEnumeration[TargetColor];
        }

        IEnumerator DestroyRoutine()
        {
            AudioAssistant.Shot("BlockCrush");

            // Handlers are removed before the animation so no further bottle events reach a block
            // that is being destroyed.
            bottleImpl.OnFilled -= OnFilled;
            bottleImpl.OnProccesing -= OnProccesing;
            bottleImpl.OnEmptied -= OnEmptied;

            _animation.Play("Destroy");

            yield return new WaitWhile(() => _animation.isPlaying);

            // The field grid cell is cleared and gravity is restored before reshading, so chips
            // can fall into the freed slot.
            FieldAssistant.main.field.blocks[slot.x, slot.y] = 0;

            slot.gravity = true;

            SlotGravity.Reshading();

            slot.SetBlock(null);

            destroyed = true;

            slot.SetColorBottle(null);

            Destroy(gameObject);
        }

    }
}
