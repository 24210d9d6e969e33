// Stand-in for Unity's UnityEngine.Pose (math only): the members the game calls.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public override string ToString()
        {
            return "(" + position + ", " + rotation + ")";
        }
    }
}
