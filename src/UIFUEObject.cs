/*
 * Runs a tutorial overlay made of numbered stages on top of a UIGameFUEWindow. OnOpen stores the
 * window and shows stage 0. Each stage switch hides the previous stage, shows the next, and either
 * places the character portrait and localized text box or hides the box.
 */
using System;
using UnityEngine;

public class UIFUEObject : MonoBehaviour
{
    [Serializable]
    public class FUEObjectStage
    {
        public AliceFUESide aliceSide = AliceFUESide.Right;
        public GameObject stageElements;
        public RectTransform textPanelPosition;
        public string localizationTextKey;
        public float maxTime;
        public Transform circleMask;
        public void Show(UIFUEObject fueObject) {
            stageElements.SetActive(true);

            // A stage with no text anchor hides the text box and leaves the portrait where it was.
            if (textPanelPosition != null) {
                fueObject._fueWindow.RefreshAlicePosition(aliceSide);
                fueObject._fueWindow.ShowTextBox(localizationTextKey, textPanelPosition);
            }
            else {
                fueObject._fueWindow.HideTextBox();
            }
        }

        public void Hide()
        {
            stageElements.SetActive(false);
        }
    }
    
    public FUEObjectStage[] stages;

    protected UIGameFUEWindow _fueWindow;
    
    /// <summary>
    /// Must run before any stage switch, since stages reach the window through _fueWindow.
    /// </summary>
    public virtual void OnOpen(UIGameFUEWindow fueWindow)
    {
        _fueWindow = fueWindow;
        SwitchStage(0);
    }

    /// <summary>
    /// Only the stage just before the new index is hidden, so stages are expected to advance one at
    /// a time. An index outside stages throws.
    /// </summary>
    public virtual void SwitchStage(int stageIndex)
    {
        if (stageIndex > 0) {
            stages[stageIndex - 1].Hide();
        }

        stages[stageIndex].Show(this);
    }

    public virtual void OnWindowClose()
    {
    }


    public virtual void OnPopupClick() {

    }
}
