/*
 * Builds the full set of notifiers. Six of them are flag-backed and grouped under "Journal" or
 * "MagicBox". Two are predicate-based and read the magic box state live. Keys must stay unique,
 * because the controller turns this sequence into a dictionary keyed by Key.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;

public class UINotificationLoader
{
    public IEnumerable<Notifier> LoadUINotifications()
    {
        yield return new FlagNotifier("Quests", UINotificationsFlags.NewQuest, "Journal");
        yield return new FlagNotifier("StoryPhotos", UINotificationsFlags.NewStoryPhoto, "Journal");
        yield return new FlagNotifier("HistoricalPhotos", UINotificationsFlags.NewHistoricalPhoto, "Journal");
        yield return new FlagNotifier("Friends", UINotificationsFlags.NewFriend, "Journal");
        yield return new FlagNotifier("Shop", UINotificationsFlags.NewShopItem, "Journal");
        yield return new FlagNotifier("Wardrobe", UINotificationsFlags.NewWardrobeItem, "MagicBox");
        // Both predicates ignore their SavesData argument. They show the badge when any unlocked
        // pet needs food or has a reward, or when any unlocked plant needs water or has a reward.
        yield return new Notifier("Pets", "MagicBox", (SavesData x) => MonoSingleton<GameController>.Instance.MagicBox.GetAllPetAnimals().Any((PetAnimal pet) => pet.Unlocked && (pet.CurrentEatState == PetAnimal.EatState.NeedEat || pet.CurrentEatState == PetAnimal.EatState.GetReward)));
        yield return new Notifier("SuperGarden", "MagicBox", (SavesData x) => MonoSingleton<GameController>.Instance.MagicBox.GetAllPlantElements().Any((PlantElement plant) => plant.Unlocked && (plant.currentPourState == PlantElement.PlantPourStatus.NeedWater || plant.currentPourState == PlantElement.PlantPourStatus.GetReward)));
    }
}
