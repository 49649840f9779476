/// <summary>
/// Which layer of a dialogue portrait an image change goes to: the default (front) image or the
/// back one.
/// </summary>
public enum DialogueGameObjectSpriteType
{
    DefaultSprite,
    BackSprite
}
