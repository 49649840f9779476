/*
 * Popup that asks for a line of text and reports it through the popup callback. Input is checked a
 * character at a time: a character is refused if it would make the text start with a space,
 * contain two spaces in a row, or, when the localized "input_filter" setting is "latin", use a
 * character outside the allowed set. The submit button sprite shows whether the field is empty,
 * and both the button and the Enter keys submit only non-empty text.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUserInputWindow : UIPopupWindow
{
    public TMPro.TMP_Text textElement;
    public TMPro.TMP_InputField inputField;
    public TMPro.TMP_Text placeHolderElement;
    public Image buttonImage;

    public Sprite validNameButton;
    public Sprite invalidNameButton;
    
    const string LATIN_SYMBOLS = @"a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿ÇçĞğÖöŞşÜüÆæØøÅåÃÁÀÂÇÉÊÍÕÓÔÚÜãáàâçéêíõóôúü0-9_ ";
    private Regex _latinSymbolsRegex = new Regex(@"^[a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿ÇçĞğÖöŞşÜüÆæØøÅåÃÁÀÂÇÉÊÍÕÓÔÚÜãáàâçéêíõóôúü0-9_ ]*$");
    private Regex _firstNoSpaceRegex = new Regex(@"^[^ ]");
    private Regex _multipleSpaces = new Regex(@"[ ]{2,}");
    
    protected override void CreateWindow()
    {
        base.CreateWindow();
        // Sets the button sprite before any listener is attached, so the popup starts with the
        // invalid sprite.
        UpdateSubmitButtonSprite(string.Empty);
        
        inputField.onValueChanged.AddListener(UpdateSubmitButtonSprite);
        inputField.onValidateInput = OnValidateInput;
    }

    public override void TryCloseWindowByEscapeButton()
    {
        OnDeclineButtonClick();
    }

    public void OpenPopup(Action<PopupCallbackParameters> callback, UserInputPopupParameters parameters)
    {
        UpdateSubmitButtonSprite(string.Empty);
        placeHolderElement.text = Language.Get("EnterText", "Dialogues");
        textElement.text = parameters.Text;
        // The character limit and initial text are applied after the base popup opens.
        OpenPopup(callback);
        inputField.characterLimit = parameters.CharacterLimit;

        if (!string.IsNullOrEmpty(parameters.InitialValue)) {
            inputField.text = parameters.InitialValue;
        } else {
            inputField.text = string.Empty;
        }
    }

    public void OnSubmitButtonClick() {
        if (!IsInputValid()) return;
        // Without a callback, submit neither reports nor closes the window.
        if (_callback == null) return;

        _callback.Invoke(new PopupCallbackParameters { 
                CallbackType = PopupCallbackType.Accepted,
                CustomData = inputField.text
            });
        CloseWindow();
    }

    public void OnDeclineButtonClick()
    {
        // Declining always closes, with or without a callback, and escape takes this path too.
        _callback?.Invoke(new PopupCallbackParameters { 
            CallbackType = PopupCallbackType.Denied
        });
        CloseWindow();
    }

    /// <summary>
    /// The argument is ignored; the field's current text decides the sprite.
    /// </summary>
    private void UpdateSubmitButtonSprite(string arg0)
    {
        buttonImage.sprite = IsInputValid() ? validNameButton : invalidNameButton;
    }

    private bool IsInputValid() {
        return !String.IsNullOrEmpty(inputField.text);
    }

    char OnValidateInput(string text, int charIndex, char ch)
    {
        // Each check runs on the text as it would be with the new character inserted.
        var test = text.Insert(charIndex, ch.ToString());

        var languageSymbolsType = Language.Get("input_filter", "Common");
        if ("latin".Equals(languageSymbolsType) && !_latinSymbolsRegex.IsMatch(test)) {
            // Returning the null character tells the input field to drop the keystroke.
            return '\0';
        }
        
        // Refuses a leading space, e.g. typing " " into an empty field.
        if (!_firstNoSpaceRegex.IsMatch(test)) {
            return '\0';
        }

        // Refuses a second space in a row, e.g. " " typed after "ab " gives "ab  " and is
        // rejected.
        if (_multipleSpaces.IsMatch(test)) {
            return '\0';
        }

        return ch;
    }

    private void Update()
    {
        // Enter and keypad Enter follow the same rules as the submit button.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
            OnSubmitButtonClick();
        }
    }
}
