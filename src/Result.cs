/*
 * Serializable outcomes; NONE is zero, so an unset Result field reads as NONE.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum Result
{
    NONE,
    CORRECT,
    INCORRECT,
    SKIPPED,
}
