/*
 * A component type that adds nothing to its base class.
 */
using UnityEngine;
using Framework.Utils;

public class EnergyParticles : OptimizedGameObject 
{
}
