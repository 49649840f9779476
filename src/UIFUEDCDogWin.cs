/*
 * On open, reads a pet name from the window's DCFUEParams, freezes the main camera and keeps the
 * current stage's circleMask over that character each frame. If the magic box holds a matching
 * PetAnimal, the window text is filled as a format string. Closing the window unfreezes the
 * camera. The button closes the window, records FedHisDog and opens the dc_dog_feed step for Dog.
 */
using UnityEngine;
public class UIFUEDCDogWin : UIRichFUEObject
{
    public override void OnOpen(UIGameFUEWindow fueWindow)
    {
        base.OnOpen(fueWindow);

        DCFUEParams param = (_fueWindow.FUEParams as DCFUEParams);
        CharacterSystem.BaseCharacter _pet = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(param.PetName);

        if (_pet != null)
        {
            CameraController cameraController = MonoSingleton<GameController>.Instance.GetMainCamera();
            cameraController.IsFreezed = true;
            Camera uiCamera = UIMainController.Instance.GetUICamera();
            
            SetUpdateAction(() =>
            {
                // The world position is projected to screen space with the main camera.
                UnityEngine.Vector3 positionOnScreen = cameraController.MainCamera.WorldToScreenPoint(_pet.transform.position);
                // The point is then moved into UI world space with the UI camera; without one, the
                // raw screen point is used.
                GetcurrentStage().circleMask.position = (uiCamera != null) ? uiCamera.ScreenToWorldPoint(positionOnScreen) : positionOnScreen;
            }, true);

            PetAnimal pet = MonoSingleton<GameController>.Instance.MagicBox.GetPetAnimalByName(param.PetName);
            if (pet != null)
            {
                // Placeholder {0} receives the time between eating and {1} receives the eating
                // count.
                _fueWindow.textElement.text = string.Format(_fueWindow.textElement.text, MonoSingleton<GameController>.Instance.MyPets.GetTimeBetweenEating(pet), pet.EatingCount);
            }
        }
    }

    public override void OnWindowClose()
    {
        base.OnWindowClose();
        CameraController camCtrl = MonoSingleton<GameController>.Instance.GetMainCamera();
        // A null check is done here, so closing works even when no main camera is found.
        if (camCtrl != null)
        {
            camCtrl.IsFreezed = false;
        }
    }

    public void OnButtonClick()
    {
        _fueWindow.CloseWindow();
        MonoSingleton<GameController>.Instance.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.FedHisDog);
        MonoSingleton<GameController>.Instance.DailyChallenges.ShowFUE("dc_dog_feed", new DCFUEParams() { PetName = "Dog" });
    }
}
