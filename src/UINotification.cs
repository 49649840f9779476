/*
 * Badge view for one notifier key. On enable it asks UINotificationsController to refresh it, and
 * the controller answers by calling Activate. ViewNotifier forwards a user view to the controller,
 * and both calls do nothing while GameController has no notifications controller.
 */
using TMPro;
using UnityEngine;

public class UINotification : MonoBehaviour
{
    [SerializeField]
    private string _notifierId;

    [SerializeField]
    private GameObject _notifierGameObject;

    [SerializeField]
    private TMP_Text _number;

    public string Key
    {
        get
        {
            return _notifierId;
        }
    }

    public void UpdateGameObject()
    {
        UINotificationsController uINotifications = MonoSingleton<GameController>.Instance.UINotifications;
        if (uINotifications == null)
        {
            return;
        }
        uINotifications.UpdateNotifier(this);
    }

    public void OnEnable()
    {
        UpdateGameObject();
    }

    /// <summary>
    /// The bool casts use Unity's object check, so unassigned references are skipped. The text is
    /// only written when showing the badge.
    /// </summary>
    public void Activate(bool activate, int value = 1)
    {
        if ((bool)_notifierGameObject)
        {
            _notifierGameObject.SetActive(activate);
        }
        if (activate && (bool)_number)
        {
            // Example: a value of 3 shows "3", while 0 or 1 shows "!".
            _number.text = ((value > 1) ? value.ToString() : "!");
        }
    }

    public void ViewNotifier()
    {
        UINotificationsController uINotifications = MonoSingleton<GameController>.Instance.UINotifications;
        if (uINotifications == null)
        {
            return;
        }
        uINotifications.ViewNotifier(this);
    }
}
