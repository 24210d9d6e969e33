/*
 * Serializable container for a list of lessons, each LessonNonScriptable holding a lesson's
 * descriptive fields as text plus its exercises.
 */
using Framework.Networking;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AxisLessons
{
    public List<LessonNonScriptable> lessons;

    /// <summary>
    /// Leaves lessons null; only the other constructor sets it.
    /// </summary>
    public AxisLessons()
    {
        Debug.Log("New Axis");
    }

    public AxisLessons(List<LessonNonScriptable> lessons)
    {
        this.lessons = lessons;

    }
}

public class LessonNonScriptable
{
    public string key;
    public string language;
    public string model;
    public string subject;
    public string axis;
    public string grade;
    public string lesson;
    public string order;
    public string title;
    public string objective;
    public List<Exercise> exercise;
}
