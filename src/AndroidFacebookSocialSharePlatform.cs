/*
 * Builds Android share-sheet intents through Unity's Java bridge and starts them; in the editor it
 * skips the native part. Share resolves the text and image URL and starts the URL-picture
 * coroutine on the shared coroutine runner. Each sharing coroutine waits one frame, sets
 * _isProcessing so that a request arriving while one is pending does nothing, opens the chooser,
 * and then waits for _isFocus to become true before it clears the flag. _isFocus is written only
 * by OnApplicationFocus, which is the only link between Unity's focus callback and the coroutines.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

// Обработка событий связанных с поделиться, на андроиде через нативные возможности оси
public class AndroidFacebookSocialSharePlatform : FacebookSocialSharePlatform
{
    // локальный флаг, указывающий на выполняемое шаринг на текущий момент
    private bool _isProcessing;

    // is the app focused
    private bool _isFocus;

    /// <summary>
    /// Title, subject, body and image URL are resolved here, before the coroutine's first frame
    /// wait, so the coroutine only receives plain strings.
    /// </summary>
    protected override void Share(SocialShareParams shareParams)
    {
        InvokeHelper.InvokeCoroutine(SharingCoroutineURLPicture(shareParams.GetLocalizedTitle(), shareParams.GetLocalizedSubject(), shareParams.GetLocalizedBody(), shareParams.GetImageURL()));
    }

    /// <summary>
    /// Attaches a local file, which must exist on the device for the chooser to open. onFocusBack
    /// is still invoked at the end when the file is missing and when the call is skipped because
    /// another share is pending.
    /// </summary>
    private IEnumerator SharingCoroutine(string title, string subject, string body,string path, UnityAction onFocusBack)
    {
        // Defers the native calls until rendering for the current frame has finished.
        yield return new WaitForEndOfFrame();
        // While a share is in flight, this call does nothing except invoke the callback at the
        // end.
        if (_isProcessing == false)
        {
            _isProcessing = true;

            // The editor has no Android runtime, so only the intent code is skipped; the focus
            // wait and the flag reset still run.
            if (Application.isEditor == false)
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

                // Создаем объект интента
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");

                // Устанавливаем действие для интента
                intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

                AndroidJavaObject imageFile = new AndroidJavaObject("java.io.File", path);

                // The existence check runs on the Java side, against the path as the device file
                // system sees it.
                bool d = imageFile.Call<bool>("exists");

                Debug.Log("File exist : " + d);

                if (d)
                {
                    // Uri.fromFile turns the file into a file-scheme uri, which becomes the stream
                    // extra.
                    AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", imageFile);


                    // помещаем в него данные
                    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
                    // The store page link is appended directly to the body with no separator, so
                    // any spacing has to be at the end of body.
                    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body + "https://play.google.com/store/apps/details?id=com.example.gardenpuzzle");
                    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                    // The MIME type controls which apps the chooser offers for the image.
                    intent.Call<AndroidJavaObject>("setType", "image/png");

                    // Создаем объект для хоста
                    AndroidJavaObject jChooser = intent.CallStatic<AndroidJavaObject>("createChooser", intent, title);
                    // Запускаем хост
                    AndroidJavaClass jUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    // The Unity player's current activity is the one that starts the chooser.
                    AndroidJavaObject jActivity = jUnity.GetStatic<AndroidJavaObject>("currentActivity");
                    jActivity.Call("startActivity", jChooser);
                }
            }

            // Resumes only once _isFocus is true. Until then _isProcessing stays set and any
            // further share requests are ignored.
            yield return new WaitUntil(() => _isFocus);
            _isProcessing = false;
        }
        EventHelper.SafeCall(onFocusBack);
    }

    /// <summary>
    /// Follows the same flow as SharingCoroutine, but the stream extra is a uri parsed from a
    /// remote image URL instead of a local file, and there is no completion callback.
    /// </summary>
    private IEnumerator SharingCoroutineURLPicture(string title, string subject, string body, string imageURL)
    {
        yield return new WaitForEndOfFrame();
        if (_isProcessing == false)
        {
            _isProcessing = true;

            if (Application.isEditor == false)
            {
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

                // Создаем объект интента
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");

                // Устанавливаем действие для интента
                intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                // Intent setters return the intent itself; the returned objects are discarded
                // here.
                intent.Call<AndroidJavaObject>("setType", "image/png");
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

                // Uri.parse only parses the string and does not check that the URL is reachable.
                // The receiving app gets the URL as the stream.
                AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse",imageURL);

                // помещаем в него данные
                intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);

                // Создаем объект для хоста
                AndroidJavaObject jChooser = intent.CallStatic<AndroidJavaObject>("createChooser", intent, title);
                // Запускаем хост
                AndroidJavaClass jUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jActivity = jUnity.GetStatic<AndroidJavaObject>("currentActivity");
                jActivity.Call("startActivity", jChooser);
            }

            // Same focus wait as in the local-file variant.
            yield return new WaitUntil(() => _isFocus);
            _isProcessing = false;
        }
    }

    /// <summary>
    /// Captures the screen to path and loads the image back as a texture. An existing file at path
    /// is deleted first, so the existence wait below sees the new capture and not the old file.
    /// </summary>
    private IEnumerator GetScreenShot(string path, UnityAction<Texture2D> texture = null)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        ScreenCapture.CaptureScreenshot(path);

        // CaptureScreenshot writes the file asynchronously, so the coroutine checks every frame
        // until the file appears.
        yield return new WaitUntil(() => File.Exists(path));

        // The file is loaded through a file-scheme URL, which requires path to be absolute.
        WWW www = new WWW("file://" + path);
        yield return www;
        EventHelper.SafeCall(texture, www.texture);
    }

    /// <summary>
    /// Unity's focus callback; this is the only place _isFocus is written.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        _isFocus = focus;
    }
}
