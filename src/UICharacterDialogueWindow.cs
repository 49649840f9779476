/*
 * Cutscene dialogue window: a panel with a speaker name, typewriter-animated localized text, and
 * accept and skip buttons. Named dialogue objects are loaded from Resources on first use and kept
 * under dialogueObjectsRoot. OpenCutScene switches to this window among its siblings, and dialogue
 * steps then show text, run actions on objects or swap their images. Closing hides the panel
 * immediately and destroys every dialogue object, so the next cutscene loads them again. Skip
 * advances ActionManager to its next stage.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System;
using TMPro;
using Assets.Scripts.Cutscene;

public class UICharacterDialogueWindow : UIBaseWindow
{
    // Elements on the dialogue panel
    public Image characterImage;
    public Image secondCharacterImage;
    public Image backImage;
    public TMP_Text characterNameTextElement;
    public TMP_Text characterNameRightTextElement;
    public TMP_Text dialogueTextElement;
    public GameObject goCharacterNameLeft;
    public GameObject goCharacterNameRight;
    public GameObject goAcceptButton;
    public GameObject goSkipButton;
    public Transform dialogueObjectsRoot;

    public UIElementBaseAnimation cutSceneAnaimtion;
    public UIElementBaseAnimation dialogueAnimation;

    public float dialogueTextAnimDuration;

    private Action _acceptButtonClick;
    private Tweener _textTweener;
    /// <summary>
    /// Keyed by object name; the window owns these instances and destroys them in
    /// ClearDialogueObjects.
    /// </summary>
    private Dictionary<string, BaseDialogueGameObject> _dialogueObjects = new Dictionary<string, BaseDialogueGameObject>();

    public bool IsDialoguePanelShown { get; private set; }

    public UIDialogueBubble DialogueBubble
    {
        get
        {
            // Looks up the GameUI window on every access.
            return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").dialogueBubble;
        }
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // The window starts with the panel hidden at once, without animation.
        HideDialoguePanel(true);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // The panel and objects are hidden first, then the objects are destroyed and the
        // dictionary emptied.
        HideDialoguePanel(true);
        ClearDialogueObjects();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape never closes this window: only on Android, and only while the panel is shown, it
        // acts as Skip.
        if (IsDialoguePanelShown && Application.platform == RuntimePlatform.Android)
            OnSkipButtonClick();
    }

    public void OpenCutScene()
    {
        // Switching to its own nameId opens this window and closes its siblings through the
        // parent. The buttons stay hidden until ShowAcceptButton is called.
        SwitchWindow(nameId);
        goAcceptButton.SetActive(false);
        goSkipButton.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        dialogueAnimation.ShowElement(UIAnimationMode.Force);
        IsDialoguePanelShown = true;
    }

    public void HideCutScene()
    {
        HideDialoguePanel(true);
        CloseWindow();
    }

    public void HideDialoguePanel(bool immediately = false)
    {
        dialogueAnimation.HideElement(immediately ? UIAnimationMode.Force : UIAnimationMode.Normal);
        HideAllDialogueObjects();
        IsDialoguePanelShown = false;
    }

    public void ShowDialogText(string characterName, string textKey, DialogueNamePosition namePosition = DialogueNamePosition.Left)
    {
        SetNameText(characterName, namePosition);
        string text = Language.Get(textKey, "Dialogues");

        text = TextUtils.ReplaceDialogueTextByUserInput(text);

        AnimateDialogueText(text);
    }

    public void ShowAcceptButton(Action acceptButtonClick)
    {
        goAcceptButton.SetActive(true);
        goSkipButton.SetActive(true);
        _acceptButtonClick = acceptButtonClick;
    }

    public void HideAcceptButton()
    {
        goAcceptButton.SetActive(false);
        goSkipButton.SetActive(false);
        _acceptButtonClick = null;
    }

    public void OnAcceptedButtonClick()
    {
        // HideAcceptButton runs after the callback, so it also clears any buttons or callback that
        // the callback itself set.
        if (_acceptButtonClick != null)
        {
            _acceptButtonClick();
        }

        HideAcceptButton();
    }

    public void OnSkipButtonClick()
    {
        goAcceptButton.SetActive(false);
        goSkipButton.SetActive(false);
        ActionManager.Instance.NextStage();
    }
    
    public void PlayDialogueAnimation(string dialogueObjectName, DialogueObjectActionType type, string actionValue)
    {
        BaseDialogueGameObject go = GetDialogueGO(dialogueObjectName);
        go.DoAction(type, actionValue);
    }

    public void ChangeDialogueSprite(string dialogueObjectName, DialogueGameObjectSpriteType spriteType, string spriteName)
    {
        BaseDialogueGameObject go = GetDialogueGO(dialogueObjectName);
        // First looks in the "DialoguePrefabs" resources and falls back to the dialogue asset
        // lookup.
        var sprite = (ResourceManager.GetResource<GameObject>("DialoguePrefabs", spriteName)) ?? (ResourceManager.GetDialogunAsset<GameObject>(spriteName));
        go.ChangeCharacterImage(spriteType, sprite);
    }

    public bool IsAnimationPlaying(string dialogueObjectName)
    {
        BaseDialogueGameObject go;
        // Returns false for an unknown name without creating the object.
        return _dialogueObjects.TryGetValue(dialogueObjectName, out go) && go.IsActionPlaying();
    }

    private void AnimateDialogueText(string dialogueText)
    {
        if(_textTweener != null)
        {
            _textTweener.Kill();
        }

        dialogueTextElement.text = string.Empty;
        // The duration scales with text length. Example: 0.05 per character for 40 characters
        // gives 2 seconds.
        _textTweener = ((TextMeshProUGUI)dialogueTextElement).DOText(dialogueText, dialogueTextAnimDuration * dialogueText.Length);
    }

    private void SetNameText(string character, DialogueNamePosition namePosition = DialogueNamePosition.Left)
    {
        // Only Left and Right are handled; each shows one name label and hides the other.
        switch (namePosition)
        {
            case DialogueNamePosition.Left:
                characterNameTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(true);
                goCharacterNameRight.SetActive(false);
                break;
            case DialogueNamePosition.Right:
                characterNameRightTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(false);
                goCharacterNameRight.SetActive(true);
                break;
        }
    }

    private string GetLocalizedCharacterName(string character)
    {
        // The localization key has the form "CharacterName.<character>" in the Dialogues table.
        return Language.Get(string.Format("CharacterName.{0}", character), "Dialogues");
    }

    private BaseDialogueGameObject GetDialogueGO(string dialogueObjectName)
    {
        // Objects are created lazily on first request.
        if (!_dialogueObjects.ContainsKey(dialogueObjectName))
        {
            CreateDialogueGO(dialogueObjectName);
        }

        return _dialogueObjects[dialogueObjectName];
    }

    private void CreateDialogueGO(string dialogueObjectName)
    {
        // The prefab path is "DialogueGO/" followed by the object name.
        GameObject prefab = Resources.Load<GameObject>("DialogueGO/" + dialogueObjectName);
        var dialogueGO = Instantiate(prefab).GetComponent<BaseDialogueGameObject>();
        dialogueGO.transform.SetParent(dialogueObjectsRoot, false);
        _dialogueObjects.Add(dialogueObjectName, dialogueGO);

        // Toggling the root off and on runs OnDisable and OnEnable on everything beneath it once
        // the new object is added.
        SetRootDirty();
    }

    private void SetRootDirty()
    {
        dialogueObjectsRoot.gameObject.SetActive(false);
        dialogueObjectsRoot.gameObject.SetActive(true);
    }

    private void HideAllDialogueObjects()
    {
        foreach(BaseDialogueGameObject go in _dialogueObjects.Values)
        {
            go.DoAction(DialogueObjectActionType.Hide, string.Empty);
        }
    }

    private void ClearDialogueObjects()
    {
        foreach(BaseDialogueGameObject go in _dialogueObjects.Values)
        {
            Destroy(go.gameObject);
        }

        _dialogueObjects.Clear();
    }
}
