/*
 * Builds a compact leaderboard entry's icon by downloading a square Facebook profile picture with
 * WWW in a coroutine and turning it into a sprite. On a request error it falls back to a bundle
 * sprite named iconTournament plus the id's last character.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using Facebook.Unity;
using UnityEngine.UI;

public class UITournamentShortRatingElement : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI itemPosition;
    [SerializeField] public TextMeshProUGUI playerName;
    [SerializeField] public Image icon;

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
        string imageUrl = $"https://graph.facebook.com/{fbId}/picture?type=square";
        StartCoroutine(GetUserImage(imageUrl, id));
    }

    /// <summary>
    /// The request is disposed on both outcomes. An error is logged before the fallback, and on
    /// success the whole texture becomes the sprite with a bottom-left pivot.
    /// </summary>
    public System.Collections.IEnumerator GetUserImage(string url, string id)
    {
        WWW www = new WWW(url);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogFormat("Error: {0}", www.error);
            www.Dispose();
            LoadRandomImage(id);
            yield break;
        }

        Texture2D texture = www.texture;
        icon.sprite = Sprite.Create(
            texture,
            new Rect(0f, 0f, texture.width, texture.height),
            Vector2.zero);
        www.Dispose();
    }
}
