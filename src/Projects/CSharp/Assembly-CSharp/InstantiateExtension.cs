/*
 * Clone helpers built on Object.Instantiate that accept either a GameObject or a component.
 * Without an explicit parent, the copy goes under the original's parent. With
 * Sibling.SetAsLastSibling, the copy then moves to the end of its parent's child order.
 */
using UnityEngine;

public enum Sibling
{
    SetAsLastSibling
}

// Clones an object or component beside the original (under the same parent) unless a parent is given.
public static class InstantiateExtension
{
    public static T InstantiateClone<T>(this Object owner, T original) where T : Object
    {
        return Clone(original, TransformOf(original).parent, null);
    }

    public static T InstantiateClone<T>(this Object owner, T original, Sibling sibling) where T : Object
    {
        return Clone(original, TransformOf(original).parent, sibling);
    }

    public static T InstantiateClone<T>(this Object owner, T original, Transform parent, Sibling sibling) where T : Object
    {
        return Clone(original, parent, sibling);
    }

    /// <summary>
    /// A null sibling leaves the clone at the child position Instantiate gave it.
    /// </summary>
    private static T Clone<T>(T original, Transform parent, Sibling? sibling) where T : Object
    {
        var clone = Object.Instantiate(original, parent);
        if (sibling == Sibling.SetAsLastSibling)
        {
            TransformOf(clone).SetAsLastSibling();
        }
        return clone;
    }

    private static Transform TransformOf(Object obj)
    {
        var go = obj as GameObject;
        // Anything that is neither a GameObject nor a Component fails this cast and throws
        // InvalidCastException.
        return go != null ? go.transform : ((Component)obj).transform;
    }
}
