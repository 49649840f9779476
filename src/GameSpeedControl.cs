/*
 * A developer panel that links buttons, toggles and input fields to cheat actions on the game's
 * singletons and settings objects. It responds only when DebugMode is set in the general settings.
 * Start copies the current settings into the toggles before any listener is attached, so loading
 * those values triggers no handler. Numeric handlers parse their field with Convert.ToInt32, pass
 * the number to GameController and clear the field. Flag handlers write straight into the
 * ResourceManager settings. The progress reset deletes the local save files, writes a fresh save,
 * reloads the garden and then restores DebugMode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Assets.Scripts.Server;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class GameSpeedControl : MonoBehaviour
{
    public Slider slider;
    public Text sliderT;
    public Button btnApplyLevel;
    public TMP_InputField Input;
    public TMP_InputField CoinsInput;
    public Button btnApplyAddCoins;
    public Button btnApplyAddHeartsTime;
    public Button btnApplyFrendies;
    public Button btnApplyGoToQuest;
    public Toggle M3ForceFinishToggle;
    public Toggle localBonusSystem;
    public Toggle M3ForceFinishDCToggle;
    public Toggle includeEventsQuests;
    public Toggle disableFUEToggle;
    public Toggle fromZeroToggle;
    public Dropdown questsDropdown;
    public Toggle addHeartsInMin;
    public Toggle loadGardenScene;
    public TMP_InputField KeysInput;

    public TMP_InputField heartsInput;
    public TMP_InputField frendiesInput;
    public TMP_InputField goToQuestInput;
    public TMP_InputField newUserIdInput;
    public Button btnApplyAddKeys;
    public Button btnTestShare;
    public Button btnTestResetGame;
    public Button btnNewUserId;
    public TMP_InputField rouletteCheatInput;
    public Button rouletteCheatButton;
    public TMP_InputField pnEmulateInput;
    public Button pnEmulate;
    public Button clearFUE;

    private int _coef = 0;
    private float _speedCoef = 1.0f;

    private float _min = 0.5f;
    private float _max = 10.0f;

    /// <summary>
    /// Without DebugMode the panel deactivates itself before any listener is added, so none of its
    /// controls ever respond.
    /// </summary>
    void Start()
    {
        if(ResourceManager.GetGeneralSettings().DebugMode == false)
        {
            gameObject.SetActive(false);
            return;
        }

        disableFUEToggle.isOn = ResourceManager.GetGeneralSettings().disableGardenSceneFUE;
        M3ForceFinishToggle.isOn = ResourceManager.GetGeneralSettings().enableM3ForceFinishButton;
        localBonusSystem.isOn = ResourceManager.GetGameSettings().activateLocalBonusSystem;
        M3ForceFinishDCToggle.isOn = ResourceManager.GetGeneralSettings().m3ForceFinishDC;
        disableFUEToggle.isOn = ResourceManager.GetGeneralSettings().disableGardenSceneFUE;

        slider.onValueChanged.AddListener((x) => OnValueChange());
        btnApplyLevel.onClick.AddListener(SetMatch3Level);
        btnApplyAddCoins.onClick.AddListener(AddCoins);
        btnApplyAddKeys.onClick.AddListener(AddKeys);
        M3ForceFinishToggle.onValueChanged.AddListener(EnableForceFinishButton);
        M3ForceFinishDCToggle.onValueChanged.AddListener(EnableForceFinishButtonDC);
        disableFUEToggle.onValueChanged.AddListener(EnableFUE);
        localBonusSystem.onValueChanged.AddListener(EnableLocalBonusSystem);
        btnApplyAddHeartsTime.onClick.AddListener(AddTimeForNotLoseHearts);
        btnTestShare.onClick.AddListener(OnTestShareButtonClick);
        btnApplyFrendies.onClick.AddListener(AddFrendies);
        btnApplyGoToQuest.onClick.AddListener(GoToQuest);
        rouletteCheatButton.onClick.AddListener(EnterCheatCode);
        pnEmulate.onClick.AddListener(EmulatePN);
        clearFUE.onClick.AddListener(ClearFUE);
        btnTestResetGame.onClick.AddListener(StartGameFromZero);
        addHeartsInMin.onValueChanged.AddListener(ChangeAddHeartsCoef);
        // Called directly because the listener fires only on a change. This starts _coef at 60,
        // the value used when the toggle is on.
        ChangeAddHeartsCoef(true);
        questsDropdown.onValueChanged.AddListener(SelectQuest);
        includeEventsQuests.onValueChanged.AddListener(SetQuestsToDropBox);
        btnNewUserId.onClick.AddListener(OnNewUserId);
    }

    private void OnNewUserId()
    {
        // The keychain is cleared first, and then the typed text is saved as the fake device id.
        GlobalStorageController.Instance.LocalStorage.ClearKeyChain();
        GlobalStorageController.Instance.LocalStorage.SaveFakeDeviceId(newUserIdInput.text);
    }

    void OnEnable()
    {
        // Each time the panel is shown, the dropdown is refilled with non-event quests and the
        // canvas moves to the Default sorting layer. OnDisable puts the canvas back on MainUI.
        SetQuestsToDropBox(false);
        GetComponentInParent<Canvas>().sortingLayerName = "Default";
    }

    private void OnDisable()
    {
        GetComponentInParent<Canvas>().sortingLayerName = "MainUI";
    }
   
    /// <summary>
    /// With status false, this lists incomplete non-event quests. With status true, it lists
    /// incomplete event quests, but only from event packs holding more than one quest. The first
    /// entry is then copied into goToQuestInput. An empty list leaves that field unchanged.
    /// </summary>
    void SetQuestsToDropBox(bool status)
    {
        List<string> quests = new List<string>();

        if (status == false)
        {
            foreach (var quest in QuestSystem.Instance.AllQuests.Values)
            {
                if (quest.EventsQuest == false && quest.Status != Quest.State.Complete)
                {
                    quests.Add(quest.Id);
                }
            }
        }
        else
        {
            foreach (var eventPack in QuestSystem.Instance.EventPacks.Values)
            {
                if (eventPack.EventPackQuests.Count > 1)
                {
                    foreach (var quest in eventPack.EventPackQuests.Values)
                    {
                        if (quest.EventsQuest && quest.Status != Quest.State.Complete)
                        {
                            quests.Add(quest.Id);
                        }
                    }
                }
            }
        }

        questsDropdown.ClearOptions();
        questsDropdown.AddOptions(quests);
        if (questsDropdown.options.Count > 0)
        {
            SelectQuest(0);
        }
    }

    private void SelectQuest(int questPos)
    {
        // Copies the option text, which is a quest id, into the field that GoToQuest reads.
        string tempQuest = questsDropdown.options[questPos].text;
        goToQuestInput.text = tempQuest;
    }

    void EnterCheatCode()
    {
        GameController.Instance.Roulette.SetCheatCode(rouletteCheatInput.text);
    }

    void EmulatePN()
    {
        Dictionary<string, string> test = new Dictionary<string, string>();
        // An empty input sends a payload with no reward_token key.
        if (string.IsNullOrEmpty(pnEmulateInput.text) == false)
        {
            test.Add("reward_token", pnEmulateInput.text);
        }
        RemoteNotifications.Instance.TestPushReceived(test);
    }

    void ClearFUE()
    {
        // Drops all scheduled tutorials and saves the change at once.
        StorageController.Instance.SavesData.ScheduledFUEs.Clear();
        StorageController.Instance.SaveAll(false);
    }

    
    bool IsCheatsEnable()
    {
        return ResourceManager.GetGeneralSettings().DebugMode;
    }

    void SetMatch3Level()
    {
        if (IsCheatsEnable() == false)
            return;

		if (string.IsNullOrEmpty(Input.text))
			return;

        // Convert.ToInt32 throws on non-numeric text. Levels at or below playableLevelsLimit also
        // reset the restricted-popup flag and send an extra level-updated notice. In every case
        // the level is stored afterwards.
        if (Convert.ToInt32(Input.text) <= ResourceManager.GetGameSettings().playableLevelsLimit)
        {
            GameController.Instance.IsRestrictedPopUpShownOneTime = false;

            UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs()
            {
                eventType = UIEventType.Match3LevelUpdated
            });
        }

		StorageController.Instance.Progress.Match3Level =  Convert.ToInt32(Input.text);
        UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs()
        {
            eventType = UIEventType.Match3LevelUpdated
        });
        // With loadGardenScene on, the garden scene is loaded after the new level is stored.
        if (loadGardenScene.isOn)
        {
            SceneLoader.Instance.LoadGarden();
        }
    }
    
    void OnValueChange()
	{
        if (IsCheatsEnable() == false)
            return;

        // The slider value times _speedCoef (1.0) is clamped to 0.5–10. For example, 0.2 becomes
        // 0.5 and 12 becomes 10. The clamped value becomes Time.timeScale and is shown with two
        // decimals, such as 0.50 or 10.00.
        float rl_val = Mathf.Clamp(slider.value * _speedCoef, _min, _max);
        Time.timeScale = rl_val;
        sliderT.text = string.Format("{0:0.00}", rl_val);
    }

    public void AddCoins()
    {
        if (IsCheatsEnable() == false)
            return;

        // Empty input does nothing. Otherwise the amount is added and the field is cleared, which
        // is the same pattern the keys, hearts and friends handlers follow.
        if (!string.IsNullOrEmpty(CoinsInput.text))
		{
			GameController.Instance.AddCoins(Convert.ToInt32(CoinsInput.text));
			CoinsInput.text = string.Empty;
		}
    }

    public void AddKeys()
    {
        if (IsCheatsEnable() == false)
            return;

        if (!string.IsNullOrEmpty(KeysInput.text))
        {
            // The keys field feeds TryAddStars.
            GameController.Instance.TryAddStars(Convert.ToInt32(KeysInput.text));
            KeysInput.text = string.Empty;
        }
    }

    public void AddTimeForNotLoseHearts()
    {
        if (IsCheatsEnable() == false)
            return;

        if (!string.IsNullOrEmpty(heartsInput.text))
        {
            // _coef is passed as the second argument, and its value is set by ChangeAddHeartsCoef.
            GameController.Instance.AddHoursNotLoseHearts(Convert.ToInt32(heartsInput.text), _coef);
            heartsInput.text = string.Empty;
        }
    }

    public void ChangeAddHeartsCoef(bool value)
    {
        // The toggle on gives 60 and the toggle off gives 3600.
        _coef = !value ? 3600 : 60;
    }

    public void AddFrendies()
    {
        if (IsCheatsEnable() == false)
            return;

        if (!string.IsNullOrEmpty(frendiesInput.text))
        {
            GameController.Instance.AddFrendies(Convert.ToInt32(frendiesInput.text));
            frendiesInput.text = string.Empty;
        }
    }

    public void GoToQuest()
    {
        if (IsCheatsEnable() == false)
            return;

        if (!string.IsNullOrEmpty(goToQuestInput.text))
        {
            // The typed text may be only part of a quest id. When no full id is found, nothing
            // happens and the text stays in the field.
            string tempId = QuestSystem.Instance.GetQuestFullNameByPart(goToQuestInput.text);
            if (tempId == null)
            {
                return;
            }
            // The event-quest toggle is passed along with the resolved id.
            GameController.Instance.GoToProgress(tempId, includeEventsQuests.isOn);
            goToQuestInput.text = string.Empty;
        }
    }

    public void EnableForceFinishButton(bool value)
    {
        // Outside DebugMode, this setter and the flag setters below store false instead of the
        // toggle value.
        ResourceManager.GetGeneralSettings().enableM3ForceFinishButton = IsCheatsEnable() ? value : false;
    }

    public void EnableForceFinishButtonDC(bool value)
    {
        EnableForceFinishButton(value);
        ResourceManager.GetGeneralSettings().m3ForceFinishDC = IsCheatsEnable() ? value : false;
        // Setting the plain force-finish toggle fires its own listener, which runs
        // EnableForceFinishButton again with the same value.
        M3ForceFinishToggle.isOn = ResourceManager.GetGeneralSettings().m3ForceFinishDC;
    }

    public void EnableLocalBonusSystem(bool value)
    {
        ResourceManager.GetGameSettings().activateLocalBonusSystem = IsCheatsEnable() ? value : false;
        // Besides the flag, the daily bonus counter and its last update time are reset to zero.
        // Then the settings window is switched and the daily bonus window is offered.
        StorageController.Instance.Progress.DailyBonusCounter = 0;
        StorageController.Instance.Progress.LastTimeUpdatedDailyBonus = 0;
        UIMainController.Instance.GetWindow<UISettingsWindow>("Settings").SwitchWindow(string.Empty);
        GameController.Instance.DailyBonus.TryShowDailyBonusWindow();
    }

    public void EnableFUE(bool value)
    {
        ResourceManager.GetGeneralSettings().disableGardenSceneFUE = IsCheatsEnable() ? value : false;
    }

    void OnTestShareButtonClick()
    {
        SocialController.Instance.ShareWithLogin(SocialShareType.PetUnlocked, "Dog");
    }

    void StartGameFromZero()
    {
        // DebugMode is turned off during the reset. It is restored only in the OnGardenLoaded
        // callback, after the garden has loaded.
        bool isDebug = ResourceManager.GetGeneralSettings().DebugMode;
        ResourceManager.GetGeneralSettings().DebugMode = false;
        // When a server exists, server saves are ignored and the Facebook session is logged out
        // before the local files are removed.
        if (Server.HasInstance)
        {
            Server.Instance.IgnoreServerSave = true;
            SocialController.Instance.FriendsPlatform.FacebookLogout();
		}

        // The player's name is read before the save files are deleted, so it can be carried into
        // the new save.
        string userName = GameController.Instance.GetUserInput("name");
        DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath);
        // Only data.json and settings.xml in the persistent data folder are deleted. Other files
        // stay.
        foreach (System.IO.FileInfo file in di.GetFiles())
        {
            if ("data.json".Equals(file.Name))
            {
                file.Delete();
            }
            if ("settings.xml".Equals(file.Name))
            {
                file.Delete();
            }
        }

        // The fresh save gets Fix() and then 100000 coins and 500 stars. It keeps the old name or
        // falls back to Player, and is written before the garden loads.
        SavesData data = new SavesData();
        data.Fix();
        data.Progress.Coins = 100000;
        data.Progress.Stars = 500;
        data.SetUserInput("name", userName != string.Empty ? userName : "Player");
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(data);
        // Runs when the garden has loaded. Unless fromZeroToggle is on, all action stages are
        // passed at once. Then the camera moves to the main character, DebugMode is restored and
        // everything is saved.
        GameController.Instance.OnGardenLoaded = () =>
        {
            if(fromZeroToggle.isOn == false)
            {
                ActionManager.Instance.PassAllStagesImmediately();
            }
            GameController.Instance.MoveCameraToMainCharacter();
            ResourceManager.GetGeneralSettings().DebugMode = isDebug;
            StorageController.Instance.SaveAll(false);
        };
        SceneLoader.Instance.LoadGarden();

        GameController.Instance.Reset();
    }
}
