/*
 * Customization screen for a feedable character. On enable it refreshes the feed panel, the
 * feeding container and the customization containers, applies stored skins, then shows the current
 * feed as a skin. Customization events refresh containers and reapply skins for this character.
 * Feeding events refresh the panel and the feeding container and update the feed preview.
 */
using System.Linq;
using UnityEngine;

public class UIFeedableCharacterCustomizationScreen : MonoBehaviour
{
    [SerializeField]
    private UICharacterFeedPanel _feedPanel;
    [SerializeField]
    private UICharacterFeedingContainer _feedingContainer;
    [SerializeField]private UICharacterCustomizationContainer[] _containers;
    [SerializeField]
    private string _charName;
    [SerializeField]
    private UICharacterCustomizer _customizer;

    public string CharName
    {
        get { return _charName; }
        set { _charName = value; }
    }

    void OnEnable()
    {
        _feedPanel.UpdatePanel();
        _feedingContainer.UpdateContainer();

        for (int i = 0; i < _containers.Length; ++i)
        {
            _containers[i].UpdateContainer();
        }

        var stats = MonoSingleton<CharactersCustomizationController>.Instance.GetCustomizationState(_charName);

        if (stats != null)
            _customizer.ApplySkins(stats);

        // Requires a feedable entry whose PetKey equals _charName, since its type and current feed
        // are used directly.
        var feedable = MonoSingleton<FeedingController>.Instance.GetFeedableCharacters().Where(x => x.PetKey == _charName).FirstOrDefault();

        // Runs after ApplySkins so the current feed is shown on top of the stored skins.
        _customizer.ChangeSkin(feedable.type, feedable.CurrentFeed);
    }

    public void OnReceiveUIEvents(UIEventsArgs args)
    {
        switch (args.eventType)
        {
            case UIEventType.CharacterCustomizationUpdated:
                OnReceiveUIEvents(args as UICharacterCustomizationUpdatedArgs);
                break;
            case UIEventType.CharacterFeedingUpdated:
                _feedPanel.UpdatePanel();
                _feedingContainer.UpdateContainer();
                UpdateFeedPreview(args as UICharacterFeedingUpdatedArgs);
                break;
        }
    }

    private void UpdateFeedPreview(UICharacterFeedingUpdatedArgs args)
    {
        if (_charName.Equals(args.characterName))
        {
            // The previous feed is applied first and the new feed last, so the new one remains
            // shown.
            _customizer.ChangeSkin(args.type, args.prevFeed);
            _customizer.ChangeSkin(args.type, args.feedName);
        }
    }

    private void OnReceiveUIEvents(UICharacterCustomizationUpdatedArgs args)
    {
        for (int i = 0; i < _containers.Length; ++i)
        {
            var elem = _containers[i];
            elem.UpdateContainer();
        }

        if (_charName.Equals(args.characterName))
        {
            _customizer.ApplySkins(args.state);
        }
    }
}
