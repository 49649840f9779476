/*
 * Shows one lives-inbox request row with the sender's name, a label and button caption chosen by
 * request type, and the sender's picture downloaded in a coroutine. A button click goes to the
 * callback stored on the bound request, and that callback receives this row.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIRequestItem : UIObject<RequestInfo>
{
    public Image iconImage;
    public TMP_Text OperationTextElement;
    public TMP_Text NameTextElement;
    public TMP_Text ButtonText;

    public UILivesInboxContainer InboxContainer { get; set; }

    /// <summary>
    /// Each call starts a new picture download coroutine after the texts are set.
    /// </summary>
    protected override void OnOriginSet()
    {
        NameTextElement.text = Origin.Sender.FriendName;

        // Only Gift gets the accept wording; every other request type gets the send wording.
        if (Origin.Type == RequestInfo.RequestType.Gift)
        {
            OperationTextElement.text = Language.Get("LivesInbox.ItemAcceptLabel", "Facebook");
            ButtonText.text = Language.Get("LivesInbox.Accept", "Facebook");
        }
        else
        {
            OperationTextElement.text = Language.Get("LivesInbox.ItemSendLabel", "Facebook");
            ButtonText.text = Language.Get("LivesInbox.Send", "Facebook");
        }
        
        StartCoroutine(GetUserImage());
    }

    public void OnButtonClick()
    {
        Origin.OnItemClick?.Invoke(this);
    }

    IEnumerator GetUserImage()
    {
        // The using block disposes the request when the coroutine finishes, including on the early
        // yield break.
        using (var req = UnityWebRequest.Get(Origin.Sender.FriendPictureUrl))
        {
        yield return req.SendWebRequest();
        if (req.isNetworkError)
        {
            Debug.LogFormat("Error: {0}", req.error);
        }
        else
        {
            // A 404 or 403 ends the coroutine without touching the icon; any other response that
            // is not a network error has its body loaded as an image.
            if (req.responseCode == 404 || req.responseCode == 403)
            {
                Debug.LogFormat("Error: {0}", req.responseCode);
                yield break;
            }

            // LoadImage resizes and reformats the texture to match the decoded image, so 128x128
            // and DXT1 are only starting values. The sprite rect then covers the whole loaded
            // image with a centred pivot.
            var texture = new Texture2D(128, 128, TextureFormat.DXT1, false);
            texture.LoadImage(req.downloadHandler.data);
            iconImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
        }
}
}
