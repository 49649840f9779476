/*
 * Resets local player progress and turns on a server cheat flag, both intended to be wired to UI
 * actions.
 */
using Assets.Scripts.Server;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ResetProgress : MonoBehaviour {
    public Text UUID;
    public Toggle EnableLogs;
	// Use this for initialization
	void Start () {
    }

    public void ResetPr()
    {
        // When a server exists, it is told to skip saving and the Facebook session is closed
        // before the save files go.
        if (Assets.Scripts.Server.Server.HasInstance)
        {
            Assets.Scripts.Server.Server.Instance.IgnoreServerSave = true;
            SocialController.Instance.FriendsPlatform.FacebookLogout();
        }

        DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath);

        // GetFiles is not recursive, so only top-level files in the persistent data folder named
        // exactly data.json or settings.xml are deleted.
        foreach (FileInfo file in directory.GetFiles())
        {
            if ("data.json".Equals(file.Name) ||"settings.xml".Equals(file.Name))
            {
                file.Delete();
            }
        }
    }

    public void Cheat()
    {
        // With no server instance the cheat request is silently ignored.
        if (Assets.Scripts.Server.Server.HasInstance)
        {
            Assets.Scripts.Server.Server.Instance.Cheat = true;
        }
    }
}
