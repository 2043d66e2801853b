/*
 * Base for UI lists whose elements mirror origin objects, keyed by the string that a subclass
 * derives from each origin in GetKey. Add clones elementTemplate, activates it, parents it under
 * elementsRoot and records it under its key. Lookup, removal and clearing all go through the same
 * key, so two origins with the same key cannot both be shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Dynamic UI container for ls columns
/// </summary>
public abstract class UIContainer<T, TOrigin> : MonoBehaviour where T : UIObject<TOrigin>
{
	public T elementTemplate;
	public RectTransform elementsRoot;
    /// <summary>
    /// The map holds one element per key; Dictionary.Add throws on a duplicate, so callers check
    /// Contains before Add.
    /// </summary>
    private Dictionary<string, T> _elements = new Dictionary<string, T>();

    protected abstract string GetKey(TOrigin origin);

    public void Foreach(Action<T> action)
    {
        foreach (var el in _elements)
        {
            action.Invoke(el.Value);
        }
    }

    protected virtual void Init(IEnumerable<TOrigin> origins)
	{
        foreach (var origin in origins)
        {
			Add(origin);
        }
    }

	protected virtual bool Contains(TOrigin origin)
	{
		return _elements.ContainsKey(GetKey(origin));
	}

	protected virtual T GetByOrigin(TOrigin origin)
	{
		// This throws KeyNotFoundException when the origin has no element.
		return _elements[GetKey(origin)];
	}

    public virtual Dictionary<string, T> GetAllItems()
    {
        // This returns the live map rather than a copy, so callers see and can change the
        // container's own state.
        return _elements;
    }

	protected virtual T Add(TOrigin origin)
	{
		var columnObj = GetInstance(origin);
		columnObj.gameObject.SetActive(true);
		// Passing false for worldPositionStays keeps the template's local layout values under the
		// new parent.
		columnObj.transform.SetParent(elementsRoot, false);
		columnObj.Origin = origin;
		_elements.Add(GetKey(origin), columnObj);
		return columnObj;
	}

	protected virtual T GetInstance(TOrigin origin)
	{
		return Instantiate(elementTemplate.gameObject).GetComponent<T>();
	}

	public virtual void Remove(T uiObject)
	{
        _elements.Remove(GetKey(uiObject.Origin));
		DestroyInstance(uiObject);
	}

	protected virtual void Remove(TOrigin origin)
	{
		Remove(GetByOrigin(origin));
	}

	protected virtual void DestroyInstance(T uiObject)
	{
		Destroy(uiObject.gameObject);
	}

	protected virtual void Clear()
	{
		DestroyAllInstances();
		_elements.Clear();
	}

	protected virtual void DestroyAllInstances()
	{
		// This destroys the children of this component's own transform, and Destroy takes effect
		// at the end of the frame.
		foreach (Transform t in GetComponent<Transform>())
		{
			Destroy(t.gameObject);
		}
	}
}
