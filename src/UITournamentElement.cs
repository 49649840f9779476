/*
 * Fills one leaderboard row for a tournament with the score, name, background variant, player icon
 * and reward sprite. When the entry is marked mine, the row shows the local player's live score
 * with the highlighted name and background. Other entries get their own score and plain styling.
 * The icon comes from the social platform when the entry has a Facebook id, falling back to a
 * bundle sprite chosen by the id's last character if no image arrives. The reward found for the
 * entry's rank is kept so the reward button can open a detail popup for it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using Facebook.Unity;
using UnityEngine.UI;

public class UITournamentElement : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI scoreText;
    [SerializeField] public TextMeshProUGUI itemPosition;
    [SerializeField] public TextMeshProUGUI playerName;
    [SerializeField] public TextMeshProUGUI playerNameMine;
    [SerializeField] public RectTransform rootForTournamentGoalImg;
    [SerializeField] public Image icon;
    [SerializeField] public GameObject defBg;
    [SerializeField] public GameObject mineBg;
    [SerializeField] private Image _rewardImage;
    /// <summary>
    /// Reward for the row's rank, set in UpdateRewardSprite and handed to the detail popup. It is
    /// null before any fill and keeps its old value when the tournament lookup returns null.
    /// </summary>
    private M3TournamentReward _m3r;

    public void SetUIItemData(M3Tournaments.M3TournamentLeaderboardDTO itemDTO,
        M3Tournaments.M3TournamentType type)
    {
        // The own row reads the current score from the tournament controller rather than the
        // leaderboard snapshot.
        scoreText.text = itemDTO.mine
            ? MonoSingleton<GameController>.Instance.M3Tournaments
                .GetActualScoreByType(type)
                .ToString()
            : itemDTO.score.ToString();

        playerNameMine.gameObject.SetActive(itemDTO.mine);
        playerNameMine.text = $"{itemDTO.name}";

        playerName.gameObject.SetActive(!itemDTO.mine);
        playerName.text = $"{itemDTO.name}";

        defBg.SetActive(!itemDTO.mine);
        mineBg.SetActive(itemDTO.mine);
        LoadPlayerIcon(itemDTO);
        UpdateRewardSprite(itemDTO, MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType(type));
    }

    /// <summary>
    /// Resets the row to an empty placeholder for the local player with the current score, a blank
    /// highlighted name and no icon. The reward image and _m3r are left as they were.
    /// </summary>
    public void ClearUIItemData(
        M3Tournaments.M3TournamentType type)
    {
        scoreText.text = MonoSingleton<GameController>.Instance.M3Tournaments
            .GetActualScoreByType(type)
            .ToString();

        playerNameMine.gameObject.SetActive(true);
        playerNameMine.text = string.Empty;

        playerName.gameObject.SetActive(false);
        playerName.text = string.Empty;

        defBg.SetActive(false);
        mineBg.SetActive(true);
        icon.enabled = false;
    }

    public void OnRewardButtonClick(RectTransform butRect)
    {
        DetailRewardPopUp popup = UIMainController.Instance.GetWindow<DetailRewardPopUp>("DetailRewardPopUp");
        popup.SetData(_m3r, butRect);
        popup.OpenWindow();
    }

    private void UpdateRewardSprite(M3Tournaments.M3TournamentLeaderboardDTO itemDTO, M3Tournament m3t)
    {
        if (_rewardImage == null)
        {
            return;
        }

        if (m3t == null)
        {
            _rewardImage.enabled = false;
            return;
        }

        _m3r = m3t.GetM3Reward(itemDTO.rank);
        
        // A consolation award stays stored in _m3r even though its image is hidden.
        if (_m3r == null || _m3r.consolationAward)
        {
            _rewardImage.enabled = false;
            return;
        }

        _rewardImage.enabled = true;
        _rewardImage.sprite = _m3r.GetIcon();
    }

    private void LoadPlayerIcon(M3Tournaments.M3TournamentLeaderboardDTO itemDTO)
    {
        // Without a Facebook id the icon is simply hidden; no fallback sprite is loaded.
        if (!string.IsNullOrEmpty(itemDTO.fb))
        {
            icon.enabled = true;
            LoadImageFromFBAccount(itemDTO.fb, itemDTO.id.ToString());
        }
        else
        {
            icon.enabled = false;
        }
    }

    /// <summary>
    /// Builds the asset name from the id's last character, so id 1234 maps to iconTournament4. The
    /// id must be non-empty. If the bundle has no such sprite, the current sprite is kept.
    /// </summary>
    private void LoadRandomImage(string itemDTOId)
    {
        var icon = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>(
            "commonresources", "iconTournament" + itemDTOId[itemDTOId.Length - 1], true);
        if (icon != null)
        {
            this.icon.sprite = icon;
        }
    }

    private void LoadImageFromFBAccount(string fbId, string id)
    {
        MonoSingleton<SocialController>.Instance.FriendsPlatform
            .GetUserImage(fbId, id, OnFBImageLoaded);
    }

    private void OnFBImageLoaded(string id, Texture2D tex2D)
    {
        if (tex2D != null)
        {
            // Uses the whole texture, with the pivot at the bottom-left corner because of
            // Vector2.zero.
            icon.sprite = Sprite.Create(
                tex2D,
                new Rect(0f, 0f, tex2D.width, tex2D.height),
                Vector2.zero);
        }
        else
        {
            LoadRandomImage(id);
        }
    }

    float CalculateScaleCoef(RectTransform tex, int maxHeigh)
    {
        float delts = tex.sizeDelta.x / maxHeigh;
        float deltb = tex.sizeDelta.y / maxHeigh;
        float result = delts < deltb ? deltb : delts;
        return result;
    }
}
