/*
 * Three path enums: planar mode, repeat mode and handle type.
 */
using UnityEngine;

public enum MegaPlanarMode { Normal, Local, World }
public enum MegaRepeatMode	{ Loop, Clamp, PingPong, None }
public enum MegaHandleType	{ Position, Free }
