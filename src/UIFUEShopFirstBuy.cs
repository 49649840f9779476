/*
 * Runs a two-stage tutorial. Stage 0 opens the quest journal through the game window and switches
 * it to the shop tab. Stage 1 adds nothing beyond the base stage switch. OnCloseWindow closes the
 * shared tutorial window.
 */
using UnityEngine;

public class UIFUEShopFirstBuy : UIRichFUEObject
{
    public UIFUEShopFirstBuy()
    {

    }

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
            default:
                break;
        }
    }

    void OnSwitchStage0()
    {
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenJournal();
        UIQuestJournalWindow _journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        
        // The shop tab is opened only when it is not already showing.
        if(_journal.IsMyShopTabOpened == false)
        {
            _journal.OpenShopTab(true);
        }
    }

    void OnSwitchStage1()
    {
    }

    public void OnCloseWindow()
    {
        _fueWindow.CloseWindow();
    }
}
