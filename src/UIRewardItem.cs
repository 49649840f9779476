/*
 * Displays one reward icon with an optional amount label, filled from one of three reward
 * representations. The label is hidden whenever its text comes out empty, so single items show
 * only the icon. The RewardData and BaseReward overloads also store a BaseReward in
 * rewardReference; the mail overload leaves that field unchanged. Other helpers place the label on
 * a chosen side of the icon and resize the icon.
 */
using TMPro;
using UnityEngine;

public class UIRewardItem : MonoBehaviour
{
    public TMP_Text textElement;
    public RectTransform iconRect;
    public RectTransform startPointOfCoinAnim;
    public ParticleSystem particles;
    [HideInInspector]
    public BaseReward rewardReference;

    public void SetReward(MailRewardBase reward)
    {
        SetText(reward.GetUIText());
    }

    public void SetReward(RewardData reward)
    {
        // The label comes from the local type and amount rule, not from the reward object.
        SetText(this.GetUIText(reward.type, reward.amount));
        rewardReference = BaseReward.CreateRewardByRewardData(reward);
        switch (reward.type)
        {
            // For roulette spins every direct child is deactivated, and then only the child found
            // by reward.itemId is switched back on; if none is found, all children stay off.
            case RewardType.RouletteSpin:
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
                var child = transform.Find(reward.itemId);
                if (child != null)
                {
                    child.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// With checkTextForX the label uses the local type and amount rule instead of the reward's own
    /// UI text.
    /// </summary>
    public void SetReward(BaseReward reward, bool checkTextForX = false)
    {
        SetText(checkTextForX ? GetUIText(reward.GetRewardType(), reward.GetAmount()) : reward.GetUIText());
        rewardReference = reward;
    }

    /// <summary>
    /// Amounts of 0 or 1 give an empty label. Otherwise, types whose enum name contains "Booster"
    /// get an X suffix: 3 gives "3X", while a non-booster 5 gives "5".
    /// </summary>
    private string GetUIText(RewardType rewardType, int amount)
    {
        return rewardType.ToString().Contains("Booster") ? amount <= 1 ? string.Empty : amount + "X" : amount <= 1 ? string.Empty : amount.ToString();
    }

    private void SetText(string rewardText)
    {
        // Empty or null text hides the label object instead of showing an empty string.
        if (!string.IsNullOrEmpty(rewardText))
        {
            textElement.text = rewardText;
            textElement.gameObject.SetActive(true);
        }
        else
        {
            textElement.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Anchors the label to the middle of the chosen icon edge and puts its pivot on the opposite
    /// side, so the text extends away from the icon. Left and right add a 20-unit gap and align the
    /// text toward the icon. Top and bottom sit flush and centred. Any other value changes nothing.
    /// </summary>
    public void SetTextSide(TextSide textSide)
    {
        RectTransform textRect = textElement.rectTransform;
        switch (textSide)
        {
            case TextSide.Left:
                textRect.anchorMin = new Vector2(0, 0.5f);
                textRect.anchorMax = new Vector2(0, 0.5f);
                textRect.pivot = new Vector2(1, 0.5f);
                textRect.anchoredPosition = new Vector3(-20, 0);
                textElement.alignment = TextAlignmentOptions.Right;
                break;
            case TextSide.Right:
                textRect.anchorMin = new Vector2(1, 0.5f);
                textRect.anchorMax = new Vector2(1, 0.5f);
                textRect.pivot = new Vector2(0, 0.5f);
                textRect.anchoredPosition = new Vector3(20, 0);
                textElement.alignment = TextAlignmentOptions.Left;
                break;
            case TextSide.Top:
                textRect.anchorMin = new Vector2(0.5f, 1);
                textRect.anchorMax = new Vector2(0.5f, 1);
                textRect.pivot = new Vector2(0.5f, 0);
                textRect.anchoredPosition = Vector3.zero;
                textElement.alignment = TextAlignmentOptions.Center;
                break;
            case TextSide.Bottom:
                textRect.anchorMin = new Vector2(0.5f, 0);
                textRect.anchorMax = new Vector2(0.5f, 0);
                textRect.pivot = new Vector2(0.5f, 1);
                textRect.anchoredPosition = Vector3.zero;
                textElement.alignment = TextAlignmentOptions.Center;
                break;
            default:
                break;
        }
    }

    public void SetImageSize(Vector2 size)
    {
        iconRect.sizeDelta = size;
    }

    /// <summary>
    /// Empty body; calling it has no effect.
    /// </summary>
    public void PlayParticleEffect()
    {
    }
}
