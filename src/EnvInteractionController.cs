/*
 * Routes building taps either to a challenge popup or to character animations. TryInteractWithObj
 * sends the placeholder building straight to ShowPonyComingSoonPopUp, skipping the cooldown and
 * the chance roll. Other buildings must pass a shared cooldown and a percentage roll before
 * InteractWithObj asks each linked character to play a random action keyed by the building name.
 * The cooldown and chance come from game settings loaded in OnGameReset, so both are zero until
 * that runs.
 */
using System.Collections.Generic;
using System.Linq;
using CharacterSystem;
using UnityEngine;

public class EnvInteractionController : IGameUnit
{
    private const string ACTIONS_ENVINT = "EnvInt";
    
    private float _clickTime;
    
    private int _timeStep;
    private int _perForInteract;
    
    public EnvInteractionController()
    {
    }

    public void OnGameReset()
    {
        _perForInteract = ResourceManager.GetGameSettings().perForInteract;
        _timeStep = ResourceManager.GetGameSettings().interactTimeStep;
    }

    public void OnGameStart()
    {
    }

    public void OnLevelChanged(string levelName)
    {
    }

    public void TryInteractWithObj(BuildingInteract buildingInteract)
    {
        if (buildingInteract.targetBuilding.buildingName.Equals("Pony_coming_soon")) {
            ShowPonyComingSoonPopUp();
            
            return;
        }
        
        // Every tap past the cooldown restarts it, even when the roll below fails. The first tap
        // passes once Time.time exceeds _timeStep.
        if (_clickTime + _timeStep < Time.time)
        {
            _clickTime = Time.time;
            // The int overload yields 0 to 100 inclusive, so a setting of 30 succeeds on 31 of 101
            // values.
            var per = Random.Range(0,101);
            if (per <= _perForInteract)
            {
                InteractWithObj(buildingInteract.targetBuilding);
            }
        }
    }
    
    private void InteractWithObj(BuildingGameObject buildingObj)
    {
        var npcNames = new List<string>();
        // Buildings with no WhoInteract names fall back to Alice.
        if (buildingObj.WhoInteract != null && buildingObj.WhoInteract.Length > 0)
        {
            npcNames = buildingObj.WhoInteract.ToList();
        }
        else
        {
            npcNames.Add("Alice");
        }
        foreach (var npcName in npcNames)
        {
            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(npcName);
            if (character != null && character.CharacterAI)
            {
                // Action keys join the prefix and the building name, so a building named Mill
                // requests EnvIntMill.
                character.CharacterAI.RunRandomSpecialAction(ACTIONS_ENVINT + buildingObj.buildingName);
            }
        }
    }
    
    private void ShowPonyComingSoonPopUp()
    {
        var challenge = MonoSingleton<GameController>.Instance.DailyChallenges.GetDailyChallengeById("DCH_PONY");

        // If any check fails, the tap does nothing.
        if (challenge != null && challenge.IsAvailable() && IsInternetReachable()) {
            var popUp = UIMainController.Instance.GetWindow<UIChallengesProgressPopup>("ChallengeProgressPopup");
            popUp.DailyChallenge = challenge;
            popUp.OpenWindow();
        }
    }

    public bool IsInternetReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
