/*
 * Keeps berry-with-star chips spawning until the level's star goals can be met. Initialize turns
 * up to two star goals from the level data into tasks. It places one berry for each active task
 * that has none on the field, and it copies the session's collect-progress array once the session
 * logic initializes. Each time the move count changes, Update checks every task. If there is room
 * on the field and the goal is still short, it registers an extra chip with ChipSet and subscribes
 * to SlotGenerator.OnChipGenerated. After chips are generated, the handler re-checks the counts,
 * withdraws the extra chip for tasks that no longer need it, and unsubscribes once no task needs
 * generation.
 */
using System.Collections.Generic;
using Match3Engine;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
	public class BerryWithStarMiniLogic : LevelMiniLogic
	{
		/// <summary>
		/// One spawn rule per star goal. The id field (the goal's raw colorId) keys ChipSet and the
		/// collect-progress entries. The colorId field, which is id minus 40, is compared with the
		/// chip id of each berry on the field.
		/// </summary>
		public class TaskData
		{
			public int id;

			public int colorId;

			public int bornChance;

			public int maxOnField;
		}

		/// <summary>
		/// Set when the first star goal's colorId is 47. It is cleared again in ResetAll and
		/// OnDestroy.
		/// </summary>
		public static bool CollectAllBerries;

		private List<TaskData> tasks;

		/// <summary>
		/// Its Count is compared with _berriesCount so the handler can tell whether berries were
		/// added or removed since its last check.
		/// </summary>
		private List<MonoBehaviour> _berries;

		private CollectLevelLogic.CollectingProgressData[] _collecting;

		private bool _waitForGeneration;

		private int _berriesCount;

		/// <summary>
		/// Together with _prevMovesCount starting at -1, this forces the first Update to run its
		/// checks before any move is made.
		/// </summary>
		private bool _initial;

		private int _prevMovesCount = -1;

		public override void Initialize(FieldData fd)
		{
			base.Initialize(fd);
			tasks = new List<TaskData>();
			_berries = FieldAssistant.main.ForceCachedItemsList(typeof(BerryWithStar));
			_berriesCount = _berries.Count;
			_complete = true;
			_initial = true;

			// The 47 case returns before any task is built, so Update and the handler have nothing
			// to do and no berry is placed.
			if (fd.starGoal1.colorId == 47)
			{
				CollectAllBerries = true;
				return;
			}
			
			// With no nonzero chance there are no tasks. As in the 47 case, _collecting is never
			// hooked up, but it is also never read.
			if (fd.starGoal1.chance == 0 && (fd.starGoal2 == null || fd.starGoal2.chance == 0))
			{
				return;
			}

			// Goal colour ids are offset by 40. For example, a colorId of 41 gives a berry chip
			// colour of 1.
			tasks.Add(new TaskData
			{
				bornChance = fd.starGoal1.chance,
				maxOnField = fd.starGoal1.maxOnField,
				id = fd.starGoal1.colorId,
				colorId = fd.starGoal1.colorId - 40
			});
			if (fd.starGoal2 != null)
			{
				tasks.Add(new TaskData
				{
					bornChance = fd.starGoal2.chance,
					maxOnField = fd.starGoal2.maxOnField,
					id = fd.starGoal2.colorId,
					colorId = fd.starGoal2.colorId - 40
				});
			}
			foreach (TaskData task in tasks)
			{
				// Guarantees at least one berry of each spawning colour at the start.
				if (task.bornChance != 0 && GetBerriesCount(task.colorId) < 1)
				{
					AddBerryInRandPos(task.colorId);
				}
			}
			// Assigned with =, not +=, so it replaces any earlier callback. Update and the handler
			// iterate _collecting, so this must have run before any task is below its field cap.
			SessionAssistant.logic.OnInitialized = delegate
			{
				_collecting = SessionAssistant.logic.Collecting;
			};
		}

		public override void ResetAll()
		{
			base.ResetAll();
			CollectAllBerries = false;
			tasks.Clear();
		}

		/// <summary>
		/// Runs after each generated chip while subscribed. It re-evaluates only when the berry
		/// count differs from the stored one.
		/// </summary>
		private void ChipGenerationHandler(SlotGenerator sg)
		{
			if (_berries.Count == _berriesCount)
			{
				return;
			}
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log($"[BerryWSLogic.ChipGenerationHandler] _berries.Count:{_berries.Count} _berriesCount:{_berriesCount}");
			}
			_berriesCount = _berries.Count;
			bool needGeneration = false;
			foreach (TaskData task in tasks)
			{
				if (task.bornChance == 0)
				{
					continue;
				}
				int berriesCount = GetBerriesCount(task.colorId);
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.Log($"[BerryWSLogic.ChipGenerationHandler] berry:{task.id} countOnField:{berriesCount} maxOnField:{task.maxOnField}");
				}
				// At the cap, the extra chip is withdrawn so no more of this colour spawn.
				if (berriesCount >= task.maxOnField)
				{
					ChipSet.RemoveExtraChip(task.id);
					continue;
				}
				CollectLevelLogic.CollectingProgressData[] collecting = _collecting;
				foreach (CollectLevelLogic.CollectingProgressData collectingProgressData in collecting)
				{
					if (collectingProgressData.id != task.id)
					{
						continue;
					}
					if (ResourceManager.GetGeneralSettings().DebugMode)
					{
						Debug.Log($"[BerryWSLogic.ChipGenerationHandler] berry:{task.id} collectedNow:{collectingProgressData.collectedNow} need:{collectingProgressData.need}");
					}
					// Stops generation once the berries on the field can cover the rest of the
					// goal. For example, with need 10 and 3 on the field, collectedNow 7 gives 7
					// >= 7, so the chip is removed.
					if (collectingProgressData.collectedNow >= collectingProgressData.need - berriesCount)
					{
						ChipSet.RemoveExtraChip(task.id);
					}
					else
					{
						needGeneration = true;
					}
					break;
				}
			}
			// Also reached when a task has no matching collect entry, since needGeneration then
			// stays false.
			if (!needGeneration)
			{
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.Log("[BerryWSLogic.ChipGenerationHandler] dont need chip generation");
				}
				SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
				_waitForGeneration = false;
			}
		}

		
		/// <summary>
		/// Hides whatever chip occupies a random eligible slot and spawns a berry of the given
		/// colour there. It returns false when no slot is found.
		/// </summary>
		private bool AddBerryInRandPos(int id)
		{
			Slot randomSlotToReplaceChip = FieldAssistant.main.GetRandomSlotToReplaceChip(true, true);
			if (randomSlotToReplaceChip != null)
			{
				if (randomSlotToReplaceChip.GetChip())
				{
					randomSlotToReplaceChip.GetChip().HideChip();
				}
				FieldAssistant.main.GetNewBerryWithStar(randomSlotToReplaceChip.x, randomSlotToReplaceChip.y, randomSlotToReplaceChip.transform.position, id, 0, 0, false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Polled every frame, but the checks run only on the first call and after the move count
		/// changes.
		/// </summary>
		private void Update()
		{
			if (!_initial && SessionAssistant.MovesCount == _prevMovesCount)
			{
				return;
			}
			_prevMovesCount = SessionAssistant.MovesCount;
			_initial = false;
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.Log($"[BerryWSLogic.Update] movesCount:{_prevMovesCount} _waitForGeneration:{_waitForGeneration}");
				Debug.Log($"[BerryWSLogic.Update] berriesCount:{_berries.Count} prevBerriesCount:{_berriesCount}");
			}
			foreach (TaskData task in tasks)
			{
				if (task.bornChance == 0)
				{
					continue;
				}
				int berriesCount = GetBerriesCount(task.colorId);
				if (ResourceManager.GetGeneralSettings().DebugMode)
				{
					Debug.Log($"[BerryWSLogic.Update] berry:{task.id} countOnField:{berriesCount} maxOnField:{task.maxOnField}");
				}
				if (berriesCount >= task.maxOnField)
				{
					// Unlike the handler, Update only skips tasks at the cap. Withdrawing the chip
					// is left to the handler.
					continue;
				}
				CollectLevelLogic.CollectingProgressData[] collecting = _collecting;
				foreach (CollectLevelLogic.CollectingProgressData collectingProgressData in collecting)
				{
					if (collectingProgressData.id != task.id)
					{
						continue;
					}
					if (ResourceManager.GetGeneralSettings().DebugMode)
					{
						Debug.Log($"[BerryWSLogic.Update] berry:{task.id} collectedNow:{collectingProgressData.collectedNow} need:{collectingProgressData.need}");
					}
					// Same sufficiency test as the handler. This continue keeps scanning the
					// remaining collect entries.
					if (collectingProgressData.collectedNow >= collectingProgressData.need - berriesCount)
					{
						continue;
					}
					// Avoids registering the same extra chip twice.
					if (!ChipSet.HasExtraChip(task.id))
					{
						if (ResourceManager.GetGeneralSettings().DebugMode)
						{
							Debug.Log($"[BerryWSLogic.Update] ChipSet.AddChip:{task.id}");
						}
						ChipSet.AddExtraChip(task.id, task.bornChance);
					}
					// The flag keeps the handler from being subscribed more than once.
					if (!_waitForGeneration)
					{
						SlotGenerator.OnChipGenerated += ChipGenerationHandler;
						_waitForGeneration = true;
					}
				}
			}
		}

		private int GetBerriesCount(int id)
		{
			int count = 0;
			for (int i = 0; i < _berries.Count; i++)
			{
				// Every cached item is cast to BerryWithStar. Berries that are being destroyed or
				// are collapsing into a powerup are not counted, since they are about to leave the
				// field.
				Chip chip = (_berries[i] as BerryWithStar).GetChip();
				if (chip.id == id && !chip.destroing && !chip.collapseToPowerup)
				{
					count++;
				}
			}
			return count;
		}

		private void OnDestroy()
		{
			CollectAllBerries = false;
			// Unsubscribing a handler that is not attached is a no-op, so this is fine even when
			// no generation is pending.
			SlotGenerator.OnChipGenerated -= ChipGenerationHandler;
		}
	}
}
