/*
 * Scene-side view of a Building. It shows the child object whose name matches the chosen skin,
 * forwards pointer presses and clicks to the Building, and can move the camera to itself. Building
 * calls UpdateSkin on every refresh. After switching skins, UpdateSkin plays transition
 * animations, updates the status icon and spawns workers, each according to Parent.CurrentState.
 * Parent must therefore be set first, as Building.SetGameObject does. Subclasses override
 * UpdateSkin but reuse AnimateBuildingTransition and UpdateIcon.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingGameObject : MonoBehaviour
{
    public string buildingName;
    public GameObject[] buildingSkins;
    public Transform iconAttachPoint;
    public GameObject[] goTransitions;
    [Tooltip("If true Alice will start some special actions for this object")]
    public bool isInteractable;
    public string[] WhoInteract;

    private Building _parent;
    /// <summary>
    /// Icons are enabled only when an iconAttachPoint exists, and this is rechecked on each
    /// assignment of Parent.
    /// </summary>
    public Building Parent { get { return _parent; }
        set
        {
            _parent = value;
            _showIcons = iconAttachPoint != null;
        }
    }
    /// <summary>
    /// Looks up the game window on every access; nothing is cached.
    /// </summary>
    public UIBuildingIconsContainer IconsContainer
    {
        get
        {
            return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").iconsContainer;
        }
    }

    protected bool _showIcons;

    /// <summary>
    /// Needs iconAttachPoint as the target; without it an error is logged and the camera does not
    /// move.
    /// </summary>
    public void AimCamera() //move camera 
    {
        var cameraController = GameController.Instance.GetMainCamera();
        if (iconAttachPoint == null)
        {
            Debug.LogErrorFormat("IconAttachPoint is null in building object: {0}", buildingName);
            return;
        }
        cameraController.MoveCameraByTargetPosition(iconAttachPoint.position, cameraController.CutsceneLerpValue);
    }

    /// <summary>
    /// Building ignores the request unless it is Customizeable.
    /// </summary>
    public void OnBuildingPress(PointerEventData e)
    {

        if (Parent != null)
        {                     
            Parent.StartBuildingCustomize();
        }
    }

    public void OnBuildingClick(PointerEventData e)
    {
        if (Parent != null)
        {
            Parent.OnBuildingClick();
        }
    }



    /// <summary>
    /// Every entry in buildingSkins whose name equals skinName is activated and all others are
    /// hidden, so a name with no match hides every skin. The comparison is case-sensitive, and a
    /// null skinName throws. An activated skin that has a BuildingSkinGameObject receives the
    /// current state.
    /// </summary>
    public virtual void UpdateSkin(string skinName, BuildingTransitionType transitionType)
    {

        foreach (GameObject skinItem in buildingSkins)
        {
            bool active = skinName.Equals(skinItem.name);
            skinItem.SetActive(active);
            if (active)
            {
                BuildingSkinGameObject buildingSkinBehaviour = skinItem.GetComponent<BuildingSkinGameObject>();
                if (buildingSkinBehaviour != null)
                {
                    buildingSkinBehaviour.UpdateByState(Parent.CurrentState);
                }
            }
        }
        if (transitionType != BuildingTransitionType.None)
        {
            AnimateBuildingTransition(transitionType, Parent.CurrentState, skinName);
        }

        if (_showIcons)
        {
            UpdateIcon();
        }

        UpdateWorkers();
    }

    /// <summary>
    /// Building shows a status icon and WaitingForButton shows a button icon. Every other state
    /// removes any icon.
    /// </summary>
    public void UpdateIcon()
    {
        switch (Parent.CurrentState)
        {
            case Building.State.Building:
                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.BuildingState);//showing status icon while building
                break;
            case Building.State.WaitingForButton:
                IconsContainer.AddBuildingIcon(Parent, BuildingIconType.WaitingForButton);//showing icon when building has been built, but job is not done yet
                break;
            default:
                IconsContainer.RemoveBuildingIcon(Parent);
                break;
        }
    }

    /// <summary>
    /// Workers spawn in Building, WaitingForButton and Built, but not in Default or Customizeable;
    /// this runs on each base UpdateSkin call.
    /// </summary>
    public void UpdateWorkers()
    {
        switch (Parent.CurrentState)
        {
            case Building.State.Building:
                InstantiateWorker();
                break;
            case Building.State.WaitingForButton:
                InstantiateWorker();
                break;
            case Building.State.Built:
                InstantiateWorker();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only LocationAssets that are active in the hierarchy spawn, so spawning follows the skin
    /// that was just activated.
    /// </summary>
    private void InstantiateWorker()
    {
        var locationAssets = GetComponentsInChildren<LocationAsset>();
        foreach (var locationAsset in locationAssets)
        {
            if (locationAsset.gameObject.activeInHierarchy)
            {
                locationAsset.InstantiateObj();
            }
        }
    }

    /// <summary>
    /// Null entries are skipped and are logged only in debug mode. Each BuildingTransitionAnimation
    /// on each entry decides through ShouldPlay, based on the transition type, new state and skin
    /// name.
    /// </summary>
    protected void AnimateBuildingTransition(BuildingTransitionType transitionType, Building.State newState, string newSkin)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(string.Format("ANIMATE BUILDING TRANSITION {0} {1} {2} {3}", buildingName, newState, newSkin, transitionType), gameObject);
        }
        for (int i = 0; i < goTransitions.Length; i++)
        {
            if (goTransitions[i] == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log(string.Format("ANIMATE BUILDING TRANSITION {0} NULL", buildingName));
                }
            }
            else
            {
                BuildingTransitionAnimation[] animations = goTransitions[i].GetComponents<BuildingTransitionAnimation>();
                foreach (BuildingTransitionAnimation a in animations)
                {
                    if (a.ShouldPlay(transitionType, newState, newSkin))
                    {
                        a.PlayAnimation();
                    }
                }
            }
        }
    }
}
