/*
 * Rope kinds, rope solver choices Euler or Verlet, and shape easing.
 */
using UnityEngine;

public enum MegaRopeType { Rope, Chain, Hose, Object }
public enum MegaRopeSolverType { Euler, Verlet }
public enum MegaShapeEase { Linear, Sine }
