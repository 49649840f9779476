/*
 * Drives a tutorial over the journal's shop. After the base stage switch, stage 0 hides the
 * journal's tutorial elements and stage 1 opens the shop tab; other indices add nothing beyond the
 * base switch.
 */
using UnityEngine;

public class UIFUEShop : UIRichFUEObject
{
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
                OnCloseWindow();
                break;
        }
    }

    private void OnSwitchStage0()
    {
        UIQuestJournalWindow uiQuestWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");

        uiQuestWindow.HideFUEElements();
    }

    private void OnSwitchStage1()
    {
        UIQuestJournalWindow uiQuestWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        // Checking first means a shop tab that is already open is not opened again.
        if (!uiQuestWindow.IsMyShopTabOpened)
        {
            uiQuestWindow.OpenShopTab(true);
        }
    }

    private void OnCloseWindow()
    {
    }
}
