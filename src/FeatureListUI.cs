/*
 * Serializable data for a titled feature list; each feature holds title, description and icon
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct FeatureElementStructure
{
    public string title;
    public string description;
    public string icon;
}

[System.Serializable]
public struct FeatureListStructure
{
    public string title;
    public List<FeatureElementStructure> features;
}
