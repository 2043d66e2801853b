/// <summary>
/// Which image a dialogue character shows: the default or the back sprite.
/// </summary>
public enum DialogueGameObjectSpriteType
{
    Default,
    BackSprite
}
