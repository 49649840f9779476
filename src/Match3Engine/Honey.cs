/*
 * Honey covers one cell. It turns off the cell's gravity, locks the cell, and sets the swap, match
 * and replace locks of its chip, keeping the old values so they can be put back when the honey is
 * cleared. Every explosion, nearby match or clear lowers its lock power by one. A hit at power
 * zero restores the saved flags, zeroes the field's honey map, sends a collect item and despawns
 * the honey. A static change counter, bumped whenever honey appears or goes away, makes every
 * honey piece redraw its borders on its next Update.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
	public sealed class Honey : Immovable, IUnityPoolable
	{
		/// <summary>
		/// This counter is shared by all honey pieces; each one compares it with its own
		/// _prevChangesId.
		/// </summary>
		private static int honeyChanges;

		
		public SpriteRenderer Sr;
		public Sprite[] sprites;
		
		int _lockPower;
		Locker _locker;
		SpriteRenderer topSr;
        BorderedTile _tile;
		int _prevChangesId;
		bool _prevSlotGravity;
		bool _prevSlotLocked;
		bool _prevChipLockSwap;
		bool _prevChipLockMatch;
		bool _prevChipLockReplace;
        Vector3 _defScale;

		#region PRIVATE METHODS

		void Awake()
		{
		    _tile = GetComponent<BorderedTile>();
            if(!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
			_locker = GetComponent<Locker>();
		    _defScale = transform.localScale;
		}

		void OnDestroy()
		{
            FieldAssistant.main.RemoveCachedItem(this);
		}

		void Update()
		{
			// Whenever any honey appears or is removed, every honey piece redraws its borders,
			// because its edges depend on which neighbours still have honey.
			if(_prevChangesId != honeyChanges)
			{
				_prevChangesId = honeyChanges;

				UpdateBorders();
			}
		}

		#endregion

		#region PUBLIC METHODS

		public Action DespawnAction { get; set; }

		public void OnPoolEnter()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public void OnPoolExit()
		{
			FieldAssistant.main.CacheItem(this);
		}

		public Honey Spawn(Transform parent, Vector3 pos)
		{
			transform.SetParent(parent, false);
			transform.position = pos;
		    transform.localScale = _defScale;
			return this;
		}

		public override void Initialize()
		{
			FieldAssistant.main.field.honey[slot.x, slot.y] = 1;
			_prevSlotGravity = slot.gravity;
			_prevSlotLocked = slot.locked;
			
			slot.gravity = false;
			slot.locked = true;

            // The slot must already point at this honey before Initialize runs, since the
            // animation is looked up through slot.GetHoney().
            slot.GetHoney().GetComponent<Animation>().Play("Appear");
			if (slot.GetChip())
			{
				_prevChipLockSwap = slot.GetChip().lockSwap;
				_prevChipLockMatch = slot.GetChip().lockMatch;
				_prevChipLockReplace = slot.GetChip().lockReplace;

                slot.GetChip().lockSwap = true;
                slot.GetChip().lockMatch = true;
                slot.GetChip().lockReplace = true;
			}

			if(sprites.Length > 0) Sr.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];


			// This pushes to the locker any power that was set before Initialize ran.
			SetLockPower(_lockPower);

			// The pre-increment gives this piece the new counter value, so it does not redraw
			// twice, while all the other pieces see the change and redraw.
			_prevChangesId = ++honeyChanges;

			UpdateBorders();
		}


		public void SetLockPower(int power)
		{
			_lockPower = Mathf.Max(0,power);
			_locker.SetPower(_lockPower);
		}

		public bool ProcessExplodeIn()
        {
            NearCrushFunction();
            return true;
		}

		public bool ProcessMatchNear(int nearId)
        {
            NearCrushFunction();
            return true;
		}
	    
		public bool ProcessClear()
		{
			NearCrushFunction();
		    return true;
		}

		void NearCrushFunction()
		{
            // Power counts the hits that come before the clearing one. For example, power 2 drops
            // to 1 and then to 0, and the third hit clears the honey.
            if (_lockPower <= 0)
            {
                MonoSingleton<PoolManager>.Instance.HoneyCrushEffect_Pool.GetObject().Spawn(null, transform.position);

                slot.gravity = _prevSlotGravity;
                slot.locked = _prevSlotLocked;

                if (slot.GetChip())
                {
                    slot.GetChip().lockSwap = _prevChipLockSwap;
                    slot.GetChip().lockMatch = _prevChipLockMatch;
                    slot.GetChip().lockReplace = _prevChipLockReplace;

                }

			    FieldAssistant.main.field.honey[slot.x, slot.y] = 0;

			    SessionAssistant.logic.Collect(new CollectItemData
			    {
			        id = 16,
			        item = transform,
			        bornPos = transform.position,
			        objGenerator = () => MonoSingleton<PoolManager>.Instance.FlyHoney_Pool.GetObject().Spawn(null, Vector3.down * 100).gameObject
			    });

			    // The slot's reference is cleared only if it still points at this piece.
			    if (slot.GetHoney() == this)
			        slot.SetHoney(null);


                // Bumping the counter makes the neighbours that remain draw an edge where this
                // honey used to be.
                honeyChanges++;


                Despawn();
            }
            else
            {
				SetLockPower(_lockPower - 1);

				_locker.Crush();
            }
		}

		void UpdateBorders()
		{
		    if (!slot) return;
            
		    foreach(var kvp in Utils.DirMap)
		    {
		        var dir = kvp.Value;
		        var nSlot = FieldAssistant.main.GetSlot(slot.x + dir[0], slot.y + dir[1]);
		        // A side gets a border when there is no neighbour cell there or the neighbour has
		        // no honey.
		        _tile.Env[kvp.Key] = nSlot == null || nSlot.GetHoney() == null;
		    }
            
            _tile.UpdateState();
		}

		public void Despawn()
		{
			// A pooled piece goes back through DespawnAction; anything else is destroyed.
			if(DespawnAction != null)
				DespawnAction();
		    else Destroy(gameObject);
		}

		#endregion
	}
}
