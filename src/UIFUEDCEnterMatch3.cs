/// <summary>
/// Stage 0 enables the window's canvas. Clicking the icon switches to stage 1, which sets the daily
/// challenge step to PreWin. Other indices reach only the base SwitchStage.
/// </summary>
public class UIFUEDCEnterMatch3 : UIRichFUEObject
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
        }
    }

    public void OnSwitchStage0()
    {
        _fueWindow.EnableCanvas(true);
    }

    public void OnSwitchStage1()
    {
        MonoSingleton<GameController>.Instance.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.PreWin);
    }

    public void OnIconClick()
    {
        SwitchStage(1);
    }
}
