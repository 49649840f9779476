/*
 * Fills the required TextMesh on Awake with the string Language.Get returns for keyValue.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
	public string keyValue;

	//Called when the Gameobject is created. Sets the content of the TextMesh.
	public void Awake()
	{
		LocalizeTextMesh(keyValue);
	}

	//Localizes the TextMesh.
	public void LocalizeTextMesh(string keyValue)
	{
		//Checks if a KeyValue has been set.
		if(keyValue == null)
		{
			// A null key logs this object's name and leaves the existing text unchanged.
			Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
			return;
		}


		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.text = Language.Get(keyValue);
	}
}
