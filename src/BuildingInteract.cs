/*
 * Handles taps and holds on a building's scene object. A click spawns a throttled particle effect,
 * plays click animations and forwards the click to the target BuildingGameObject. It may then
 * start an environment interaction and plays a sound from an asset bundle. A hold on a
 * customizable building shows a press arrow after 0.2 and opens customization after 0.95.
 * Releasing the hold hides the arrow.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.EventSystems;


public class BuildingInteract : InteractableObject3D
{
    [SerializeField]
    private GameObject GO;
    [SerializeField]
    private Transform particlesAnchor;

    public BuildingGameObject targetBuilding;
    public BuildingAnimation[] buildingAnimations;
    public Transform arrowIconAttachPoint;

    public string audioClipToPlay;

    /// <summary>
    /// True while a new click effect may spawn; it is cleared on spawn and set again by DelayEffect
    /// after maxClickDuration.
    /// </summary>
    private bool delayCreate = true;

    
    public override void OnClick(PointerEventData eventData)
    {
        base.OnClick(eventData);
        CreateEffect();
        foreach (var buildingAnimation in buildingAnimations)
        {
            if (buildingAnimation != null)
            {
                buildingAnimation.AnimateClick();
            }
        }
        if (targetBuilding != null)
        {
            targetBuilding.OnBuildingClick(eventData);

            if (targetBuilding.isInteractable)
            {
                GameController.Instance.EnvironmentInterection.TryInteractWithObj(this);
            }

            PlaySoundInteract();
        }
    }

    /// <summary>
    /// The effect is parented to this object, and particlesAnchor's localPosition becomes its
    /// localPosition. The two coincide only when the anchor is a direct child. Without an anchor,
    /// the effect sits at the local origin and a console note is printed.
    /// </summary>
    private void CreateEffect()
    {
        if (delayCreate && GO != null)
        {
            GameObject a = Instantiate(GO);
            a.transform.parent = transform;
            if (particlesAnchor == null)
            {
                a.transform.localPosition = new Vector3(0, 0, 0);

                print("<color=green>Particles Anchor is not assigned</color>");
            }
            else
                a.transform.localPosition = new Vector3(particlesAnchor.localPosition.x, particlesAnchor.localPosition.y, particlesAnchor.localPosition.z);
            delayCreate = false;
            StartCoroutine(DelayEffect());
        }
    }

    private System.Collections.IEnumerator DelayEffect()
    {
        yield return new WaitForSeconds(maxClickDuration);
        delayCreate = true;
    }

    /// <summary>
    /// Returns early while ActionManager reports a running action, when there is no target, or
    /// while dragging. Example: a duration of 0.5 shows the arrow; a duration of 1.0 hides it and
    /// opens the customize window.
    /// </summary>
    public override void OnPress(PointerEventData eventData, float pressDuration)
    {
        base.OnPress(eventData, pressDuration);

        if (ActionManager.Instance.IsRunning) { return; }

        if (targetBuilding == null) { return; }

        if (eventData.dragging) { return; }

        if(targetBuilding.Parent!= null && targetBuilding.Parent.IsCustomizable())
        {
            if(pressDuration > 0.95f)
            {
                var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                gameWindow.iconsContainer.HidePressArrow(this);
                targetBuilding.Parent.StartBuildingCustomize();
            }
            else if(pressDuration > 0.2f)
            {
                var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                gameWindow.iconsContainer.ShowPressArrow(this);
            }
        }
    }

    /// <summary>
    /// Hides the arrow only for customizable buildings, which are the only ones for which OnPress
    /// showed it.
    /// </summary>
    public override void OnBreakPress(PointerEventData eventData)
    {
        base.OnBreakPress(eventData);

        if (targetBuilding == null) { return; }

        if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable())
        {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.iconsContainer.HidePressArrow(this);
        }
    }

    /// <summary>
    /// Looks the clip up by name in the "audioresources" bundle; when the clip is not found,
    /// nothing plays.
    /// </summary>
    private void PlaySoundInteract()
    {
        if (!string.IsNullOrEmpty(audioClipToPlay))
        {
            AudioClip a = AssetBundlesLoader.Instance.GetBundleAssetByName<AudioClip>("audioresources", audioClipToPlay);
            if (a)
            {
                AudioManager.Instance.PlayUISound(a);
            }
        }
    }


}
