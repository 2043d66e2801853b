/*
 * Keeps one UIQuestElement per available quest group, cloned from elementTemplate under
 * elementsRoot. Init supplies the journal each new element gets as ParentWindow. SetQuestPack must
 * come before AddAvalailableQuests, which reads QuestPack. Switching to a different pack removes
 * every element, while adding again refreshes existing elements and creates new ones only for new
 * groups.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

// The journal's list of quest groups of one pack (and of the unlocked event packs): one element per group with a quest to do.
public class UIQuestsContainer : MonoBehaviour
{
    public UIQuestElement elementTemplate;
    public Transform elementsRoot;

    protected List<QuestGroup> _availableQuests = new List<QuestGroup>();

    private readonly List<UIQuestElement> _elements = new List<UIQuestElement>();
    private UIQuestJournal _journal;

    protected BaseQuestPack QuestPack { get; private set; }

    public void Init(UIQuestJournal journal)
    {
        _journal = journal;
    }

    public void SetQuestPack(BaseQuestPack pack)
    {
        if (QuestPack != pack)
        {
            // Only a real change of pack clears the list, so setting the same pack again keeps its
            // elements.
            RemoveAllQuests();
            QuestPack = pack;
        }
    }

    public virtual void AddAvalailableQuests(bool needAnimation)
    {
        // The groups of the main pack come first, then those of each current event pack are
        // appended in order.
        _availableQuests = QuestPack.GetAvailableQuestGroups();
        foreach (var eventPack in MonoSingleton<QuestSystem>.Instance.GetCurrentEventPacks())
        {
            _availableQuests.AddRange(eventPack.GetAvailableQuestGroups());
        }
        foreach (var group in _availableQuests)
        {
            AddQuestElement(group, needAnimation);
        }
    }

    protected void AddQuestElement(QuestGroup group, bool needAnimation)
    {
        var element = _elements.Find(e => e.GetQuestGroup() == group);
        if (element != null)
        {
            // An element that already shows this group is refreshed rather than duplicated, so
            // repeated adds create one element per group.
            element.UpdateCurrentQuest();
            return;
        }
        element = Instantiate(elementTemplate, elementsRoot, false);
        element.gameObject.SetActive(true);
        element.ParentWindow = _journal;
        element.SetQuestGroup(group);
        _elements.Add(element);
        if (needAnimation)
        {
            // New elements animate only when asked, so a first fill can appear at once.
            element.PlaySpawnAnimation();
        }
    }

    public void RemoveCompletedQuests()
    {
        // FindAll returns a separate list, so removing from _elements inside the loop is allowed.
        // An element goes once its group has no available quest left.
        foreach (var element in _elements.FindAll(e => e.GetQuestGroup().GetAvalailableQuest() == null))
        {
            _elements.Remove(element);
            element.DestroyItem();
        }
    }

    public void RemoveAllQuests()
    {
        // Destroys the GameObjects directly, unlike RemoveCompletedQuests, which goes through
        // DestroyItem.
        _elements.ForEach(e => Destroy(e.gameObject));
        _elements.Clear();
        _availableQuests.Clear();
    }

    public void UpdateAllTexts()
    {
        _elements.ForEach(e => e.UpdateTexts());
    }

    public UIQuestElement GetFirstQuestElement()
    {
        // Returns null when there are no elements.
        return _elements.Count > 0 ? _elements[0] : null;
    }
}
