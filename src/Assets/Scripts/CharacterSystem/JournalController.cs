/*
 * Journal content is held in four lists that ReadXml fills from one XML settings asset. The
 * getters expose those lists, and the Unlock methods set flags on their entries by id. ReadXml
 * must run before anything else, and a second call discards the entries, with their unlocked
 * flags, and rebuilds them. Historical photos are unlocked fragment by fragment, and
 * GetRandomPhotoFragment picks which fragment comes next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using UnityEngine;

// The journal's pages (animal areas, friends, story photos, historical photos) read from the "settings" bundle
// (Assets/SettingsBundles/journal.xml); quests and match-3 levels unlock them.
public class JournalController
{
    public const string SETTINGS_NAME = "journal";

    private readonly List<JournalAnimalArea> _animalAreas = new List<JournalAnimalArea>();
    private readonly List<JournalFriend> _friends = new List<JournalFriend>();
    private readonly List<StoryPhoto> _storyPhotos = new List<StoryPhoto>();
    private readonly List<HistoricalPhoto> _historicalPhotos = new List<HistoricalPhoto>();

    public void ReadXml()
    {
        // Clearing first means a missing asset leaves the journal empty rather than stale.
        _animalAreas.Clear();
        _friends.Clear();
        _storyPhotos.Clear();
        _historicalPhotos.Clear();

        var asset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, SETTINGS_NAME);
        if (asset == null)
        {
            return;
        }
        var document = new XmlDocument();
        document.LoadXml(asset.text);
        // Only element children of the root are read, dispatched by tag name; unknown tags are
        // skipped without error.
        foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
        {
            var id = element.GetAttribute("id");
            switch (element.Name)
            {
                case "animalarea":
                    _animalAreas.Add(new JournalAnimalArea(id, Convert.ToInt32(element.GetAttribute("levels"))));
                    break;
                case "friend":
                    _friends.Add(new JournalFriend(id, element.GetAttribute("sprite"), element.GetAttribute("lockedsprite")));
                    break;
                case "story":
                    _storyPhotos.Add(new StoryPhoto(id, element.GetAttribute("sprite"), element.GetAttribute("text")));
                    break;
                case "photo":
                    var photo = new HistoricalPhoto(id);
                    // Each child element of a photo is one fragment, tagged with the photo's id
                    // and its own id and position. The position is parsed with the invariant
                    // culture so a decimal point works under any device locale.
                    foreach (XmlElement fragment in element.ChildNodes.OfType<XmlElement>())
                    {
                        photo.Fragments.Add(new PhotoFragment(id, fragment.GetAttribute("id"),
                            float.Parse(fragment.GetAttribute("x"), CultureInfo.InvariantCulture),
                            float.Parse(fragment.GetAttribute("y"), CultureInfo.InvariantCulture)));
                    }
                    _historicalPhotos.Add(photo);
                    break;
            }
        }
    }

    /// <summary>
    /// The getters return the lists themselves, so callers see later unlocks and reloads.
    /// </summary>
    public IEnumerable<JournalAnimalArea> GetAllJournalAnimalAreas()
    {
        return _animalAreas;
    }

    public IEnumerable<JournalFriend> GetAllJournalFriends()
    {
        return _friends;
    }

    public IEnumerable<StoryPhoto> GetAllStoryPhotos()
    {
        return _storyPhotos;
    }

    public IEnumerable<HistoricalPhoto> GetAllHistoricalPhotos()
    {
        return _historicalPhotos;
    }

    public void UnlockAnimalArea(string id)
    {
        // Unknown ids are ignored; with duplicate ids only the first entry is unlocked.
        var area = _animalAreas.Find(x => x.Id == id);
        if (area != null)
        {
            area.Unlocked = true;
        }
    }

    public void UnlockJournalFriend(string id)
    {
        var friend = _friends.Find(x => x.Id == id);
        if (friend != null)
        {
            friend.Unlocked = true;
        }
    }

    public void UnlockStoryPhoto(string id)
    {
        var photo = _storyPhotos.Find(x => x.Id == id);
        if (photo != null)
        {
            photo.Unlocked = true;
        }
    }

    // A locked fragment of the first photo not yet complete (photos are pieced together in order).
    public PhotoFragment GetRandomPhotoFragment()
    {
        // The first photo in file order that still has locked fragments is chosen; the result is
        // null once every photo is complete.
        var photo = _historicalPhotos.Find(x => !x.IsAllFragmentsUnlocked());
        if (photo == null)
        {
            return null;
        }
        var locked = photo.Fragments.FindAll(x => !x.Unlocked);
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
        // 1.
        return locked[UnityEngine.Random.Range(0, locked.Count)];
    }

    public void UnlockPhotoFragment(PhotoFragment fragment)
    {
        fragment.Unlocked = true;
    }
}
