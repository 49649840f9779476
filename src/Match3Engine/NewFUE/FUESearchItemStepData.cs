/*
 * Works out where each guided tutorial step should point its highlight. Single-target steps derive
 * from FUESearchItemStepData and return one point from GetPosition. For most of them that point is
 * the center of a HUD RectTransform projected through FieldCamera. Multi-target steps derive from
 * FUESearchStepData: they rebuild the inherited positions list from board slots, chips or scene
 * objects that match their serialized fields, then return it through the base GetPositions. Every
 * call recomputes the result, so it follows the current board and HUD layout.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
	[System.Serializable]
	public class FUERefillMovesStepData : FUESearchItemStepData
	{
		public FUERefillMovesStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			// Projects the play button of the out-of-moves window through the UI camera instead of
			// FieldCamera, so the result is a screen point for that window.
			var window = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
			var trans = window.PlayButtonTransform;
			var camera = UIMainController.Instance.GetUICamera();
			return camera.WorldToScreenPoint(trans.position);
		}
	}

	[System.Serializable]
	public class FUESearchBoosterPanelStepData : FUESearchItemStepData
	{
		public FUESearchBoosterPanelStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			var rectTrans = MonoSingleton<HUDController>.Instance.BoosterPanelTrans.TargetElement;
			// TransformPoint of rect.center gives the world position of the rectangle's middle
			// whatever its pivot, as in the other HUD steps here. With a 100x40 rect pivoted at
			// (0,0), rect.center is (50,20), whereas transform.position would be the corner.
			return FieldCamera.WorldToScreenPoint(rectTrans.TransformPoint(rectTrans.rect.center));
		}
	}

	[System.Serializable]
	public class FUESearchByChipStepData : FUESearchStepData
	{
		public int idChip;

		public FUESearchByChipStepData()
		{

		}

		public override System.Collections.Generic.List<Vector2> GetPositions()
		{
			// positions is one shared field, so clearing it also empties any list a caller kept
			// from an earlier call.
			positions.Clear();
			// Every chip whose id equals idChip is taken: no match gives an empty list, and
			// several matches give one point each.
			var chips = FieldAssistant.main.allChips.FindAll(x => x.id == idChip);
			for (int i = 0; i < chips.Count; i++)
			{
				// The Vector3 world position narrows to Vector2 and loses depth, so (1.5, -2, 3)
				// becomes (1.5, -2).
				positions.Add(chips[i].transform.position);
			}
			return base.GetPositions();
		}
	}

	[System.Serializable]
	public class FUESearchEnergyBarStepData : FUESearchItemStepData
	{
		public FUESearchEnergyBarStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			var rectTrans = MonoSingleton<HUDController>.Instance.EnergyBarSlider.rainbow;
			return FieldCamera.WorldToScreenPoint(rectTrans.TransformPoint(rectTrans.rect.center));
		}
	}

	[System.Serializable]
	public class FUESearchItemsImmovableStepData : FUESearchStepData
	{
		public int immovableId;

		public FUESearchItemsImmovableStepData()
		{

		}

		public override System.Collections.Generic.List<Vector2> GetPositions()
		{
			positions.Clear();
			// FindObjectsOfType scans the loaded scene on every call, and Unity's bool test on im
			// is false for destroyed objects.
			Immovable[] immovables = Object.FindObjectsOfType<Immovable>();
			foreach (var im in immovables)
			{
				if(im && im.id == immovableId)
				{
					Vector3 pos = im.transform.position;
					// Contains compares the Vector2 form of pos, so two immovables with the same x
					// and y but different z give a single point.
					if(!positions.Contains(pos))
					{
						positions.Add(pos);
					}
				}
			}
			return base.GetPositions();
		}
	}

	[System.Serializable]
	public abstract class FUESearchItemStepData : FUEWithAdditionalItemsStepData
	{
		public abstract Vector2 GetPosition();

		protected FUESearchItemStepData()
		{

		}
	}

	[System.Serializable]
	public class FUESearchMovesCountStepData : FUESearchItemStepData
	{
		public FUESearchMovesCountStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			var rectTrans = MonoSingleton<HUDController>.Instance.ProgressPanel.MovesCountLabel.rectTransform;
			return FieldCamera.WorldToScreenPoint(rectTrans.TransformPoint(rectTrans.rect.center));
		}
	} 

	[System.Serializable]
	public class FUESearchPortalsStepData : FUESearchStepData
	{
		public bool isInput;

		public FUESearchPortalsStepData()
		{

		}

		public override System.Collections.Generic.List<Vector2> GetPositions()
		{
			positions.Clear();
			// With isInput true, only slots whose portal reports isInput are kept; with false,
			// only slots whose portal does not. Slots without a portal are always skipped.
			var slots = FieldAssistant.main.allSlots.FindAll(x => x.GetPortal() != null && x.GetPortal().isInput == isInput);
			for (int i = 0; i < slots.Count; i++)
			{
				positions.Add(slots[i].transform.position);
			}
			return base.GetPositions();
		}
	}

	[System.Serializable]
	public class FUESearchRakeStepData : FUESearchItemStepData
	{
		public FUESearchRakeStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			var rectTrans = !MonoSingleton<HUDController>.Instance.IsBoosterButtonsShown ? 
				MonoSingleton<HUDController>.Instance.HammerBoosterButton.Rect : 
				MonoSingleton<HUDController>.Instance.HammerBoosterButton2.Rect;
			return FieldCamera.WorldToScreenPoint(rectTrans.TransformPoint(rectTrans.rect.center));
		}
	} 

	[System.Serializable]
	public class FUESearchShellStepData : FUESearchStepData
	{
		public int power;

		public FUESearchShellStepData()
		{

		}

		public override System.Collections.Generic.List<Vector2> GetPositions()
		{
			positions.Clear();
			// power must match exactly, so a step set to 2 ignores shells of power 1 or 3.
			var slots = FieldAssistant.main.allSlots.FindAll(x => x.GetChip() != null && x.GetChip().shell != null && x.GetChip().shell.power == power);
			for (int i = 0; i < slots.Count; i++)
			{
				positions.Add(slots[i].transform.position);
			}
			return base.GetPositions();
		}
	} 

	[System.Serializable]
	public class FUESearchSlotItemStepData : FUESearchItemStepData
	{
		[SerializeField]
		protected Vector2 slotPosition;

		public FUESearchSlotItemStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			// Returns the serialized slotPosition as it is, with no camera projection, unlike the
			// HUD-based steps.
			return slotPosition;
		}
	}

	[System.Serializable]
	public class FUESearchStonesStepData : FUESearchStepData
	{
		public FUESearchStonesStepData()
		{

		}

		public override System.Collections.Generic.List<Vector2> GetPositions()
		{
			positions.Clear();
			// The is test is false for a null block, so slots without a block are skipped.
			var slots = FieldAssistant.main.allSlots.FindAll(x => x.GetBlock() is Stone);
			for (int i = 0; i < slots.Count; i++)
			{
				positions.Add(slots[i].transform.position);
			}
			return base.GetPositions();
		}
	}

	[System.Serializable]
	public class FUESearchSwapStepData : FUESearchItemStepData
	{
		public FUESearchSwapStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			var rectTrans = !MonoSingleton<HUDController>.Instance.IsBoosterButtonsShown ?
				MonoSingleton<HUDController>.Instance.SwapBoosterButton2.Rect :
				MonoSingleton<HUDController>.Instance.SwapBoosterButton.Rect;
			return FieldCamera.WorldToScreenPoint(rectTrans.TransformPoint(rectTrans.rect.center));
		}
	} 

	[System.Serializable]
	public class FUESearchTaskPanelStepData : FUESearchItemStepData
	{
		public int id;

		public FUESearchTaskPanelStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			// WorldToScreenPoint yields a Vector3 whose z is depth; only x and y survive the
			// Vector2 return.
			Vector3 pos = FieldCamera.WorldToScreenPoint(MonoSingleton<HUDController>.Instance.GetCollectPanelSlotPos(id).Value);
			return pos;
		}
	}

	[System.Serializable]
	public class FUESearchUIElementStepData : FUESearchItemStepData
	{
		public enum Match3UIElements
		{
			None,
			X3Score,
            TournamentPoints,
        }

		public Match3UIElements match3UIElementType;

		public FUESearchUIElementStepData()
		{

		}

		public override Vector2 GetPosition()
		{
			// Stays Vector2.zero for None or any value without a case below, so callers get the
			// screen origin and no error.
			Vector2 pos = Vector2.zero;
			RectTransform rectTrans = null;
			switch(match3UIElementType)
			{
				case Match3UIElements.X3Score:
					rectTrans = MonoSingleton<HUDController>.Instance.GetEnergyBar().x3Score.GetComponent<RectTransform>();
					break;
                case Match3UIElements.TournamentPoints:
                    rectTrans = MonoSingleton<HUDController>.Instance.ProgressPanel.TournamentPoints.GetComponent<RectTransform>();
                    break;
			}
			if(rectTrans != null)
			{
				pos = FieldCamera.WorldToScreenPoint(rectTrans.TransformPoint(rectTrans.rect.center));
			}
			return pos;
		}
	}

	[System.Serializable]
	public class FUESearchWallsStepData : FUESearchStepData
	{
		public bool rightWall;
		public bool leftWall;
		public bool topWall;
		public bool bottomWall;

		public FUESearchWallsStepData()
		{

		}

		public override System.Collections.Generic.List<Vector2> GetPositions()
		{
			positions.Clear();
			// All four flags must match exactly. With only rightWall set, a slot that has both
			// right and top walls is skipped, and so is a slot with no walls.
			var slots = FieldAssistant.main.allSlots.FindAll(x => x.rightWall == rightWall && x.leftWall == leftWall &&
																  x.topWall == topWall && x.bottomWall == bottomWall);
			for (int i = 0; i < slots.Count; i++)
			{
				positions.Add(slots[i].transform.position);
			}
			return base.GetPositions();
		}
	}
}
