/*
 * Highlights passing a quest with friends. Stage 0 takes the first available journal quest that
 * can be passed by friends and keeps the mask over its friends button. It does nothing when no
 * quest matches or stages is empty.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UIFUEQuestByFrendies : UIRichFUEObject {
	
	public override void SwitchStage(int stageIndex) {
		base.SwitchStage(stageIndex);
		if (stageIndex == 0) { OnSwitchStage0(); }
	}

	private void OnSwitchStage0() {
		UIQuestJournalWindow questsWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");

		UIQuestElement posFrendiesQuest =  (questsWindow).questsContainer.GetAllAvailableQuests().FirstOrDefault(x => x.GetQuest().CanPassQuestByFrendies());
		
		if (posFrendiesQuest != null && stages.Length > 0) {
			SetUpdateAction(() => { 
				GetcurrentStage().circleMask.position = posFrendiesQuest.ButtonFrendiesComplete.transform.position;
			}, true);
		}
	}
}
