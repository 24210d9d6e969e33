/*
 * Two compute modes, Old and New, valued zero and one.
 */
using UnityEngine;

public enum MegaShapeBezComputeMode { Old, New }
