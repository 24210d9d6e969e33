/*
 * Serializable timeline: a title plus a list of event entries.
 */
using System.Collections.Generic;

[System.Serializable]
public struct TimelineDisplayInfo
{
    public string             timeline_title;
    public List<TimelineEventInfo> events;
}
