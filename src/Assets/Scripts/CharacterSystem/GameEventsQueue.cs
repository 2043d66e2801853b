/*
 * GameEvent subclasses implement Execute. GameEventsQueue keeps them in a list ordered by priority
 * and, in Update, takes the head off before running it.
 */
using System.Collections.Generic;
using UnityEngine;

public enum GameEventsPriority
{
    Normal
}

public abstract class GameEvent
{
    public GameEventsPriority Priority { get; private set; }
    public string Id { get; private set; }

    protected GameEvent(GameEventsPriority priority, string id)
    {
        Priority = priority;
        Id = id;
    }

    public abstract void Execute();
}

// Runs one queued event a frame, higher priority first; an event whose id is already queued is dropped.
public class GameEventsQueue : MonoBehaviour
{
    private readonly List<GameEvent> _events = new List<GameEvent>();

    public void Enqueue(GameEvent gameEvent)
    {
        if (!string.IsNullOrEmpty(gameEvent.Id) && _events.Exists(e => e.Id == gameEvent.Id))
        {
            return;
        }
        // Inserting before the first lower priority event keeps equal priorities in arrival order;
        // with none lower, FindIndex gives -1 and the event is appended.
        var index = _events.FindIndex(e => e.Priority < gameEvent.Priority);
        _events.Insert(index < 0 ? _events.Count : index, gameEvent);
    }

    private void Update()
    {
        if (_events.Count == 0)
        {
            return;
        }
        var next = _events[0];
        // The event is removed before Execute so that Execute may enqueue another event with the
        // same id.
        _events.RemoveAt(0);
        next.Execute();
    }
}
