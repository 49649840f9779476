/// <summary>
/// Passes each stage index to the base SwitchStage, then sends stages 1, 2 and 3 to their own
/// handlers. Index 0 and any other index get no extra step.
/// </summary>
public class UIFUEDailyBonus : UIRichFUEObject
{
    public override void SwitchStage(int stageIndex)
    {
        base.SwitchStage(stageIndex);
        switch (stageIndex)
        {
            case 1:
                OnSwitchStage1();
                break;
            case 2:
                OnSwitchStage2();
                break;
            case 3:
                OnSwitchStage3();
                break;
        }
    }

    private void OnSwitchStage1()
    {

    }

    private void OnSwitchStage2()
    {

    }

    private void OnSwitchStage3()
    {
        
    }
}
