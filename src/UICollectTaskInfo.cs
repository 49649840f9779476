/*
 * Represents one task slot in the level progress panel. It shows a chip icon and a counter, either
 * plain or as count/need with a check mark once the target is met. It also supplies the world
 * point and particle effect used when collected items fly to it. RefreshData redraws a plain count
 * once the task-text overload has been used, and count/need otherwise.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICollectTaskInfo : MonoBehaviour
{
    public int Id;

    public int Need;

    public int Count;

    public Image Icon;
    public Image SecIcon;

    public RectTransform endPointForAnim;

    public TMP_Text TaskText;

    public TMP_Text SpecialText;

    public TMP_Text Counter;

    public GameObject checkMark;

    public TaskSprite[] TaskSprites;

    public GameObject partEffect;

    private Transform tr;

    private bool _onlyCount;

    [System.Serializable]
    public class TaskSprite
    {
        public int chipId;
        public Sprite sprite, secSprite;
    }


    private void Awake()
    {
        tr = transform;
    }

    public void SetData(int count)
    {
        Count = count;
        Counter.text = count.ToString();
    }

    public void SetData(int count, int need)
    {
        Count = count;
        Need = need;
        // Any mismatch, below or above the target, shows the count in one color and "/need" in
        // another; for example, 3 of 5 gives "3" and "/5". On equality, the counter is blanked and
        // the check mark is shown.
        if (Count != Need)
        {
            Counter.text = UITextMultyColor.GetStringWithColorKeys(new KeyValuePair<string, string>(count.ToString(), "#FF4E4E"), new KeyValuePair<string, string>("/" + need, "#922500"));
        }
        else
        {
            Counter.text = string.Empty;
            // The active check keeps the appear animation from replaying when the target is
            // reported again.
            if (checkMark != null && !checkMark.activeInHierarchy)
            {
                checkMark.SetActive(true);
                Animation anim = checkMark.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.Play("CheckMarkInTaskBarAppear");
                }
            }
        }
    }

    public void SetData(string task, int count)
    {
        Count = count;
        if (TaskText)
        {
            TaskText.text = task;
        }

        if (Counter)
        {
            Counter.text = count.ToString();
        }

        _onlyCount = true;
    }

    public void RefreshData()
    {
        if (_onlyCount)
        {
            SetData(Count);
        }
        else
        {
            SetData(Count, Need);
        }
    }

    /// <summary>
    /// The first entry with a matching chipId wins; with no match, the icons are left unchanged.
    /// The second icon is hidden when its sprite is absent.
    /// </summary>
    public void SetIcon(int id)
    {
        TaskSprite[] taskSprites = TaskSprites;
        foreach (TaskSprite taskSprite in taskSprites)
        {
            if (taskSprite.chipId == id)
            {
                Icon.sprite = taskSprite.sprite;
                SecIcon.sprite = taskSprite.secSprite;
                SecIcon.enabled = SecIcon.sprite != null;
                break;
            }
        }
    }

    /// <summary>
    /// World-space center of the icon rect, or of the slot's own rect when there is no icon, with z
    /// flattened to 0.
    /// </summary>
    public Vector3 GetPos()
    {
        RectTransform rt = Icon != null ? Icon.GetComponent<RectTransform>() : GetComponent<RectTransform>();
        Vector3 screenPos = rt.TransformPoint(rt.rect.center);
        screenPos.z = 0;
        return screenPos;
    }

    public void DestroyWithAnim()
    {
        // Moves the icon to world y 0.5 over 0.5 s, then destroys the whole slot.
        Tweener tw = Icon.rectTransform.DOMoveY(0.5f, 0.5f);
        tw.OnComplete(
            () => { Destroy(gameObject); }
        );
    }

    public void PlayPartEffect()
    {
        GameObject part = Instantiate(partEffect);
        part.transform.position = tr.position;
        Destroy(part, part.GetComponent<ParticleSystem>().main.duration);
    }
}
