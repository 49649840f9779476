/*
 * Highlights buying a quest with coins. Stage 0 picks the first available journal quest that can't
 * be passed with friends but can be bought, and keeps the mask over its money button. Nothing is
 * tracked when no such quest exists or stages is empty.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UIFUEQuestByCoins : UIRichFUEObject {

    public override void SwitchStage(int stageIndex) {
        base.SwitchStage(stageIndex);
        if (stageIndex == 0) { OnSwitchStage0(); }
    }

    private void OnSwitchStage0() {
        UIQuestJournalWindow questsWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");

        UIQuestElement posCoinsQuest =  (questsWindow).questsContainer.GetAllAvailableQuests()
            .FirstOrDefault(x => !x.GetQuest().CanPassQuestByFrendies() && x.GetQuest().CanBuy);
        
        if (posCoinsQuest != null && stages.Length > 0) {
            Transform moneyBut = posCoinsQuest.ButtonMoneyComplete.transform;
            SetUpdateAction(() => {
                // Unity's null check skips repositioning once the button's object has been
                // destroyed.
                if (moneyBut != null)
                {
                    GetcurrentStage().circleMask.position = moneyBut.position;
                }
            }, true);
        }
    }
}
