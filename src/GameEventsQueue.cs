/*
 * Holds game events keyed by name and runs them one at a time, taking the highest priority first
 * and, among equal priorities, the event created earliest. Enqueue ignores any event whose name
 * matches a queued or running event. Update is expected to be called every frame. It does nothing
 * until the queue is activated, and nothing while the action manager is running. Otherwise it
 * drops a completed current event and tells open windows, then dequeues and starts the next event
 * and tells them again. Entering the Match3 scene switches the queue off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using UnityEngine;

public class GameEventArgs
{
}

public class ValueChangedArgs<T> : GameEventArgs
{
    public T Old { get; set; }
    public T New { get; set; }
}

public abstract class BaseGameEvent
{
    /// <summary>
    /// Static and shared by every event subclass, so Index gives a global creation order that
    /// GetNext uses to break priority ties.
    /// </summary>
    private static int _counter;

    public BaseGameEvent(GameEventsPriority priority = GameEventsPriority.Normal)
    {
        this.Index = _counter;
        this.Priority = priority;

        _counter++;
    }

    public GameEventsPriority Priority { get; private set; }

    public long Index { get; private set; }

    public int GetPriorityValue()
    {
        return (int) Priority;
    }

    public abstract string GetName();

    public abstract void Start();

    public abstract bool IsCompleted();
}

public class GameEventsQueue : BaseGameUnit
{
    private readonly Dictionary<string, BaseGameEvent> _dict = new Dictionary<string, BaseGameEvent>();
    private readonly UIEventsArgs _geStarted = new UIEventsArgs() {eventType = UIEventType.GameEventStarted};
    private readonly UIEventsArgs _geCompleted = new UIEventsArgs() {eventType = UIEventType.GameEventCompleted};
    private BaseGameEvent _currentEvent;
    private bool _activated;

    /// <summary>
    /// Reads true only when activated and an event is running, while setting it only stores the
    /// flag.
    /// </summary>
    public bool IsActive
    {
        get { return _activated && _currentEvent != null; }
        set { _activated = value; }
    }

    /// <summary>
    /// Добавляет событие в очередь
    /// </summary>
    /// <param name="ge"></param>
    public void Enqueue(BaseGameEvent ge)
    {
        // Checks the running event as well as the queue, so an event cannot be queued again while
        // it is still running.
        if (IsExists(ge.GetName()))
        {
            return;
        }
        _dict.Add(ge.GetName(), ge);
    }

    public void Dequeue()
    {
        _currentEvent = GetNext();

        if (_currentEvent != null)
        {
            _currentEvent.Start();
            UIMainController.Instance.NotifyActiveWindows(_geStarted);
        }
    }

    public void Update()
    {
        if (!_activated)
        {
            return;
        }

        if (ActionManager.HasInstance && ActionManager.Instance.IsRunning)
        {
            return;
        }

        // A completed event is cleared before the null check below, so the next event can start in
        // the same Update.
        if (_currentEvent != null && _currentEvent.IsCompleted())
        {
            _currentEvent = null;
            UIMainController.Instance.NotifyActiveWindows(_geCompleted);
        }

        if (_currentEvent == null)
        {
            Dequeue();
        }
    }

    public override void OnLevelChanged(string levelName)
    {
        if ("Match3Scene".Equals(levelName))
        {
            _activated = false;
        }
    }

    public override void OnGameReset()
    {
    }

    #region InternalMethods

    /// <summary>
    /// Возвращает первое событие с максимальным приоритетом
    /// </summary>
    /// <returns></returns>
    private BaseGameEvent GetNext()
    {
        if (_dict.Count == 0)
        {
            return null;
        }

        // Example: with priority values 1, 3, 3 and indexes 5, 8, 6, the maximum priority is 3 and
        // the smallest index among those is 6, so the event with index 6 is picked.
        var maxPriority = _dict.Values.Max(x => x.GetPriorityValue());
        var minIndex = _dict.Values.Where(x => x.GetPriorityValue() == maxPriority).Min(x => x.Index);

        var next = _dict.Values.First(x => x.Index == minIndex);
        // Keys are event names, so removing by name takes out exactly the chosen event.
        _dict.Remove(next.GetName());
        return next;
    }

    private bool IsExists(string name)
    {
        return
            (_currentEvent != null && name.Equals(_currentEvent.GetName())) ||
            _dict.ContainsKey(name);
    }

    #endregion
}
