/*
 * Refreshes every assigned container whenever the screen is enabled. On a character customization
 * event it refreshes only the containers whose item type matches the event's type. The public
 * handler casts the args, so such events must carry UIDecorShopUpdatedArgs, or reading the item
 * type throws.
 */
using UnityEngine;

public class UIDecorShopItemScreen : MonoBehaviour
{
    [SerializeField] private UIDecorShopContainer[] _containers;

    private void OnEnable()
    {
        for (int i = 0; i < _containers.Length; i++)
        {
            _containers[i].UpdateContainer();
        }
    }

    public void OnReceiveUIEvents(UIEventsArgs args)
    {
        switch (args.eventType)
        {
            case UIEventType.CharacterCustomizationUpdated:
                OnReceiveUIEvents(args as UIDecorShopUpdatedArgs); 
                break;
        }
    }
    
    private void OnReceiveUIEvents(UIDecorShopUpdatedArgs args)
    {
        for (int i = 0; i < _containers.Length; i++)
        {
            UIDecorShopContainer container = _containers[i];

            if (container.ItemType == args.itemType)
            {
                container.UpdateContainer();
            }
        }
    }
}
