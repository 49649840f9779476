/*
 * Rewards the player with the pet whose id is AnimalId. ReceiveReward looks the pet up in the
 * magic box, marks it unlocked and sends analytics at once, then hands character creation to the
 * garden-load helper. When FueUtils.CheckFUEFlags returns false for the stored daily-challenge
 * step against None and WonDc, it also queues a highest-priority popup. That popup opens the magic
 * box on the pets tab, moves the step to WonDc and shows the "dc_win" hint a second later. The
 * daily-challenge and roulette checks both require that no character with this id exists yet.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

public class AnimalReward : BaseReward
{
    public string AnimalId { get; private set; }

    public AnimalReward(string animalId)
    {
        AnimalId = animalId;
    }

    public override string GetUIPrefabName()
    {
        throw new NotImplementedException();
    }

    public override void ReceiveReward(bool purchase = false, bool ignoreSave = false)
    {
        var pet = GameController.Instance.MagicBox.GetPetAnimalByName(AnimalId);
        // An id the magic box does not know is ignored: nothing is unlocked, tracked or queued.
        if (pet != null)
        {
            pet.Unlocked = true;
            AnalyticsController.Instance.TrackChallangePetUnlocked(AnimalId);
            // Unlocked and the analytics event happen immediately, while the scene-dependent work
            // goes through AddActionOnGardenLoadOrInvoke instead of running inside this call.
            GameController.Instance.AddActionOnGardenLoadOrInvoke(() =>
            {
                ApplyReward(pet);
            });
        }
    }

    public override bool IsReceivableFromDCh()
    {
        // A pet whose character already exists is not offered again; the roulette check below
        // applies the same rule.
        return GameController.Instance.Characters.GetCharacterByName(AnimalId) == null;
    }

    public override bool IsReceivableFromRoulette()
    {
        return GameController.Instance.Characters.GetCharacterByName(AnimalId) == null;
    }

    public override string GetAnalyticsName()
    {
        return AnimalId;
    }

    public override SocialShareData GetSocialShareData()
    {
        return new SocialShareData(SocialShareType.PetUnlocked, AnimalId);
    }

    void ApplyReward(PetAnimal pet)
    {
        GameController.Instance.MyPets.UnlockPetAndCreateCharacter(pet);
        GameController.Instance.MyPets.UnlockDefaultSkin(pet);
        // The popup and its hint depend only on this flag check; the popup itself moves the step
        // to WonDc, which is one of the flags the check is given.
        if (!FueUtils.CheckFUEFlags(StorageController.Instance.DCHistory.FUEStep,
            DailyChallengeSystem.FUEsStep.None, DailyChallengeSystem.FUEsStep.WonDc))
        {
            OpenMagicBox();
        }
        // RunZeroQuestsGameEvent is queued whether or not the popup was queued, and after it in
        // queue order.
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new RunZeroQuestsGameEvent());
    }

    private void OpenMagicBox()
    {
        // Open windows hear that the magic box changed right away, before the popup is queued, not
        // when the popup appears.
        UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs{eventType = UIEventType.MagicBoxUpdated});
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIMagicBoxWindow>("MagicBox", x =>
        {
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ForceOpenMagicBox();
            var magicBoxWindow = UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox");
            if (magicBoxWindow != null)
            {
                magicBoxWindow.OpenPetsTab(true);
                DailyChallengeSystem dc = GameController.Instance.DailyChallenges;
                dc.ChangeFUEStep(DailyChallengeSystem.FUEsStep.WonDc);
                // dc is captured before the delay, so the hint shown after 1 second goes through
                // the same challenge system that had its step changed.
                InvokeHelper.Invoke(() =>
                {
                    dc.ShowFUE("dc_win", new DCFUEParams
                    {
                        PetName = AnimalId
                    });
                }, 1f);
            }
        }, GameEventsPriority.Highest, "challenhge_reward"));
    }
}
