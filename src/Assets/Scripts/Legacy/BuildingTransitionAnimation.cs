/*
 * Base for transition effects that play when a building changes. ShouldPlay decides from the
 * transition type, the new state and the skin name.
 */
using UnityEngine;

public abstract class BuildingTransitionAnimation : MonoBehaviour
{
    public BuildingTransitionType targetType;
    public Building.State targetState;
    public string targetSkinName;

    public abstract void PlayAnimation();

    /// <summary>
    /// Type and state must both match; an empty targetSkinName accepts any skin, otherwise the skin
    /// name must match exactly, case-sensitive.
    /// </summary>
    public virtual bool ShouldPlay(BuildingTransitionType type, Building.State newState, string newSkinName)
    {
        if (this.targetType != type)
            return false;

        if (this.targetState != newState)
            return false;

        if (!string.IsNullOrEmpty(targetSkinName))
        {
            if (!targetSkinName.Equals(newSkinName))
                return false;
        }

        return true;
    }
}
