/*
 * Four mesh shape types: fill, tube, box and ribbon.
 */
using UnityEngine;

public enum MeshShapeType
{
	Fill,
	Tube,
	Box,
	Ribbon
}
