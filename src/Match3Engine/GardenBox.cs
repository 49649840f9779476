/*
 * When the box is hit it loses one level, hides one of its chip sprites, and starts coroutines
 * that make shovel chips at its chip slot positions and fly them to random free cells, where they
 * replace the chip already there. Initialize turns off gravity in its slot and stamps _birth with
 * the current event count, so a hit in that same event is ignored. Each routine records its target
 * cells in a selected-slot set that SessionAssistant shares across all garden boxes, and it holds
 * the waiting and animate counters while the chips fly. At level zero the last routine removes the
 * block and turns gravity back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
	public class GardenBox : Block
	{
		public Transform[] chipSlots;

		SpriteRenderer[] _chipRenderers;



		public override void Initialize()
		{
			slot.gravity = false;

			// Stamping _birth with the current event count makes TryCrush ignore any hit that
			// arrives in the same event in which the box was set up.
			_birth = SessionAssistant.EventCount;
			_chipRenderers = new SpriteRenderer[chipSlots.Length];
			for(var x = 0; x < chipSlots.Length; ++x)
			{
				_chipRenderers[x] = chipSlots[x].GetComponent<SpriteRenderer>();
				// Every chip slot starts with the first sprite shown; TryCrush then turns the
				// renderers off one at a time.
				_chipRenderers[x].sprite = sprites[0];
			}
		}

		public override bool ProcessExplodeIn()
		{
			TryCrush();
			return true;
		}

		public override bool ProcessMatchNear(int nearId)
		{
			return false;
		}

		public override void TryCrush(bool force = false)
		{
			// This allows one crush per event: if two matches hit the box in the same event, only
			// the first one lowers the level.
			if(_birth == SessionAssistant.EventCount)
				return;


			_birth = SessionAssistant.EventCount;

			if(level <= 0) return;

			MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn(null, transform.position);
			AudioAssistant.Shot("RopeCrush");
			level--;
            // The first renderer that is still on gets hidden, but only while there are more
            // renderers than levels left. For example, with 3 renderers and level going from 3 to
            // 2, 3 > 2, so one sprite is hidden.
            if (_chipRenderers.Length > level)
            {
                foreach (var sr in _chipRenderers)
                {
                    if (sr.enabled)
                    {
                        sr.enabled = false;
                        break;
                    }
                }
            }
            
			if(level <= 0)
			{
				level = 0;
				// The final hit starts one routine with destroy set, so the block is removed only
				// after its shovel has landed.
				StartCoroutine(ChipConvertRoutine(chipSlots, slot.x, slot.y, id, 1, true));

				return;
			}

			// Each of these five routines looks for one target cell of its own and launches one
			// shovel.
			for(var i = 0; i < 5; ++i)
				StartCoroutine(ChipConvertRoutine(chipSlots, slot.x, slot.y, id, 1));
		}

		protected IEnumerator ChipConvertRoutine(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount, bool destroy = false)
		{
			// This set is shared by every garden box. Cells are added while they are being
			// targeted and removed after landing, which stops two flights from picking the same
			// cell.
			var globalSelectedSlots = SessionAssistant.GetSelectedSlots(typeof(GardenBox));
			var center = FieldAssistant.main.GetSlot(centerX, centerY);
			if(center == null) yield break;

			var usedSlots = new Dictionary<Slot, Chip>();
			var particles = new List<GameObject>();
            // The ids are the chip ids still to be collected plus the id of every garden box on
            // the field. Cells whose chip has one of these ids are never chosen.
            var ids = SessionAssistant.logic.GetNeedCollectList(true);
		    var gardenBoxes = FieldAssistant.main.GetCachedItems(typeof(GardenBox));
            foreach (GardenBox gardenBox in gardenBoxes)
            {
                if(!ids.Contains(gardenBox.id)) ids.Add(gardenBox.id);
            }

			var i = 0;
			var loop = 0;
			while(i < pointsCount)
			{
				// Picking a random cell can fail, so there are at most 10 tries, and fewer than
				// pointsCount cells may be found.
				if((++loop) > 10) break;

				var node = FieldAssistant.main.GetRandomSlot(null, s => FieldAssistant.main.CanSetChip(s) && !globalSelectedSlots.Contains(s)
					&& s.GetPortal() == null && (!s.GetChip() || !ids.Contains(s.GetChip().id)));

				if(node != null)
				{
					globalSelectedSlots.Add(node);
					usedSlots.Add(node, null);
					i++;
				}
			}

			// This is the shortfall. For example, with pointsCount 1 and no cell found, 1 shovel
			// is made at the box's own cell and matched on the spot.
			var lockedChipsCount = pointsCount - usedSlots.Count;


			SessionAssistant.main.waiting++;
			SessionAssistant.main.animate++;

			var counter = 0;
			var keys = new List<Slot>(usedSlots.Keys);
			foreach(var key in keys)
			{
				// Each shovel starts at the next chip slot position, so chipSlots needs at least
				// pointsCount entries.
				usedSlots[key] = FieldAssistant.main.GetNewShovel(key.x, key.y, pos[counter++].position);

				var chipRenderer = usedSlots[key].GetComponentInChildren<SpriteRenderer>();
				// Sorting order goes up by 50 so the flying shovel draws above the board; it is
				// lowered by the same amount after landing.
				chipRenderer.sortingOrder += 50;
				usedSlots[key].transform.SetParent(null);
				
				var effect = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool.GetObject().Spawn(usedSlots[key].transform, Vector3.zero).gameObject;
				particles.Add(effect);
			}

			for(var n = 0; n < lockedChipsCount; ++n)
			{
				var chip = FieldAssistant.main.GetNewShovel(centerX, centerY, pos[0].position);
                Debug.LogError(chip);
				chip.ProcessMatchIn();
			}

			var maxDuration = 0f;
			foreach(var kvp in usedSlots)
			{
				var duration = AnimationAssistant.main.CollectElemFlyTo(kvp.Value.transform, kvp.Key.transform.position,
					Utils.Rotate2DVec(Vector3.up * 0.5f, Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8f);

				if(duration > maxDuration)
					maxDuration = duration;
			}

			// The wait ends 0.2 s before the longest flight does, so the 0.2 s fade of the old
			// chips overlaps the landing.
			yield return new WaitForSeconds(maxDuration - 0.2f);

			foreach (KeyValuePair<Slot, Chip> kvp in usedSlots)
			{
			    if (kvp.Key.GetChip()){
			        var sprite = kvp.Key.GetChip().GetComponentInChildren<SpriteRenderer>();
			        if (sprite != null)
			        {
			            sprite.DOColor(Constants.TRANSPARENT_COLOR, 0.2f);
			        }
			    }
			}
			yield return new WaitForSeconds(0.15f);

			foreach(var particle in particles)
				Destroy(particle.gameObject);
		    
			foreach (var kvp in usedSlots)
			{
				var chipRenderer = kvp.Value.GetComponentInChildren<SpriteRenderer>();
				chipRenderer.sortingOrder -= 50;

				if (kvp.Key.GetChip())
				{
				    // If the chip now in the target cell is replace-locked or has a protected id,
				    // its fade is cancelled and its colour restored, and the shovel is hidden
				    // instead; otherwise the old chip is hidden and the shovel takes the cell.
				    if (kvp.Key.GetChip().lockReplace || ids.Contains(kvp.Key.GetChip().id))
				    {
				        var sr = kvp.Key.GetChip().GetComponentInChildren<SpriteRenderer>();
				        sr.DOKill();
				        sr.color = Color.white;
				        kvp.Value.HideChip();
				        continue;
				    }
				    kvp.Key.GetChip().HideChip();
				}
				
				kvp.Key.SetChip(kvp.Value);
			}


			yield return new WaitForSeconds(0.1f); //Ждем пока фишки после замены начнут прокрутки

			// The cells are freed for other garden box routines only after the new chips are
			// placed.
			foreach(var kvp in usedSlots)
				globalSelectedSlots.Remove(kvp.Key);


			SessionAssistant.main.waiting--;
			SessionAssistant.main.animate--;


			if(destroy)
			{
				MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn(null, transform.position);
				AudioAssistant.Shot("RopeCrush");

				// The block is removed from its slot, gravity comes back, and the level, now 0, is
				// written into the field's blocks map.
				slot.SetBlock(null);
				Destroy(gameObject);
			    slot.gravity = true;
				
				FieldAssistant.main.field.blocks[slot.x, slot.y] = level;
			}
		}
	}
}
