// Stand-in for UnityEngine.ScreenCapture (Unity engine, not served by any registry): the stand-in draws nothing, so a
// screenshot is a blank PNG of the screen's size (times superSize), written at once to the path given.
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            int scale = superSize < 1 ? 1 : superSize;
            Texture2D shot = new Texture2D(Screen.width * scale, Screen.height * scale);
            try
            {
                File.WriteAllBytes(filename, shot.EncodeToPNG());
            }
            catch (IOException e)
            {
                Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message);
            }
        }
    }
}
