/*
 * Keeps garden pets' feeding cycle and their scene characters in step. Pet data comes from the
 * magic box and is bound to characters looked up by element name; RefreshPet copies the pet into
 * its character, recomputes its eat state with RecalculateTimer and then updates the icon and open
 * windows. Feeding and reward collection move the state between BetweenEating, NeedEat and
 * GetReward, and both stop early unless the server time is reliable. UpdateTimer turns the
 * remaining wait into a progress fraction and refreshes the pet once that wait has run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using UnityEngine;

public class PetsController : IGameUnit
{
    private readonly List<FakeCharacter> _fakeCharacters = new List<FakeCharacter>();

    #region IGameUnit методы

    public void OnGameReset()
    {
    }

    public void OnGameStart()
    {
    }

    #endregion

    /// <summary>
    /// Pets are only rebound when the garden scene loads; other levels leave them alone.
    /// </summary>
    public void OnLevelChanged(string levelName)
    {
        if (levelName == "GardenScene")
        {
            RefreshPets();
        }
    }

    /// <summary>
    /// Locked pets and pets with no character in the scene are skipped without an error. Only an
    /// empty pet record is logged.
    /// </summary>
    public void RefreshPet(PetAnimal petAnimal)
    {
        if (petAnimal == null || string.IsNullOrEmpty(petAnimal.ElementName))
        {
            Debug.LogError("Fix pet, please!");
            return;
        }

        var petChar =
            (PetCharacter)MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(petAnimal.ElementName);
        if (petChar != null && petAnimal.Unlocked)
        {
            petChar.animalPet = petAnimal;
            petChar.petsCont = this;
            petChar.EnableUpdate(true);
            // The eat state must be recomputed before the icon is chosen, because RefreshPetIcon
            // reads CurrentEatState.
            RecalculateTimer(petAnimal);
            RefreshPetIcon(petAnimal.CurrentEatState, petChar);
            UIMainController.Instance.NotifyActiveWindows(new UIEventsPetArgs
            {
                eventType = UIEventType.PetIconUpdated,
                petAnimal = petAnimal,
            });
        }
    }

    public void RefreshPets()
    {
        var petAnimals = MonoSingleton<GameController>.Instance.MagicBox.GetAllPetAnimals();
        foreach (var petAnimal in petAnimals)
        {
            RefreshPet(petAnimal);
        }
    }

    /// <summary>
    /// NeedEat and GetReward show an icon above the character. Every other state, BetweenEating
    /// included, removes it.
    /// </summary>
    private void RefreshPetIcon(PetAnimal.EatState eatState, PetCharacter petChar)
    {
        switch (eatState)
        {
            case PetAnimal.EatState.NeedEat:
                CharacterIconsContainer.AddCharacterIcon(petChar, PetAnimal.EatState.NeedEat);
                break;
            case PetAnimal.EatState.GetReward:
                CharacterIconsContainer.AddCharacterIcon(petChar, PetAnimal.EatState.GetReward);
                break;
            default:
                CharacterIconsContainer.RemoveCharacterIcon(petChar);
                break;
        }
    }

    public PetCharacter GetPetCharacter(PetAnimal pet)
    {
        return
            MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(pet.ElementName) as PetCharacter;
    }

    public void UnlockPetAndCreateCharacter(PetAnimal pet, bool fastCreate = false)
    {
        pet.Unlocked = true;
        CreatePetCharacter(pet, fastCreate);
    }

    /// <summary>
    /// If locations are missing or not applied, only a fake character is queued and the method
    /// returns early, so no analytics event is sent on that path.
    /// </summary>
    public void CreatePetCharacter(PetAnimal pet, bool fastCreate = false)
    {
        if (MonoSingleton<GameController>.Instance.Locations == null ||
            !MonoSingleton<GameController>.Instance.Locations.IsApplied)
        {
            var fakeCharacter = new FakeCharacter()
            {
                CharacterName = pet.ElementName,
                Position = pet.StartPosition,
                Rotation = new Vector3(0, 180, 0),
                IdleEnabled = true
            };
            _fakeCharacters.Add(fakeCharacter);
            MonoSingleton<StorageController>.Instance.AddCharactersInCache(fakeCharacter);
            return;
        }
        else
        {
            // Fast creation puts the character in the scene directly and stops if that fails. The
            // other path runs an add-character action with AI enabled.
            if (fastCreate)
            {
                var petChar = MonoSingleton<GameController>.Instance.Characters.CreateCharacterInScene(pet.ElementName,
                    pet.StartPosition, new Vector3(0, 180, 0), true);
                if (petChar == null)
                {
                    return;
                }

                MonoSingleton<StorageController>.Instance.AddCharactersInCache(petChar);
            }
            else
            {
                new XMLScriptableObjectTools.AddCharacterAction()
                {
                    characterName = pet.ElementName,
                    characterPosition = pet.StartPosition,
                    AIEnabled = true
                }.Start();
            }

            // The pet is bound and refreshed only if a character with its name can be found after
            // creation.
            var petCharacter = GetPetCharacter(pet);
            if (petCharacter != null)
            {
                petCharacter.animalPet = pet;
                RefreshPet(pet);
            }
        }
        MonoSingleton<AnalyticsController>.Instance.TrackChallangePetUsed(pet.ElementName);
    }

    /// <summary>
    /// TimeBetweenEating is in seconds and is divided down with integer division. For example, 7200
    /// gives 120 minutes and is shown as 2 hours, 5400 gives 90 minutes and is shown as 1 hour, and
    /// 1800 is shown as 30 minutes.
    /// </summary>
    public string GetTimeBetweenEating(PetAnimal pet)
    {
        var petTime = pet.TimeBetweenEating / 60;

        return petTime >= 60
            ? string.Format(Language.Get("PetEatTime.Hours", "Journal"), petTime / 60)
            : string.Format(Language.Get("PetEatTime.Minutes", "Journal"), petTime);
    }

    public void FeedPet(PetAnimal pet)
    {
        GameServerTimerResult serverTime = GameServer.Instance.GetServerTime();
        // Without a reliable server time a lost-connection popup opens and the pet is left
        // unchanged.
        if (serverTime.status != GameServerTimerStatus.Reliable)
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                .OpenPopupActionRequireNetwork((x) => { });
            return;
        }
        pet.LastEatTime = serverTime.value;
        pet.CurrentEatingCount++;
        // The feed that reaches EatingCount unlocks the reward. For example, with EatingCount 3
        // the third feed sets GetReward, and the earlier feeds restart the wait.
        pet.CurrentEatState = pet.CurrentEatingCount >= pet.EatingCount
            ? PetAnimal.EatState.GetReward
            : PetAnimal.EatState.BetweenEating;

        var petCharacter = GetPetCharacter(pet);
        if (petCharacter != null)
        {
            RefreshPetIcon(pet.CurrentEatState, petCharacter);
            petCharacter.CharacterAI.RunRandomSpecialAction();
            MonoSingleton<AnalyticsController>.Instance.TrackChallangePetFed(pet.Id, pet.CurrentEatingCount);
        }
    }

    public void TakePetReward(PetAnimal pet)
    {
        GameServerTimerResult serverTime = GameServer.Instance.GetServerTime();
        if (serverTime.status != GameServerTimerStatus.Reliable)
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                .OpenPopupActionRequireNetwork((x) => { });
            return;
        }
        // The reward is chosen and applied before the popup opens. SetData receives the same
        // reward object that is then applied.
        var wController = UIMainController.Instance;
        var petRewardWindow = wController.GetWindow<UIPetRewardPopup>("PetRewardPopup");
        var reward = MonoSingleton<GameController>.Instance.MyPets.GetPetReward(pet);
        petRewardWindow.SetData(pet, reward);
        MonoSingleton<GameController>.Instance.MyPets.ApplyPetReward(pet, reward);
        petRewardWindow.OpenPopup(x => { });
    }

    /// <summary>
    /// This is a weighted random pick. For weights 1 and 3, all is 4 and rndValue is 0 to 3; a roll
    /// of 0 falls below the running total 1 and picks the first reward, while 1 to 3 fall below 4
    /// and pick the second.
    /// </summary>
    private BaseReward GetPetReward(PetAnimal pet)
    {
        var all = pet.PetAnimalRewards.Sum(x => x.weight);
        var rndValue = UnityEngine.Random.Range(0, all);
        var aggr = 0;
        var winReward = pet.PetAnimalRewards.Find(x =>
        {
            aggr += x.weight;
            return rndValue < aggr;
        });
        return winReward.reward;
    }

    private void ApplyPetReward(PetAnimal pet, BaseReward reward)
    {
        var serverTime = GameServer.Instance.GetServerTime();
        pet.LastEatTime = serverTime.value;
        // Collecting the reward starts a new cycle: the feed count goes back to zero and the wait
        // starts from the current server time.
        pet.CurrentEatingCount = 0;
        pet.CurrentEatState = PetAnimal.EatState.BetweenEating;
        reward.ReceiveReward(false, false);
        var newValue = MonoSingleton<GameController>.Instance.GetCoins() - reward.GetAmount();
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs()
        {
            eventType = UIEventType.CoinsUpdated,
            NewValue = newValue
        });
        RefreshPet(pet);
        MonoSingleton<AnalyticsController>.Instance.TrackChallangePetReward(reward);
    }

    public void RecalculateTimer(PetAnimal pet)
    {
        var t1 = GameServer.Instance.GetServerTime().value;
        // The checks run in order, each later one overriding the earlier ones, so a reached feed
        // count (GetReward) wins over an elapsed wait (NeedEat).
        pet.CurrentEatState = PetAnimal.EatState.BetweenEating;

        // A last-eat time later than the server clock is pulled back to now, so the wait cannot
        // stretch past a full interval.
        if (pet.LastEatTime > t1)
        {
            pet.LastEatTime = t1;
        }

        if (pet.LastEatTime + pet.TimeBetweenEating <= t1)
        {
            pet.CurrentEatState = PetAnimal.EatState.NeedEat;
        }

        if (pet.CurrentEatingCount >= pet.EatingCount)
        {
            pet.CurrentEatState = PetAnimal.EatState.GetReward;
        }
    }

    public void UnlockDefaultSkin(PetAnimal pet)
    {
        var currentSkin = GetDefaultPetSkin(pet.ElementName);
        if (currentSkin != null && !currentSkin.Unlocked)
        {
            currentSkin.Unlocked = true;
        }
    }

    private CharacterSkin GetDefaultPetSkin(string characterName)
    {
        var allSkins = MonoSingleton<GameController>.Instance.MagicBox.GetAllPetSkins();
        return allSkins.FirstOrDefault(x => x.ElementName == characterName);
    }

    public void UpdateTimer(PetAnimal animalPet)
    {
        // Progress is only tracked while the pet is waiting and no action sequence is running.
        if (!MonoSingleton<ActionManager>.Instance.IsRunning && animalPet != null && animalPet.Unlocked &&
            animalPet.CurrentEatState == PetAnimal.EatState.BetweenEating)
        {
            var remainingTime = GetRemainingTime(animalPet);
            // For example, with a 3600-second interval and 900 seconds left, progress is 1 - 0.25
            // = 0.75. The clamp keeps at least 0.05 showing right after a feed.
            var progress = 1f - remainingTime / (float)animalPet.TimeBetweenEating;

            progress = Mathf.Clamp(progress, 0.05f, 1f);

            animalPet.remainingTimeForNextEat = progress;

            // When the wait is over, RefreshPet recomputes the state as NeedEat. Because the state
            // is then no longer BetweenEating, later calls skip the pet until it is fed again.
            if (Mathf.Approximately(progress, 1f))
            {
                RefreshPet(animalPet);
                UIMainController.Instance.NotifyActiveWindows(new UIEventsPetArgs
                {
                    eventType = UIEventType.PetIconUpdated,
                    petAnimal = animalPet,
                });
            }
        }
    }

    private int GetRemainingTime(PetAnimal petAnimal)
    {
        var t1 = 0;
        var serverTime = GameServer.Instance.GetServerTime();
        t1 = serverTime.value;

        var remainingSeconds = petAnimal.LastEatTime + petAnimal.TimeBetweenEating - t1;

        // Overdue pets report zero rather than a negative count, which is what makes progress
        // reach exactly 1.
        return remainingSeconds <= 0 ? 0 : remainingSeconds;
    }

    /// <summary>
    /// The container is looked up through the game window each time the property is read.
    /// </summary>
    private UICharacterIconsContainer CharacterIconsContainer
    {
        get { return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").characterIconsContainer; }
    }
}
