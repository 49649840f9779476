/// <summary>
/// Hides the GameUI window's HUD while open: opening runs the base, then hides the HUD, and closing
/// runs the base, then shows it.
/// </summary>
public class UITournamentInfoPopUp : UIBaseWindow
{
        public override void OpenWindow()
        {
            base.OpenWindow();
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideHUD();
        }
        public override void CloseWindow()
        {
            base.CloseWindow();
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
        }
        
}
