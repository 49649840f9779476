/*
 * Shows one of three board backgrounds according to the level sequence mode read at Start. Start
 * maps the mode to a LevelType and a sprite name. SetLevelType loads that sprite from the settings
 * asset bundle, and SetBackground activates the matching object and assigns the sprite. If the
 * sprite is missing, the default background is shown.
 */
using UnityEngine;
using Match3Engine;

public class Match3BackgroundController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one used; SetLevelType goes through this
    /// field rather than through this.
    /// </summary>
    public static Match3BackgroundController Instance;

    public enum LevelType
    {
        None,
        Tournament,
        DailyChallenge
    }

    public LevelType levelType = LevelType.None;
    public GameObject defaultBack;
    public GameObject tournamentBack;
    public GameObject dChBack;

    private void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        switch(LevelLoadController.SequenceMode)
        {
            case LevelSequenceMod.None:
            case LevelSequenceMod.FUEMode:
                levelType = LevelType.None;
                // levelType is already None, so the result is the default background whatever the
                // lookup returns.
                SetLevelType(levelType, string.Empty);
                break;
            case LevelSequenceMod.DailyChallangeMode:
                levelType = LevelType.DailyChallenge;
                SetLevelType(levelType, !string.IsNullOrEmpty(LevelLoadController.match3BG) ? LevelLoadController.match3BG : "DailyChBackground");
                break;
            case LevelSequenceMod.InfinityMode:
                levelType = LevelType.Tournament;
                SetLevelType(levelType, "TournamentBackground1");
                break;
        }
    }

    public void SetLevelType(LevelType type, string contentID)
    {
		Sprite backSprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>("settings", contentID, true);
		if (backSprite == null)
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				Debug.LogError("Background set to default, can't find sprite with name - " + contentID);
			}
			// Resetting levelType sends SetBackground to the default object, so a null sprite is
			// never assigned to a renderer.
			Match3BackgroundController.Instance.levelType = LevelType.None;
		}
		Match3BackgroundController.Instance.SetBackground(backSprite);
    }

    private void SetBackground(Sprite background)
    {
        // All three are switched off first, so exactly one is active afterwards.
        defaultBack.SetActive(false);
        tournamentBack.SetActive(false);
        dChBack.SetActive(false);
        switch (levelType)
        {
            case LevelType.None:
                defaultBack.SetActive(true);
                break;
            case LevelType.Tournament:
                tournamentBack.SetActive(true);
                tournamentBack.GetComponentInChildren<SpriteRenderer>().sprite = background;
                break;
            case LevelType.DailyChallenge:
                dChBack.SetActive(true);
                dChBack.GetComponentInChildren<SpriteRenderer>().sprite = background;
                break;
            default:
                defaultBack.SetActive(true);
                Debug.LogError("There is no such background type!");
                break;
        }
    }
}
