/*
 * Walk and follow modes, each choosing between Alpha and Distance.
 */
using UnityEngine;

public enum MegaWalkMode { Alpha, Distance }
public enum MegaFollowMode { Alpha, Distance }
