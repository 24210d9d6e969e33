/*
 * Serializable record of a lesson's key, name, highest score and date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LessonScore {
    public string lesson_key;
    public string lesson_name;
    public string date_highest_score;
    public int highest_score;
}
