using UnityEngine;

// The quest element's form of InstantiateClone: the receiver is the original, cloned beside it.
public static class UIQuestElementCloneExtension
{
    public static T InstantiateClone<T>(this T original, UIQuestElement owner) where T : Component
    {
        return owner.InstantiateClone(original);
    }
}
