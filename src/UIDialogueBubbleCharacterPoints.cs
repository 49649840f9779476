/*
 * Places a spots marker over a character's dialogue point and lets the owning bubble switch the
 * marker child on or off. It relies on the base class to follow the target.
 */
using UnityEngine;

using TMPro;

public class UIDialogueBubbleCharacterPoints : UIMapAttachedElement
{
    public GameObject Spots;

    public void Show(CharacterSystem.BaseCharacter baseCharacterController, string text)
    {
        // It uses the same transform and offset as the bubble, so both elements track one point.
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);
        gameObject.SetActive(true);
    }

    [ContextMenu("Run")]
    public void TestBubble()
    {

    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void EnableSpots(bool value)
    {
        // This skips the call when there is no marker or when the marker already matches the
        // request. The check reads activeInHierarchy, so it also reflects the parents' state.
        if (Spots == null || Spots.activeInHierarchy == value)
            return;
        Spots.SetActive(value);
    }

}
