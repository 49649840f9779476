/*
 * A component that shows localized text and refreshes it when the language changes.
 * LocalizationUtils.UpdateILocalize calls OnLanguageSwitch on every live one.
 */
public interface ILocalize
{
    void OnLanguageSwitch();
}
