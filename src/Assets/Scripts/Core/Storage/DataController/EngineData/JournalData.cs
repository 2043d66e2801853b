/*
 * Records which journal entries are unlocked and unlocks them again on load. Update rebuilds each
 * id list from the journal's unlocked entries; Apply only unlocks, so nothing unlocked before
 * Apply runs gets locked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class JournalData : BaseData
{
    // What quests and match-3 levels have unlocked in the journal, by id (a photo fragment as "photo/fragment").
    public List<string> animalAreas = new List<string>();
    public List<string> friends = new List<string>();
    public List<string> storyPhotos = new List<string>();
    public List<string> photoFragments = new List<string>();

    public override void Update()
    {
        var journal = GameController.Instance.Journal;
        animalAreas = journal.GetAllJournalAnimalAreas().Where(x => x.Unlocked).Select(x => x.Id).ToList();
        friends = journal.GetAllJournalFriends().Where(x => x.Unlocked).Select(x => x.Id).ToList();
        storyPhotos = journal.GetAllStoryPhotos().Where(x => x.Unlocked).Select(x => x.Id).ToList();
        // Fragments are flattened across all historical photos; a photo "p1" with fragments "a"
        // and "b" unlocked gives "p1/a" and "p1/b".
        photoFragments = journal.GetAllHistoricalPhotos()
            .SelectMany(photo => photo.Fragments.Where(x => x.Unlocked).Select(x => photo.Id + "/" + x.Id)).ToList();
    }

    public override void Apply()
    {
        var journal = GameController.Instance.Journal;
        animalAreas.ForEach(journal.UnlockAnimalArea);
        friends.ForEach(journal.UnlockJournalFriend);
        storyPhotos.ForEach(journal.UnlockStoryPhoto);
        // Fragments are matched by rebuilding the same composite key, so saved keys whose photo or
        // fragment no longer exists are ignored.
        foreach (var photo in journal.GetAllHistoricalPhotos())
        {
            foreach (var fragment in photo.Fragments.Where(x => photoFragments.Contains(photo.Id + "/" + x.Id)))
            {
                journal.UnlockPhotoFragment(fragment);
            }
        }
    }
}
