/*
 * Tracks photo pieces that are freed once no jelly lies on any of their slots. While playing,
 * Update rechecks the photos whenever the jelly count changes, crushes and collects the uncovered
 * ones, and flies each to the HUD collect slot. The collected count rises after the flight. When
 * it reaches the needed count, FinishRoutine stops play and asks the session logic to check
 * completion once no photo is cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine
{
	public class PhotoMiniLogic : LevelMiniLogic
	{
		private int _prevJelliesCount;
		private int _collectedCount;
		private int _needCount;
		protected int _prevMovesCount = -1;

		/// <summary>
		/// Depends only on whether photos remain cached, not on the counters.
		/// </summary>
		public override bool IsComplete { get { return !FieldAssistant.main.HasCachedItems(typeof(Photo)); } }
		public int CollectedCount { get { return this._collectedCount; } }
		public int NeedCollectCount { get { return this._needCount; } }

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			// With no photos the counts stay 0, so the first Update already starts finishing.
			if (!FieldAssistant.main.HasCachedItems(typeof(Photo)))
			{
				return;
			}

			this._needCount = FieldAssistant.main.GetCachedItems(typeof(Photo)).Count;
			this._collectedCount = 0;
			this._prevJelliesCount = 0;
		}

		public override void ResetAll()
		{
			base.ResetAll();
			this._prevMovesCount = -1;
			this._prevJelliesCount = 0;
			this._collectedCount = 0;
			this._needCount = 0;
		}

		protected void Update()
		{
			if (this.IsPlaying && SessionAssistant.IsPlaying)
			{
				this._prevMovesCount = SessionAssistant.MovesCount;

				// FinishRoutine clears IsPlaying, so it is started only once.
				if (this._collectedCount >= this._needCount)
				{
					this.StartCoroutine(this.FinishRoutine());
					return;
				}

				int jCount = FieldAssistant.main.GetCachedItemsCount(typeof(Jelly));
				// Photos are rechecked only when the jelly count changes; since the previous count
				// starts at 0, a board with jelly is checked on the first frame.
				if (jCount != this._prevJelliesCount)
				{
					this._prevJelliesCount = jCount;
					// Copied to an array because CollectPhoto removes photos from the cached list
					// during the loop.
					MonoBehaviour[] items = FieldAssistant.main.GetCachedItems(typeof(Photo)).ToArray();
					for (int i = 0; i < items.Length; i++)
					{
						Photo photo = (Photo)items[i];

						bool jellyHere = false;
						foreach (Slot ps in photo.Slots)
						{
							if (ps && ps.GetJelly())
							{
								jellyHere = true;
								break;
							}
						}

						if (jellyHere)
						{
							continue;
						}

						photo.Crush();
						this.CollectPhoto(photo);
					}
				}
			}
		}

		private void CollectPhoto(Photo photo)
		{
			if (photo == null) { return; }

			Vector3? pos = HUDController.Instance.GetCollectPanelSlotPos(11);

			// Removed from the cache at once, so IsComplete can become true before the flight
			// ends.
			FieldAssistant.main.RemoveCachedItem(photo);

			SessionAssistant.logic.Collect(new CollectItemData { id = 11, manual = true });

			// Without a HUD slot position the photo is collected but not flown, and
			// _collectedCount does not rise.
			if (pos != null)
			{
				MeshRenderer mr = photo.GetComponentInChildren<MeshRenderer>();
				mr.sortingOrder = mr.sortingOrder + 100;

				FlyAnimation fa = photo.GetComponent<FlyAnimation>();
				float duration = fa.FlyTo((Vector3)pos, photo.transform.localScale.x + 0.2f);
				AudioAssistant.Shot("MatchFly", 0.4f);

				this.StartCoroutine(AddCollectSlotValue(photo.gameObject, 11, 1, duration + 0.1f));
			}
		}

		private IEnumerator AddCollectSlotValue(GameObject go, int slotId, int count, float delay)
		{
			// processing stays raised through the delay and is lowered only after the count and
			// HUD are updated.
			SessionAssistant.main.processing++;
			WaitForSeconds wait = new WaitForSeconds(delay);
			yield return wait;
			this._collectedCount += count;
			HUDController.Instance.SetCollectPanelSlotData(slotId, this._collectedCount, this._needCount);
			Destroy(go);
			SessionAssistant.main.processing--;
		}

		private IEnumerator FinishRoutine()
		{
			this._playing = false;

			while (!IsComplete)
			{
				yield return 0;
			}
			SessionAssistant.logic.CheckComplete();
		}
	}
}
