/*
 * Serializable timeline event with title, date, resume and description strings.
 */
using UnityEngine;

[System.Serializable]
public struct TimelineEventInfo
{
    public string title;
    public string date;
    public string resume;
    public string description;
}
