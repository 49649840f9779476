/*
 * Base card for lockable items. It wires its button to an overridable click handler and refreshes
 * through an overridable image hook when its origin is set. It also tracks an active state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILockedObject : UIObject<BaseLockedObject>
{
    public Image PhotoImage;
    public TMP_Text textElement;
    public TMP_Text textElementWhenLocked;
    public GameObject LockedSprite;
    public GameObject ActiveSprite;
    public Button LockedObbjectButton;


    /// <summary>
    /// This is the pooled container that owns the card, which subclasses can use.
    /// </summary>
    public UIContainerWithPool<UILockedObject, BaseLockedObject> ParentContainer;

    /// <summary>
    /// This mirrors the ActiveSprite visibility set through SetState.
    /// </summary>
    protected bool IsActive;

    public virtual void Awake()
    {
        // The listener is added in Awake, so subclasses that override Awake must call base.Awake
        // to keep clicks working.
        LockedObbjectButton.onClick.AddListener(OnIconSkinClick);
    }

    protected override void OnOriginSet()
    {
        UpdateImage();
    }

    public virtual void UpdateImage() { }

    public void SetState(bool active)
    {
        ActiveSprite.SetActive(active);
        IsActive = active;
    }

    public virtual void OnIconSkinClick() { }
}
