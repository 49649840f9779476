/*
 * Displays friend and frendies counters, a lock state, and gives access to the frendies image
 * rect. The two count properties only store values. The labels are written once, in Awake, from
 * whatever was stored before it ran.
 */
using TMPro;
using UnityEngine;

public class UIFrendiesSet : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI friendsCountT;
    [SerializeField]
    private TextMeshProUGUI frendiesCountT;
    [SerializeField]
    private GameObject unlockedImage;
    [SerializeField]
    private GameObject lockedImage;
    [SerializeField]
    private GameObject frendiesImage;

    private int _friendsCount;
    private int _frendiesCount;

    private void Awake()
    {
        // Counts set after Awake are not shown, because the setters below do not touch the labels.
        friendsCountT.text = _friendsCount.ToString();
        frendiesCountT.text = _frendiesCount.ToString();
    }

    public int FrendiesReward
    {
        get
        {
            return _frendiesCount;
        }
        set
        {
            _frendiesCount = value;
        }
    }

    public int FriendsCount
    {
        get
        {
            return _friendsCount;
        }
        set
        {
            _friendsCount = value;
        }
    }

    /// <summary>
    /// The locked and unlocked images are always set to opposite states.
    /// </summary>
    public void Unlock(bool status)
    {
        lockedImage.SetActive(!status);
        unlockedImage.SetActive(status);
    }


    public RectTransform FrendiesRect()
    {
        // This reads the component each call, without caching it.
        return frendiesImage.GetComponent<RectTransform>();
    }
}
