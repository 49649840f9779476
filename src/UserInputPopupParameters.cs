/// <summary>
/// What UIUserInputWindow.OpenPopup shows: the prompt text, the input length limit and the text
/// the input field starts with.
/// </summary>
public class UserInputPopupParameters
{
    public string Text { get; set; }

    public int CharacterLimit { get; set; }

    public string InitialValue { get; set; }
}
