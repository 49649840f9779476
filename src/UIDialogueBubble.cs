/*
 * Shows a speech bubble tied to a character on the map, with a companion spots element that
 * follows the same target. Show sets the follow target, sizes the text and activates both
 * elements. On each frame, the base class moves the bubble, which may clamp it inside a border
 * rect. The bubble then compares its resulting position with the target's true screen point. It
 * shows the spots only while the two stay close, and Hide deactivates both.
 */
using UnityEngine;

using TMPro;

using UnityEngine.UI;

public class UIDialogueBubble : UIMapAttachedElement
{

    public TMP_Text dialogueTextElement;

    /// <summary>
    /// Width applied to the text's LayoutElement when the text is longer than dialogueTextLength
    /// characters.
    /// </summary>
    [SerializeField] private int preferredWidth = 300;
    [SerializeField] private int dialogueTextLength = 20;

    public UIDialogueBubbleCharacterPoints bubbleSpots;

    /// <summary>
    /// Screen-space distance limit, compared squared, between the bubble and its unclamped target
    /// point.
    /// </summary>
    public float distToSpots = 1;
    public void Show(CharacterSystem.BaseCharacter baseCharacterController, string text)
    {

        // The bubble follows the character's transform, raised by the character's dialogueOffset.
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);

        var layoutElement = dialogueTextElement.GetComponent<LayoutElement>();
        dialogueTextElement.text = text;

        if (text.Length > dialogueTextLength)
        {
            layoutElement.preferredWidth = preferredWidth;
        }
        else
        {
            // Unity treats a preferred width of -1 as unset, so short lines keep their natural
            // width. With the defaults, a 25-character line gets width 300, while a 12-character
            // line sizes itself.
            layoutElement.preferredWidth = -1;
        }

        gameObject.SetActive(true);
        // The spots element gets the same target and offset, so it follows the same character.
        bubbleSpots.Show(baseCharacterController, text);
    }

    [ContextMenu("Run")]
    public void TestBubble()
    {
        // Editor context-menu helper that applies the same width rule to whatever text is already
        // in the element.
        if (dialogueTextElement.text.Length > dialogueTextLength)
        {
            var layoutElement = dialogueTextElement.GetComponent<LayoutElement>();
            layoutElement.preferredWidth = preferredWidth;
        }
        else
        {
            var layoutElement = dialogueTextElement.GetComponent<LayoutElement>();
            layoutElement.preferredWidth = -1;
        }

    }


    public void Hide()
    {
        // The spots are hidden before the bubble, so neither stays visible on its own.
        bubbleSpots.Hide();
        gameObject.SetActive(false);
    }


    public override void Update()
    {
        // base.Update runs the positioning and border clamping first, so the comparison below sees
        // the final position.
        base.Update();
        var rT = transform as RectTransform;
        if (_cachedCameraController != null && _cachedCameraController.MainCamera != null)
        {
            Vector3 pos2D = GetMapPosition();
            var screenPos = _cachedCameraController.MainCamera.WorldToScreenPoint(pos2D);
            Vector3 rtPos = rT.position;

            float distSqr = (rtPos - screenPos).sqrMagnitude;
            // If clamping pushed the bubble more than distToSpots away from the target, the spots
            // are hidden. With distToSpots 1, any shift over one unit hides them.
            if (distSqr > distToSpots * distToSpots)
            {
                bubbleSpots.EnableSpots(false);
            }
            else
            {
                bubbleSpots.EnableSpots(true);
            }
        }

    }
}
