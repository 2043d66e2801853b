/*
 * Character customization screen. On enable it refreshes every container and applies the
 * character's stored skins if a state exists. A customization-updated event refreshes the
 * containers again, and reapplies skins from the event only when the event names this screen's
 * character.
 */
using UnityEngine;

public class UICharacterCustomizationScreen : MonoBehaviour
{
    [SerializeField]
    private UICharacterCustomizationContainer[] _containers;
    [SerializeField]
    private string _charName;
    [SerializeField]
    private UICharacterCustomizer _customizer;

    void OnEnable()
    {
        for(int i = 0; i < _containers.Length; ++i)
        {
            _containers[i].UpdateContainer();
        }

        var stats = MonoSingleton<CharactersCustomizationController>.Instance.GetCustomizationState(_charName);

        if(stats != null)
            _customizer.ApplySkins(stats);
    }

    public void OnReceiveUIEvents(UIEventsArgs args)
    {
        switch (args.eventType)
        {
            case UIEventType.CharacterCustomizationUpdated:
                // Forwards to the typed overload; other event types are ignored.
                OnReceiveUIEvents(args as UICharacterCustomizationUpdatedArgs);
                break;
        }
    }

    private void OnReceiveUIEvents(UICharacterCustomizationUpdatedArgs args)
    {
        for (int i = 0; i < _containers.Length; ++i)
        {
            var elem = _containers[i];
            elem.UpdateContainer();
        }

        // Events for other characters still refresh the containers but leave this preview
        // unchanged.
        if (_charName.Equals(args.characterName))
        {
            _customizer.ApplySkins(args.state);
        }
    }
}
