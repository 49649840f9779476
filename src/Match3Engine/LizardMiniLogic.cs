/*
 * Drives lizard pieces on a match-3 field. Initialize reads spawn settings, caches the field's
 * lizards and, when lizard holes exist, starts MainRoutine: it waits out the opening moves, spawns
 * the first lizards, then loops every frame. Each time the move counter drops, it waits for the
 * board to settle, pushes each lizard one slot up, and fails the level through a pause and a
 * window if a lizard can leave the top of the field. Further spawns are limited by the on-field
 * cap, the level total and the moves since the last spawn; MoveLizardsDown clears the failed flag
 * and moves lizards back down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class LizardMiniLogic : LevelMiniLogic
	{
		private int _bornMoves;
		private int _rebornMoves;
		private int _maxOnField;
		private int _total;

		/// <summary>
		/// Counts lizards present or spawned; it starts at the lizards already on the field and
		/// HideLizard lowers it.
		/// </summary>
		private int _bornCount;

		private int _prevMovesCount;
		/// <summary>
		/// Move counter value at the latest spawn; spawn spacing is measured from here.
		/// </summary>
		private int _lastBornMovesCount;
		private int _initMovesCount;

		private List<MonoBehaviour> _cachedLizardHoleList;
		private List<MonoBehaviour> _cachedLizardList;

		private float swapDuration = 0.5f;

		public int NeedCollectCount { get { return this._total; } }

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			// Set at once, so this rule never holds back level completion.
			this._complete = true;

			// A negative opening delay becomes 0.
			this._bornMoves = Mathf.Max(0, fd.lizardSettings.bornMovesCount);
			this._rebornMoves = 0;
			this._maxOnField = fd.lizardSettings.maxOnField;
			this._total = fd.lizardSettings.squidLevelTarget;

			this._prevMovesCount = SessionAssistant.MovesCount;

			this._cachedLizardList = FieldAssistant.main.ForceCachedItemsList(typeof(Lizard));
			this._bornCount = this._cachedLizardList.Count;
			this._initMovesCount = SessionAssistant.MovesCount;

			// Without lizard holes MainRoutine is not started, so lizards neither spawn nor climb.
			if (FieldAssistant.main.HasCachedItems(typeof(LizardHole)))
			{
				this._cachedLizardHoleList = FieldAssistant.main.GetCachedItems(typeof(LizardHole));

				base.StartCoroutine(this.MainRoutine());
			}
		}

		public void HideLizard(Lizard lizard)
		{
			// Unity's null check: a null or destroyed lizard leaves the count unchanged.
			if (lizard)
			{
				this._bornCount--;
			}
		}

		public override void ResetAll()
		{
			base.ResetAll();
			this._rebornMoves = 0;
			this._maxOnField = 0;
			this._total = 0;

			this._bornCount = 0;

			this._prevMovesCount = 0;
		}

		protected override System.Collections.IEnumerator MainRoutine()
		{
			if (_cachedLizardHoleList == null) { yield break; }

			// Moves count down, so this waits until _bornMoves moves are spent; e.g. starting at
			// 20 with _bornMoves 3, the first spawn comes at 17.
			while ((_initMovesCount - SessionAssistant.MovesCount) < _bornMoves)
			{
				yield return 0;
			}

			// Spawns as many as both limits allow: cap 4 with 1 on the field and total 10 with 8
			// born gives min(3, 2) = 2.
			this.AddLizardOnField(Mathf.Min(this._maxOnField - this._cachedLizardList.Count, this._total - this._bornCount));

			WaitForSeconds wait_300 = new WaitForSeconds(0.3f);

			Utils.WaitWhile wait_canWait100 = new Utils.WaitWhile(SessionAssistant.main.CanIWait, 0.1f);
			UnityEngine.WaitWhile waitWhileLizardsMoving = new UnityEngine.WaitWhile(() => { return this.HasMovingLizards(); });

			while (true)
			{
				if (_failed)
				{
					yield return 0;
				}

				if (SessionAssistant.MovesCount <= 0)
				{
					yield return 0;
				}

				// Moves were added: _lastBornMovesCount shifts by the same amount so the gap since
				// the last spawn is kept. E.g. prev 5 and last spawn 8, moves become 10: remaining
				// 3, last spawn 13.
				if (SessionAssistant.MovesCount > this._prevMovesCount)
				{
					int remaining = this._lastBornMovesCount - this._prevMovesCount;
					this._prevMovesCount = SessionAssistant.MovesCount;
					this._lastBornMovesCount = this._prevMovesCount + remaining;
				}
				else if (SessionAssistant.MovesCount < this._prevMovesCount)
				{
					this._prevMovesCount = SessionAssistant.MovesCount;

					// Waits a short pause, then until the session allows waiting, then with
					// animate and matching raised until no lizard is moving, missing a slot or
					// being destroyed, so the climb starts from settled positions.
					yield return wait_300;

					yield return wait_canWait100;

					SessionAssistant.main.animate++;
					SessionAssistant.main.matching++;
					yield return waitWhileLizardsMoving;

					// Each lizard tries to go one slot up. It is skipped if its chip is dying or
					// its slot awaits a chip. If the slot above exists, is not waiting and is not
					// locked, a live non-lizard chip there is swapped; no chip, an empty chip or a
					// dying one is replaced by moving in; a lizard above blocks.
					foreach (Lizard lizard in _cachedLizardList)
					{
						if (lizard.GetChip().destroing)
						{
							continue;
						}

						Slot b1 = lizard.GetChip().parentSlot.slot;
						Slot t1 = b1.topSlot;

						if (b1.waitChip)
						{
							continue;
						}
						if (t1 && !t1.waitChip && !FieldAssistant.main.IsSlotLocked(t1))
						{
							Chip c1 = t1.GetChip();
							if (c1 && !c1.destroing && c1.chipType != "Empty")
							{
								if (c1.GetComponent<Lizard>() == null)
								{
									this.StartCoroutine(this.SwapTwoItems(lizard, c1));
								}
							}
							else
							{
								this.StartCoroutine(this.SwapOneItem(lizard, t1));
							}
						}
					}
					SessionAssistant.main.matching--;
					SessionAssistant.main.animate--;

					// Checked again after the session settles, so only a lizard still at the edge
					// then fails the level.
					if (this.HasCanRunAwayLizards())
					{
						UnityEngine.WaitWhile wait = new UnityEngine.WaitWhile(() => { return !SessionAssistant.main.CanIWait(); });
						yield return wait;

						if (this.HasCanRunAwayLizards())
						{
							this.ForceFailLevel();
						}
					}
				}

				// A further spawn needs the total not yet reached, room under the cap, and more
				// than _rebornMoves moves since the last spawn; _rebornMoves is set to 0, so one
				// spent move is enough.
				if (this._bornCount < this._total && this._cachedLizardList.Count < this._maxOnField && this._lastBornMovesCount - SessionAssistant.MovesCount > this._rebornMoves)
				{
					int newLizards = Mathf.Min(this._maxOnField - this._cachedLizardList.Count, this._total - this._bornCount);
					this.AddLizardOnField(newLizards);
				}

				yield return 0;
			}
		}

		/// <summary>
		/// A lizard can run away when no slot lies directly above it and none lies in its column
		/// from two above up to fieldHeight, or when two above already exceeds fieldHeight. A gap
		/// with slots higher in the column does not count.
		/// </summary>
		private bool HasCanRunAwayLizards()
		{
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().destroing)
				{
					continue;
				}
				Slot lizardSlot = lizard.GetChip().parentSlot.slot;
				Slot topSlot = FieldAssistant.main.GetSlot(lizardSlot.x, lizardSlot.y + 1);
				if (!topSlot)
				{
					// it possible to run away?
					if (lizardSlot.y + 2 <= FieldAssistant.fieldHeight)
					{
						bool hasUpSlot = false;
						for (int y = lizardSlot.y + 2; y <= FieldAssistant.fieldHeight; y++)
						{
							if (FieldAssistant.main.GetSlot(lizardSlot.x, y))
							{
								hasUpSlot = true;
								break;
							}
						}

						if (!hasUpSlot)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
			}
			return false;
		}

		private void ForceFailLevel()
		{
			if (_failed) { return; }

			_failed = true;

			this.StartCoroutine(this.ForceFailLevelRoutine());
		}

		private System.Collections.IEnumerator ForceFailLevelRoutine()
		{
			SessionAssistant.main.PauseSession();

			yield return new WaitForSeconds(0.5f);

			var window = UIMainController.Instance.GetWindow<UILizardRunAwayWindow>("LizardRunAway");
			window.SetData(SessionAssistant.logic.Collecting);
			window.OpenWindow();
		}

		/// <summary>
		/// For each live lizard, the farthest of up to steps slots below that exists, accepts a
		/// replacement and does not hold a chip id still needed for collection becomes the target.
		/// The chip there is hidden as the lizard arrives.
		/// </summary>
		public void MoveLizardsDown(int steps)
		{
			// Clearing it lets ForceFailLevel fail the level again on a later run-away.
			this._failed = false;

			var excludeIds = SessionAssistant.logic.GetNeedCollectList(true);
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().destroing)
				{
					continue;
				}

				Slot lSlot = lizard.GetChip().parentSlot.slot;
				Slot foundedDownSlot = null;

				for (int i = 1; i <= steps; i++)
				{
					Slot downSlotBase = FieldAssistant.main.GetSlot(lSlot.x, lSlot.y - i);
					if (downSlotBase &&
						FieldAssistant.main.CanReplaceChip(downSlotBase, true, false) &&
						!excludeIds.Contains(downSlotBase.GetChip().id))
					{
						foundedDownSlot = downSlotBase;
					}
				}

				if (foundedDownSlot)
				{
					this.StartCoroutine(this.SwapOneItem(lizard, foundedDownSlot, true));
				}
			}
		}

		private bool HasMovingLizards()
		{
			foreach (Lizard lizard in _cachedLizardList)
			{
				if (lizard.GetChip().move
					|| lizard.GetChip().parentSlot == null
					|| lizard.GetChip().destroing)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Picks up to count holes in random order, preferring holes without plus; plus holes are
		/// tried only when too few plain holes qualify. A hole is skipped if its chip is locked
		/// against replacement or is still needed for collection. Each chosen hole's chip is hidden
		/// and a lizard is made in its slot.
		/// </summary>
		private void AddLizardOnField(int count)
		{
			if (count <= 0) { return; }

			List<MonoBehaviour> lizardHoles = FieldAssistant.main.GetCachedItems(typeof(LizardHole));
			List<MonoBehaviour> tArray = new List<MonoBehaviour>(lizardHoles);

			var excludeIds = SessionAssistant.logic.GetNeedCollectList(true);
			List<LizardHole> resultHoles = new List<LizardHole>();

			for (int i = tArray.Count - 1; i >= 0; i--)
			{
				// Random picks without replacement: each pass removes one random entry, so every
				// hole is tried at most once.
				int ri = UnityEngine.Random.Range(0, tArray.Count);
				LizardHole lhole = (LizardHole)tArray[ri];
				tArray.RemoveAt(ri);

				// Fil 1 cell lizards first
				if (lhole.plus)
				{
					continue;
				}

				if (lhole.GetChip())
				{
					if (lhole.GetChip().lockReplace)
					{
						continue;
					}
					if (excludeIds.Contains(lhole.GetChip().id))
					{
						continue;
					}
				}

				resultHoles.Add(lhole);

				if (resultHoles.Count >= count)
				{
					break;
				}
			}

			if (resultHoles.Count < count)
			{
				tArray.Clear();
				tArray.AddRange(lizardHoles);

				for (int i = tArray.Count - 1; i >= 0; i--)
				{
					int ri = UnityEngine.Random.Range(0, tArray.Count);
					LizardHole lhole = (LizardHole)tArray[ri];
					tArray.RemoveAt(ri);

					if (!lhole.plus)
					{
						continue;
					}

					if (lhole.GetChip())
					{
						if (lhole.GetChip().lockReplace)
						{
							continue;
						}
						if (excludeIds.Contains(lhole.GetChip().id))
						{
							continue;
						}
					}

					resultHoles.Add(lhole);

					if (resultHoles.Count >= count)
					{
						break;
					}
				}
			}

			for (int i = 0; i < resultHoles.Count; i++)
			{
				// Uses the hole color, or a random berry when it is -1; a non-negative firstColor
				// wins once and is then cleared, so later spawns use the normal color.
				int color = (resultHoles[i].color != -1) ? resultHoles[i].color : ChipSet.GetRandomBerryId();
				Slot ss = resultHoles[i].slot;

				if (resultHoles[i].firstColor >= 0)
				{
					color = resultHoles[i].firstColor;
					resultHoles[i].firstColor = -1;
				}

				if (ss.GetChip())
				{
					ss.GetChip().HideChip();
				}

				FieldAssistant.main.GetNewLizard(ss.x, ss.y, ss.transform.position, color);

				// Each spawn resets the reference point for the next spawn's spacing.
				_lastBornMovesCount = SessionAssistant.MovesCount;
				this._bornCount++;
			}
		}

		/// <summary>
		/// Animates the lizard's chip and b trading places over swapDuration seconds. Both slots
		/// are marked waiting during the move so the climb loop skips them. Afterwards each chip
		/// that is not being destroyed is set into the other slot. animate is raised while the move
		/// runs.
		/// </summary>
		private System.Collections.IEnumerator SwapTwoItems(Lizard l, Chip b)
		{
			Chip a = l.GetChip();

			if (!a || !b)
			{
				yield break;
			}

			if (a.parentSlot.slot.locked || b.parentSlot.slot.locked)
			{
				yield break;
			}

			SessionAssistant.main.animate++;

			SlotForChip slotA = a.parentSlot;
			SlotForChip slotB = b.parentSlot;

			if (!slotA || !slotB)
			{
				yield break;
			}

			Vector3 posA = slotA.transform.position;
			Vector3 posB = slotB.transform.position;

			slotA.slot.waitChip = true;
			slotB.slot.waitChip = true;

			float progress = 0;
			while (progress < swapDuration)
			{
				if (a != null && !a.destroing)
				{
					a.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				}

				if (b != null && !b.destroing)
				{
					b.transform.position = Vector3.Lerp(posB, posA, progress / swapDuration);
				}

				// Stops early once both chips are gone or being destroyed.
				if ((a == null || a.destroing) && (b == null || b.destroing))
				{
					break;
				}

				progress += Time.deltaTime;
				yield return 0;
			}

			if (a != null && !a.destroing)
			{
				a.transform.position = posB;
				a.movementID = SessionAssistant.main.GetMovementID();
			}

			if (b != null && !b.destroing)
			{
				b.transform.position = posA;
				b.movementID = SessionAssistant.main.GetMovementID();
			}

			slotA.slot.waitChip = false;
			slotB.slot.waitChip = false;

			if (!a.destroing)
			{
				slotB.SetChip(a);
			}
			if (!b.destroing)
			{
				slotA.SetChip(b);
			}

			SessionAssistant.main.animate--;
			SessionAssistant.EventCount++;
		}

		/// <summary>
		/// Moves the lizard's chip alone into sb over swapDuration; with hideChip, the chip already
		/// in sb is hidden before the lizard is set there, which MoveLizardsDown uses.
		/// </summary>
		private System.Collections.IEnumerator SwapOneItem(Lizard l, Slot sb, bool hideChip = false)
		{
			Chip a = l.GetChip();

			if (!a || !sb)
			{
				yield break;
			}

			if (a.parentSlot.slot.locked || FieldAssistant.main.IsSlotLocked(sb))
			{
				yield break;
			}

			sb.waitChip = true;
			SessionAssistant.main.animate++;


			SlotForChip slotA = a.parentSlot;
			SlotForChip slotB = sb.GetComponent<SlotForChip>();

			Vector3 posA = slotA.transform.position;
			Vector3 posB = sb.transform.position;

			float progress = 0;
			while (progress < swapDuration)
			{
				// A chip destroyed mid-move ends the animation and is not placed into sb.
				if (a == null || a.destroing) { break; }

				a.transform.position = Vector3.Lerp(posA, posB, progress / swapDuration);
				progress += Time.deltaTime;

				yield return 0;
			}

			if (a != null && !a.destroing)
			{
				a.transform.position = posB;
				a.movementID = SessionAssistant.main.GetMovementID();
			}

			sb.waitChip = false;

			if (hideChip && slotB.GetChip())
			{
				slotB.GetChip().HideChip();
			}

			if (!a.destroing)
			{
				slotB.SetChip(a);
			}

			SessionAssistant.main.animate--;
			SessionAssistant.EventCount++;
		}
	}
}
