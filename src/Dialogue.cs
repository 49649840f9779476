/*
 * Holds an ordered array of dialogue stages as a Unity asset.
 */
using UnityEngine;

public class Dialogue:ScriptableObject {
	public DialogueStage[] stages;
}
