/*
 * Decrypts data.json from the persistent data folder with StringCipher and a fixed key, then
 * writes the plain text to out.json beside it. If data.json is missing, it does nothing.
 */
using System.IO;
using System.Text;
using EncryptStringSample;
using UnityEngine;

public class SavesDecrypter
{
    public void Decrypt()
    {
        string filePath = Application.persistentDataPath + "/data.json";
        
        if (File.Exists(filePath))
        {
            string text = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));
            string text2 = StringCipher.Decrypt(text, "SAVE_CIPHER_KEY_PLACEHOLDER");
            File.WriteAllText(Application.persistentDataPath + "/out.json", text2);
        }
    }
}
