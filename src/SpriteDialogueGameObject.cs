/*
 * Adds a colour fade to the inherited slide and scale. Show and MakeActive tint every cached child
 * Image to white, MakePassive tints them to the fade colour, and Hide leaves colours as they are.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

///<summary>This class handles all the DialogueGameObject that are in fade mode</summary>
public class SpriteDialogueGameObject:TweenDialogueGameObject {

	[SerializeField]
	private Color _fadeColor;

	[SerializeField]
	private float _duration;

	private Image[] _images;

	public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab) {
		base.ChangeCharacterImage(spriteType,prefab);
		if (spriteType==DialogueGameObjectSpriteType.DefaultSprite) {
			// The array is filled only after the default prefab is instantiated, so DoAction needs
			// this call first or the image array is null.
			_images=GetComponentsInChildren<Image>();
		}
	}

	public override void DoAction(DialogueObjectActionType actionType, string actionValue) {
		base.DoAction(actionType,actionValue);
		switch (actionType) {
			case	DialogueObjectActionType.Show:
			case	DialogueObjectActionType.MakeActive:
				for (int i=0;i<_images.Length;i++) {
					_images[i].DOColor(Color.white,_duration);
				}
				break;
			case	DialogueObjectActionType.MakePassive:
				for (int i=0;i<_images.Length;i++) {
					_images[i].DOColor(_fadeColor,_duration);
				}
				break;
		}
	}
}
