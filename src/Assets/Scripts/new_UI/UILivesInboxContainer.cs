/*
 * Pooled list of incoming life requests. UpdateContainer empties the list, then adds each request,
 * logging an item's failure so the rest still appear. The Add override gives each item a reference
 * back to this container.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Контейнер для UIRequestItem (входящих приглашений на жизни)
/// </summary>
public class UILivesInboxContainer : UIContainerWithPool<UIRequestItem, RequestInfo>
{
    protected override string GetKey(RequestInfo origin)
    {
        // Entries are told apart only by the hash code RequestInfo returns.
        return origin.GetHashCode().ToString();
    }

    public void UpdateContainer(List<RequestInfo> list)
    {
        Clear();

        foreach (var info in list)
        {
            try
            {
                Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    public void ClearContainer()
    {
        Clear();
    }

    protected override UIRequestItem Add(RequestInfo origin)
    {
        var newRequestItem = base.Add(origin);
        newRequestItem.InboxContainer = this;

        return newRequestItem;
    }
}
