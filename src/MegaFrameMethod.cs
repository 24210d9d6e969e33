/*
 * Two frame methods, Old and New, valued zero and one.
 */
using UnityEngine;

public enum MegaFrameMethod { Old, New }
