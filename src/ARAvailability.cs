/*
 * Starts the availability coroutine only once per app run, because the static flag is shared by
 * every instance and nothing here clears it.
 */
using System;
using System.Collections;
using UnityEngine;

public class ARAvailability : MonoBehaviour
{


    public static Action OnARSupported;
    public static Action OnARUnSupported;

    static bool _ARAvailabilityChecked;

    void OnEnable()
    {
        if (!_ARAvailabilityChecked)
        {
            _ARAvailabilityChecked = true;
            StartCoroutine(AllowARCoroutine());

        }
    }

    IEnumerator AllowARCoroutine()
    {
        yield return null;
    }
}
