// Stand-in for the Google Analytics v4 Unity plugin (GoogleAnalyticsV4 component, EventHitBuilder),
// written from what the game's scripts call. Nothing is sent: hits are recorded and reported.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records sessions, screens and events as hits (Hits, e.g. "session start", "screen Main",
/// "event new_job/sing") and reports each to the player. DispatchHits sends the hits waiting
/// (counted in DispatchedCount).
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    // Properties, not fields, so an engine copy of the component does not share them.
    public List<string> Hits { get; private set; }
    public bool SessionActive { get; private set; }
    public int DispatchedCount { get; private set; }

    public GoogleAnalyticsV4()
    {
        Hits = new List<string>();
    }

    public void StartSession()
    {
        SessionActive = true;
        Record("session start");
    }

    public void StopSession()
    {
        SessionActive = false;
        Record("session stop");
    }

    public void LogScreen(string title)
    {
        Record("screen " + title);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        string hit = "event " + builder.GetEventCategory() + "/" + builder.GetEventAction();
        if (builder.GetEventLabel() != null) hit += "/" + builder.GetEventLabel();
        if (builder.GetEventValue() != null) hit += " = " + builder.GetEventValue().Value;
        Record(hit);
    }

    public void DispatchHits()
    {
        DispatchedCount = Hits.Count;
    }

    void Record(string hit)
    {
        Hits.Add(hit);
        Engine.Report("analytics: " + hit);
    }
}

public class EventHitBuilder
{
    string _category;
    string _action;
    string _label;
    long? _value;

    public EventHitBuilder SetEventCategory(string category)
    {
        _category = category;
        return this;
    }

    public EventHitBuilder SetEventAction(string action)
    {
        _action = action;
        return this;
    }

    public EventHitBuilder SetEventLabel(string label)
    {
        _label = label;
        return this;
    }

    public EventHitBuilder SetEventValue(long value)
    {
        _value = value;
        return this;
    }

    public string GetEventCategory() { return _category; }
    public string GetEventAction() { return _action; }
    /// <summary>Null when no label was set.</summary>
    public string GetEventLabel() { return _label; }
    /// <summary>Null when no value was set.</summary>
    public long? GetEventValue() { return _value; }
}
