/*
 * Serializable references to a timeline event's GameObject and its title, resume and date Text
 * components.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct TimelineEventUI
{
    [SerializeField] public GameObject gameObject;
    [SerializeField] public Text       eventTitle;
    [SerializeField] public Text       eventResume;
    [SerializeField] public Text       date;
}
