/*
 * Holds a photo id and its fragment list; its queries report which fragments are unlocked.
 */
using System.Collections.Generic;

// A historical photo of the journal, pieced together from fragments found in match-3 levels.
public class HistoricalPhoto
{
    private readonly List<PhotoFragment> _fragments = new List<PhotoFragment>();

    public string Id { get; private set; }

    public HistoricalPhoto(string id)
    {
        Id = id;
    }

    /// <summary>
    /// Returns the internal list itself, so fragments are added through it.
    /// </summary>
    public List<PhotoFragment> Fragments
    {
        get { return _fragments; }
    }

    public IEnumerable<PhotoFragment> GetUnlockedFragments()
    {
        return _fragments.FindAll(x => x.Unlocked);
    }

    public bool IsAllFragmentsLocked()
    {
        return !_fragments.Exists(x => x.Unlocked);
    }

    /// <summary>
    /// With no fragments, both this and IsAllFragmentsLocked return true.
    /// </summary>
    public bool IsAllFragmentsUnlocked()
    {
        return _fragments.TrueForAll(x => x.Unlocked);
    }
}
