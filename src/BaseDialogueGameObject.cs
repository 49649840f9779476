/*
 * Defines a portrait contract of action, image swap and playing check, and a composite that drives
 * a front and a back portrait as one. Actions go to both children in the same call, while image
 * changes go only to the child matching the sprite type. The composite counts as playing while
 * either child still animates. Show and MakeActive also raise the composite above its siblings.
 */
using UnityEngine;

///This abstract class provides some public methods for different types of dialogueGameObjects
public abstract class BaseDialogueGameObject:MonoBehaviour {
	/// <summary>
	/// Gets the DialogueObject Action (animation) and its values
	/// </summary>
	/// <param name="actionType">is the type of the Action (animation)</param>
	/// <param name="actionValue">is the value of action</param>
	public abstract void DoAction(DialogueObjectActionType actionType, string actionValue);

	/// <summary>
	///This method change the sprite of an object with another type of prefab
	/// </summary>
	/// <param name="spriteType">The Sprite type that we want to change that </param>
	/// <param name="go">is our prefab that we want to change with the older one</param>
	public abstract void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject go);

	/// <summary>
	///This method check the Action that is currently played
	/// </summary>
	/// <returns> returns true if the desired action is playing at that moment otherwise false </returns>
	public abstract bool IsActionPlaying();
}
///<summary>this Class handles all the DialogueGameObject that are move and change their image</summary>
public class MultiSpriteDialogueGameObject:BaseDialogueGameObject {
	public BaseDialogueGameObject defaultDialougeGameObject;
	public BaseDialogueGameObject backDialogueGameObject;

	public override void DoAction(DialogueObjectActionType actionType, string actionValue) {
		// Both children must be assigned; each gets the same action so the two layers move in
		// step.
		defaultDialougeGameObject.DoAction(actionType,actionValue);
		backDialogueGameObject.DoAction(actionType,actionValue);
		if (actionType==DialogueObjectActionType.MakeActive||actionType==DialogueObjectActionType.Show)	{
			// In Unity UI the last sibling renders on top, so the newly shown or speaking
			// character appears in front.
			transform.SetAsLastSibling();
		}
	}

	public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject go) {
		BaseDialogueGameObject dialogueTween = GetDialogueGameObjectByType(spriteType);
		dialogueTween.ChangeCharacterImage(spriteType,go);
	}

	public override bool IsActionPlaying() {
		return defaultDialougeGameObject.IsActionPlaying()||backDialogueGameObject.IsActionPlaying();
	}

	private BaseDialogueGameObject GetDialogueGameObjectByType(DialogueGameObjectSpriteType type) {
		// Any type other than BackSprite, DefaultSprite included, goes to the default child.
		return type==DialogueGameObjectSpriteType.BackSprite ? backDialogueGameObject : defaultDialougeGameObject;
	}
}
