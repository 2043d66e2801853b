/*
 * Presents one dialogue speaker through two child dialogue objects, a default one and a
 * back-sprite one. Every action is sent to both so they animate together, but a new character
 * image goes only to the child chosen by the sprite type. The pair counts as busy while either
 * child is still playing an action.
 */
using UnityEngine;

public class MultiSpriteDialogueGameObject : BaseDialogueGameObject
{
    public BaseDialogueGameObject defaultDialougeGameObject;
    public BaseDialogueGameObject backDialogueGameObject;
    
    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        defaultDialougeGameObject.DoAction(actionType, actionValue);
        backDialogueGameObject.DoAction(actionType, actionValue);  
    }

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject go, bool isShowExplPoint)
    {
        var baseGoDialougeGameObject = GetDialogueGameObjectByType(spriteType);
        baseGoDialougeGameObject.ChangeCharacterImage(spriteType, go, isShowExplPoint);
    }

    public override bool IsActionPlaying()
    {
       return defaultDialougeGameObject.IsActionPlaying() || backDialogueGameObject.IsActionPlaying();
    }

    /// <summary>
    /// Any sprite type other than BackSprite falls back to the default child.
    /// </summary>
    BaseDialogueGameObject GetDialogueGameObjectByType(DialogueGameObjectSpriteType type)
    {
        switch (type)
        {
            case DialogueGameObjectSpriteType.BackSprite:
                return backDialogueGameObject;
            case DialogueGameObjectSpriteType.Default:
                return defaultDialougeGameObject;
        }
        return defaultDialougeGameObject;
    }
}
