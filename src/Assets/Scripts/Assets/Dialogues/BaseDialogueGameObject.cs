using UnityEngine;

// A character shown in the dialogue window: it plays show/hide/active/passive actions and swaps its image.
public abstract class BaseDialogueGameObject : MonoBehaviour
{
    public abstract void DoAction(DialogueObjectActionType actionType, string actionValue);

    public abstract void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject go, bool isShowExplPoint);

    public abstract bool IsActionPlaying();
}
