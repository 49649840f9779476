/*
 * Drives the daily-challenge tutorial steps, each a UIRichFUEObject subclass whose SwitchStage
 * override calls the base implementation first and then runs a stage handler. Stage 0 handlers
 * find the live UI (the challenge popup item, a plantation icon, a locked reward item) and place
 * circle masks over it, some registering a per-frame update so the mask follows a moving target.
 * Later stages, reached through public click handlers, perform the real click on the highlighted
 * element. Fields set in stage 0 are read by later stages, so stage 0 must run first for them to
 * act.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UIFUEDCOpen : UIRichFUEObject
{
	public Transform circleMask;
	/// <summary>
	/// First challenge item found in stage 0; FUEUpdate tracks its button text and stage 1 clicks
	/// it.
	/// </summary>
	UIDailyChallengeItem _chItem;
	UIDailyChallengesPopup DCHPopup;
	
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);

		switch (stageIndex)
		{
			case 0:
				OnSwitchStage0();
				break;
			case 1:
				OnSwitchStage1();
				break;
		}
	}

	public void OnSwitchStage0()
	{
		DCHPopup = UIMainController.Instance.GetWindow<UIDailyChallengesPopup>("DailyChallengesPopup");
		var items = DCHPopup.ChallengesContainer.GetAllItems();
		if(items.Values.Count > 0)
		{
			// Takes the first entry of the container's item values, so which challenge gets
			// highlighted depends on that collection's enumeration order.
			_chItem = items.Values.First();

			if (_chItem != null)
			{
				SetUpdateAction(FUEUpdate);
			}
			circleMask.position = _chItem.ButtonText.transform.position;
		}
	}
	
	public void OnSwitchStage1()
	{
		// Moves the daily-challenge tutorial on to the first match-3 step before forwarding the
		// click to the highlighted item.
		GameController.Instance.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.FirstDCMatch3);
		if (_chItem != null)
		{
			_chItem.OnButtonClick();
		}
	}

	/// <summary>
	/// Runs every frame once registered, keeping the mask on the item's button text while the popup
	/// is opening or open so it follows the item through the opening animation.
	/// </summary>
	public void FUEUpdate()
	{
		if(_chItem != null && (DCHPopup.CurrentState == UIBaseWindow.WindowState.OpenAnimation ||
		                       DCHPopup.CurrentState == UIBaseWindow.WindowState.Open))
		{
			circleMask.position = _chItem.ButtonText.transform.position;
		}
	}

	public void OnIconClick()
	{
		SwitchStage(1);
	}
	
}

public class UIFUEDCPlant : UIRichFUEObject
{
	CameraController _cameraController;
	UIPlantationIconBase _icon;
	
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);

		switch (stageIndex)
		{
			case 0:
				OnSwitchStage0();
				break;
			case 1:
				OnCloseWindow();
				break;
		}
	}

	void OnSwitchStage0()
	{
		string plantationName = (_fueWindow.FUEParams as DCFUEParams).PlantationName;
		Plantation plantation = GameController.Instance.Plantation.GetPlantationById(plantationName);
		// Falls back to the plantation's own transform when no camera attach point is set.
		Transform target = plantation.cameraAttach != null ? plantation.cameraAttach : plantation.transform;
		
		_cameraController = GameController.Instance.GetMainCamera();

		_cameraController.MoveCameraByTargetPosition(target.position, _cameraController.defaultLerpValue,
			CameraController.CommandPriority.FUE);
		// Stays at FUE until stage 1 (OnCloseWindow) sets it back to Default.
		_cameraController.MinCommandPriority = CameraController.CommandPriority.FUE;
		
		UIGameWindow gameUIWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		
		_icon = gameUIWindow.plantationIconsContainer.GetIconById(plantationName);
		if (_icon != null)
		{
			Action update = () =>
			{
				// Each frame the current stage's circle mask follows the icon's image center, or
				// the icon itself when that is unset.
				GetcurrentStage().circleMask.position =  _icon.imageCenter != null ? _icon.imageCenter.position :  _icon.transform.position;
			};

			SetUpdateAction(update);
		}
	}

	void OnCloseWindow()
	{
		_cameraController.MinCommandPriority = CameraController.CommandPriority.Default;
		if (_icon != null)
		{
			_icon.OnIconClick();
		}
	}
}

public class UIFUEDCPlantReward : UIRichFUEObject
{
	
}

public class UIFUEDCWin : UIRichFUEObject
{

	public Transform circleMask1;
	public Transform circleMask2;
	
	UILockedObject _uiLockedObject;
	
	public override void SwitchStage(int stageIndex)
	{
		base.SwitchStage(stageIndex);

		switch (stageIndex)
		{
			case 0:
				OnSwitchStage0();
				break;
			case 1:
				OnSwitchStage1();
				break;
			case 2:
				OnSwitchStage2();
				break;
		}
	}

	public void OnSwitchStage0()
	{
		DCFUEParams dcfueParams = _fueWindow.FUEParams as DCFUEParams;
		var boxWindow = UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox");
		// Only the skins or pets tab is searched; with neither open the field is left unchanged,
		// and if it is null, stages 1 and 2 do nothing.
		if (boxWindow.IsSkinsTabOpened)
		{
			var items = boxWindow.wardrobeContainer.GetAllItems();
			_uiLockedObject = items.First(x => x.Value.Origin.Id.Equals(dcfueParams.SkinName)).Value;
			boxWindow.ScrollSkinsToZeroPosition();
		}
		else if (boxWindow.IsPetsTabOpened)
		{
			var items = boxWindow.petsContainer.GetAllItems();
			_uiLockedObject = items.First(x => x.Value.Origin.Id.Equals(dcfueParams.PetName)).Value;
		}

		if (_uiLockedObject != null)
		{
			circleMask1.position = _uiLockedObject.transform.position;
		}
	}
	
	/// <summary>
	/// Moves the second mask onto the same item that stage 0 picked.
	/// </summary>
	public void OnSwitchStage1()
	{
		if (_uiLockedObject != null)
		{
			circleMask2.position = _uiLockedObject.transform.position;
		}
	}
	
	/// <summary>
	/// Reached through OnButtonClick; clicks the chosen item's skin icon.
	/// </summary>
	public void OnSwitchStage2()
	{
		if (_uiLockedObject != null)
		{
			_uiLockedObject.OnIconSkinClick();
		}
	}
	
	public void OnButtonClick()
	{
		SwitchStage(2);
	}
}

public class UIFUEDCWinGarden : UIRichFUEObject
{
	
}
