/*
 * Tints one location's sprites and meshes with a shadow colour until the player reaches it, and
 * restores them to white once it is reached. Init runs each time GameController raises
 * OnLocationAssetsLoad. A reached location is whitened and has its named building progressed. It
 * is also whitened when checkPlantation is set and either a plantation is active or the quest
 * named by _plantationCondition is complete. The component then registers itself with Locations.
 * The timed variants fade between white and shadowColor over timeOfChange, while groundSprites
 * fade separately toward clear.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Quests;

public class LocationShadows : MonoBehaviour 
{
	public int locationIndex;
	public string locationName;
	public bool checkPlantation = false;
	[Header("Building Settings (для плашки)")]
	public string buildingName;
	public string progressSkin;
	public Color shadowColor = new Color(0.4f, 0.4f, 0.4f, 1f);
	public float timeOfChange = 3f;
	public SpriteRenderer[] groundSprites;
	private string _plantationCondition = "L0D1Q0Gardening";
	private Color startBgColor = new Color(0, 0, 0, 0.51F);

	/// <summary>
	/// Subscribing on enable and unsubscribing on disable stops a disabled object from reacting to
	/// later loads; HasInstance avoids touching a controller that no longer exists during teardown.
	/// </summary>
	private void OnEnable()
	{
		GameController.Instance.OnLocationAssetsLoad += Init;
	}

	private void OnDisable()
	{
		if(GameController.HasInstance) GameController.Instance.OnLocationAssetsLoad -= Init;
	}

	private void Init()
	{
		int currLocationIndex = QuestSystem.Instance.GetCurrentChapter().LocationIndex;
		// A location at or before the current chapter's location is lit and any later one is
		// shadowed: with current index 2, locations 0, 1 and 2 are lit and 3 is shadowed.
		if (locationIndex <= currLocationIndex)
		{
			RestoreToWhite();
            if (!string.IsNullOrEmpty(buildingName) && !string.IsNullOrEmpty(progressSkin))
            {
                GameController.Instance.Locations.ProgressBuilding(buildingName, progressSkin);
            }
        }
		else ChangeSpritesColor();

		// This check runs after the index branch and can undo a shadow applied there; for a
		// location that is already lit it repeats the restore and the building progress.
		if (checkPlantation && (GameController.Instance.Plantation.CheckIfOnePlantationActive()
                    || QuestSystem.Instance.GetQuestByName(_plantationCondition).Status == Quest.State.Complete))
		{
            RestoreToWhite();
            if (!string.IsNullOrEmpty(buildingName) && !string.IsNullOrEmpty(progressSkin))
            {
                GameController.Instance.Locations.ProgressBuilding(buildingName, progressSkin);
            }
        }
        // Registration happens on every Init, whichever branch ran.
        GameController.Instance.Locations.AddLocationShadow(this);
	}

	[ContextMenu("ChangeSpritesColor")]
	public void ChangeSpritesColor()
	{
		// Only child sprite and mesh colours change here; groundSprites keep whatever colour they
		// had.
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
		{
			sprite.color = shadowColor;
		}

		foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>())
		{
			// Reading material in Unity gives this renderer its own material instance, so the tint
			// does not change the shared material asset.
			meshRenderer.material.color = shadowColor;
		}
	}

	[ContextMenu("RestoreToWhite")]
	public void RestoreToWhite()
	{		
		// Running fades are stopped first so none of them overwrites the white colours on its next
		// frame.
		StopAllCoroutines();
		
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
		{
			sprite.color = Color.white;
		}
		foreach (MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>())
		{
			meshRenderer.material.color = Color.white;
		}

		for (int i = 0; i < groundSprites.Length; i++)
		{
			if(groundSprites[i] != null)
            {
                // A lit location's ground sprites become fully transparent; null entries are
                // skipped, with a warning logged only in debug mode.
                groundSprites[i].color = Color.clear;
            }
            else
			{
				if(ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarning("groundSprites has null reference in " + this.name);
			}
		}
	}

	[ContextMenu("ChangeSpritesColorInTime")]
	public void ChangeSpritesColorInTime()
	{
		
		// The fade starts from white, so restoring first cancels any running fade and sets the
		// starting colours at once.
		RestoreToWhite();
		StartCoroutine(ChangeSpritesColorInTime(Color.white, shadowColor, timeOfChange));
	}

	[ContextMenu("RestoreToWhiteInTime")]
	public void RestoreToWhiteInTime()
	{
		StopAllCoroutines();
		StartCoroutine(ChangeSpritesColorInTime(shadowColor, Color.white, timeOfChange));
	}

	private IEnumerator ChangeSpritesColorInTime(Color startColor, Color endColor, float time)
	{
		// Renderers are collected once at the start, so children added during the fade are not
		// updated.
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		MeshRenderer[] meshRenderer = GetComponentsInChildren<MeshRenderer>();
		float currTime = 0;
		do
		{
			// With time 3 and currTime 1.5, t is 0.5 and the colour is halfway; Color.Lerp clamps
			// t to 1, so overshooting the duration is harmless.
			Color lerpedColor = Color.Lerp(startColor, endColor, currTime / time);
			// Ground sprites always fade from startBgColor to clear, independent of startColor and
			// endColor.
			Color lerpedColorBg = Color.Lerp(startBgColor, Color.clear, currTime / time);
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].color = lerpedColor;
			}
			for (int i = 0; i < meshRenderer.Length; i++)
			{
				meshRenderer[i].material.color = lerpedColor;
			}
			for (int i = 0; i < groundSprites.Length; i++)
			{
				if(groundSprites[i] != null)
                {
                    groundSprites[i].color = lerpedColorBg;
                }
                else
				{
					if(ResourceManager.GetGeneralSettings().DebugMode) Debug.LogWarning("groundSprites has null reference in " + this.name);
				}
			}

			currTime += Time.deltaTime;
			// The do-while draws at least one frame even when time is 0 or less, and keeps going
			// while the accumulated deltaTime stays at or below time.
			yield return new WaitForEndOfFrame();
		} while (currTime <= time);
	}
}
