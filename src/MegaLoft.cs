/*
 * Five loft enums covering mode, rule kinds, loft types, easing and UV origin; the Serializable
 * attribute binds only to MegaLoftColMode, the declaration right after it.
 */
using UnityEngine;
using System;

[System.Serializable]
public enum MegaLoftColMode		{ Loft, Path }
public enum MegaLoftRuleType	{ Start, End, Filler, Regular, Placed }
public enum MegaLoftType		{ Simple, Complex, Clone, CloneRules, CloneSimple, CloneSpline, CloneSplineRules, CloneSplineSimple, Scatter, ScatterSimple, ScatterSpline, MultiMaterial, MultiMaterialComplex }
public enum MegaLoftEaseType	{ Sine, Expo, Circ, Quad, Cubic, Quart, Quint, Back, Square, Lerp }
public enum MegaLoftUVOrigin	{ SplineStart, LoftStart }
