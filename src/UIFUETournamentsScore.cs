/*
 * For stage 0 only, points a tutorial stage's circle mask at the tournament panel of whichever
 * level-complete window is open. It looks for three kinds of window in a fixed order, and the
 * first one found supplies the target.
 */
using UnityEngine;

public class UIFUETournamentsScore : UIRichFUEObject
{
    public override void SwitchStage(int stageIndex)
    {
        base.SwitchStage(stageIndex);

        switch (stageIndex)
        {
            case 0:
                OnStage1();
                break;
        }
    }

    private void OnStage1()
    {
        var window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
        if (window != null)
        {
            // The action reads the panel's position each time it runs, so the mask follows the
            // panel if the panel moves.
            SetUpdateAction(() =>
            {
                GetcurrentStage().circleMask.position = window.GetM3TournamentPanel().tGroup.transform.position;
            }, true);
            
            return;
        }

        var window2 = UIMainController.Instance.GetWindow<UISeqLevelCompleteWindow>("SeqLevelComplete");
        if(window2 != null)
        {
            SetUpdateAction(() =>
            {
                GetcurrentStage().circleMask.position = window2.GetM3TournamentPanel().tGroup.transform.position;
            }, true);

            return;
        }

        // If none of the three windows is found, no update action is set.
        var window3 = UIMainController.Instance.GetWindow<UISequenceCompleteWindow>("SequenceComplete");
        if (window3 != null)
        {
            SetUpdateAction(() =>
            {
                GetcurrentStage().circleMask.position = window3.GetM3TournamentPanel().tGroup.transform.position;
            }, true);

            return;
        }
    }
}
