/*
 * The three axes X, Y and Z, valued zero to two.
 */
using UnityEngine;

public enum MegaAxis
{
	X,
	Y,
	Z
}
