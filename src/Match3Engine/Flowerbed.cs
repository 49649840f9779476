/*
 * A blocker that loses one level per crush. On reaching zero it turns up to five random board
 * chips into its own chip id with a fly-in animation, then resets itself to level three 0.8
 * seconds later. Initialize caches the chip-slot renderers, which TryCrush hides and Restore shows
 * again. ChipConvertRoutine keeps SessionAssistant.main.matching raised for the whole animation.
 * _birth, compared with SessionAssistant.EventCount, drops a second crush within the same event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using System.Linq;

namespace Match3Engine
{
	public class Flowerbed : Block
	{
		public int id;
		public Sprite[] chipSprites;
		public Transform[] chipSlots;
		public Sprite[] levelSprites;
		public SpriteRenderer levelSr;
		SpriteRenderer[] _chipRenderers;

		public override void Initialize()
		{
			slot.gravity = false;
			// Stamping the current event count makes TryCrush ignore any crush that arrives in the
			// same event as initialization.
			_birth = SessionAssistant.EventCount;

			_chipRenderers = new SpriteRenderer[chipSlots.Length];
			for (int i = 0; i < chipSlots.Length; i++)
			{
				_chipRenderers[i] = chipSlots[i].GetComponent<SpriteRenderer>();
				_chipRenderers[i].sprite = sprites[id];
			}
		}

		public override void TryCrush(bool force = false)
		{
			// Allows at most one level loss per event count, so a second hit in the same event
			// changes nothing.
			if (_birth == SessionAssistant.EventCount)
				return;

			_birth = SessionAssistant.EventCount;

			if (level <= 0)
				return;

			MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn(null, transform.position);

			AudioAssistant.Shot("RopeCrush");
			level--;
			// Example: level 3 becomes 2 and shows levelSprites[1]. Only the crush that takes
			// level 1 to 0 hides the renderers and starts the conversion.
			if (level <= 0)
			{
				level = 0;

				foreach (var sr in _chipRenderers)
					sr.enabled = false;

				levelSr.enabled = false;

				StartCoroutine(ChipConvertRoutine(chipSlots, slot.x, slot.y, id, 5));

				// Restore runs by name 0.8 s later, possibly while the conversion is still
				// animating. It resets to level 3, so levelSprites needs at least three entries.
				Invoke("Restore", 0.8f);
			}
			else
				levelSr.sprite = levelSprites[level - 1];
		}

		protected virtual void Restore()
		{
			level = 3;
			levelSr.sprite = levelSprites[level - 1];
			levelSr.enabled = true;

			foreach (var sr in _chipRenderers)
				sr.enabled = true;
		}

		protected IEnumerator ChipConvertRoutine(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
		{
			var center = FieldAssistant.main.GetSlot(centerX, centerY);
			if (center == null)
				yield break;

			var usedSlots = new Dictionary<Slot, Chip>();
			var particles = new List<GameObject>();

			var ids = new List<int>();
			// Chips whose id equals any flowerbed's id on the board are excluded from selection.
			var flowerbeds = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
			foreach (Flowerbed f in flowerbeds)
			{
				if (!ids.Contains(f.id))
					ids.Add(f.id);
			}

			// i advances only when a slot is found, so the loop ends after pointsCount picks or at
			// the first failed search. Fewer picks than pointsCount is therefore possible.
			for (int i = 0; i < pointsCount;)
			{
				var slot = FieldAssistant.main.GetRandomSlot(
					s =>
					{
						return !usedSlots.ContainsKey(s) && s.GetChip() && ids.IndexOf(s.GetChip().id) == -1;
					},
					s =>
					{
						return FieldAssistant.main.CanReplaceChip(s, true, false) && !(s.topSlot && s.topSlot.GetChip() && s.topSlot.GetChip().lockReplace);
					});
				if (slot != null)
				{
					var chip = slot.GetChip();
					if (chip)
					{
						usedSlots.Add(slot, null);
						i++;
					}
					else
						break;
				}
				else
					break;
			}

			// Raised before the new chips appear and lowered only at the very end, so the matching
			// counter stays busy for the whole animation.
			SessionAssistant.main.matching++;

			int counter = 0;
			var keys = new List<Slot>(usedSlots.Keys);
			foreach (var s in keys)
			{
				// pos is indexed in selection order, so it must hold at least as many transforms
				// as there are chosen slots (up to five from TryCrush).
				usedSlots[s] = FieldAssistant.main.GetNewBerry(s.x, s.y, pos[counter++].position, chipId, 0, 0, true);

				var sr = usedSlots[s].GetComponentInChildren<SpriteRenderer>();
				// The +50 sorting lift keeps flying chips drawn above the board; it is undone
				// after SetChip below.
				sr.sortingOrder += 50;

				usedSlots[s].transform.SetParent(null);
				var particle = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool.GetObject().Spawn(usedSlots[s].transform, Vector3.zero).gameObject;
				particles.Add(particle);
			}

			var maxDuration = 0f;

			foreach (var s in usedSlots)
			{
				var duration = AnimationAssistant.main.CollectElemFlyTo(s.Value.transform, s.Key.transform.position, Utils.Rotate2DVec(Vector3.up * 0.5f, UnityEngine.Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8 * 1f);
				if (duration > maxDuration)
					maxDuration = duration;
			}

			// Fading of the old chips starts 0.2 s before the slowest flight ends. After another
			// 0.3 s the old chips are hidden and the new ones are placed.
			yield return new WaitForSeconds(maxDuration - 0.2f);

			foreach (var s in usedSlots)
			{
				if (s.Key.GetChip())
				{
					s.Key.GetChip().GetComponentInChildren<SpriteRenderer>().DOColor(Constants.TRANSPARENT_COLOR, 0.4f);
				}
			}

			yield return new WaitForSeconds(0.3f);

			foreach (var p in particles)
			{
				GameObject.Destroy(p.gameObject);
			}

			foreach (var s in usedSlots)
			{
				if (s.Key.GetChip())
				{
					s.Key.GetChip().HideChip();
				}

				s.Key.SetChip(s.Value);
				var sr = s.Value.GetComponentInChildren<SpriteRenderer>();
				sr.sortingOrder -= 50;
			}

			yield return new WaitForSeconds(0.1f);

			SessionAssistant.main.matching--;
		}
	}
}
