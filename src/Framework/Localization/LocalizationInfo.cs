/*
 * Serializable pair of strings, a key and a sheet, grouped under one inspector header.
 */
using UnityEngine;

namespace Framework.Localization
{
    [System.Serializable]
    public struct LocalizationInfo
    {
        [Header("Localization Info")]
        public string key;
        public string sheet;
    }
}
