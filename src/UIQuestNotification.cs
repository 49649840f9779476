/*
 * Slides a quest notification in from the right or left screen edge, holds it for a given time,
 * then slides it back and deactivates it. ShowNotification fills the icon and title, stores the
 * hold time and picks a side. Each side chains a DOTween move, a WaitForSeconds coroutine and a
 * return move, keeping the current tween in _tweener for IsTweenerPlaying. Only the right side
 * signals the game window's notifications panel, with false on show and true on hide.
 */
using DG.Tweening;
using System.Collections;
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestNotification : MonoBehaviour
{
    public Image questIconImage;
    public TMP_Text textElement;

    public Vector2 rightActivePosition;
    public Vector2 rightHiddenPosition;

    public Vector2 leftActivePosition;
    public Vector2 leftHiddenPosition;

    public RectTransform elementRectTransform;

    public float animDuration;

    private Tweener _tweener;
    private float _duration;

    public void ShowNotification(Quest quest, float duration, bool right)
    {
        // Activated first because StartCoroutine in the tween's completion needs an active object.
        gameObject.SetActive(true);

        var icon = ResourceManager.GetLocationAsset<Sprite>("UI/QuestIcons",
            quest.GetQuestIconName(), "png");
        questIconImage.sprite = icon;
        textElement.text = Language.Get(string.Format("{0}.Title", quest.Id), "Quests");
        _duration = duration;

        if (right)
            ShowNotificationRight();
        else
            ShowNotificationLeft();
    }

    public bool IsTweenerPlaying()
    {
        // False before any notification has been shown, and false once the last move has finished.
        return _tweener != null && _tweener.IsPlaying();
    }

    private void ShowNotificationRight()
    {
        // Both anchors sit at the top-right corner, so the right positions are offsets from that
        // corner; the left side anchors to the top-left (Vector2.up).
        elementRectTransform.anchorMin = Vector2.one;
        elementRectTransform.anchorMax = Vector2.one;
        elementRectTransform.anchoredPosition = rightHiddenPosition;

        _tweener = DOTween.To(() => { return elementRectTransform.anchoredPosition; },
                v2 => { elementRectTransform.anchoredPosition = v2; }, rightActivePosition, animDuration)
            .OnComplete(() => { StartCoroutine(HideNotificationRightCoroutine()); });

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
            .notificationsPanel.PlayElementAnimation(false);
    }

    private void ShowNotificationLeft()
    {
        elementRectTransform.anchorMin = Vector2.up;
        elementRectTransform.anchorMax = Vector2.up;
        elementRectTransform.anchoredPosition = leftHiddenPosition;

        _tweener = DOTween.To(() => { return elementRectTransform.anchoredPosition; },
                v2 => { elementRectTransform.anchoredPosition = v2; }, leftActivePosition, animDuration)
            .OnComplete(() => { StartCoroutine(HideNotificationLeftCoroutine()); });
    }

    /// <summary>
    /// Waits _duration seconds, read when the wait starts, then starts the slide back out.
    /// </summary>
    private IEnumerator HideNotificationRightCoroutine()
    {
        yield return new WaitForSeconds(_duration);
        HideNotificationRight();
    }

    private IEnumerator HideNotificationLeftCoroutine()
    {
        yield return new WaitForSeconds(_duration);
        HideNotificationLeft();
    }

    /// <summary>
    /// Slides back to the hidden position and deactivates the object when the move ends.
    /// </summary>
    private void HideNotificationRight()
    {
        _tweener = DOTween.To(() => { return elementRectTransform.anchoredPosition; },
                v2 => { elementRectTransform.anchoredPosition = v2; }, rightHiddenPosition, animDuration)
            .OnComplete(SetGameObjectNotActive);

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
            .notificationsPanel.PlayElementAnimation(true);
    }

    private void HideNotificationLeft()
    {
        _tweener = DOTween.To(() => { return elementRectTransform.anchoredPosition; },
                v2 => { elementRectTransform.anchoredPosition = v2; }, leftHiddenPosition, animDuration)
            .OnComplete(SetGameObjectNotActive);
    }

    private void SetGameObjectNotActive()
    {
        gameObject.SetActive(false);
    }
}
