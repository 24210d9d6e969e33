namespace Framework.Gameplay
{
    /// <summary>
    /// A position around a target: a distance, an angle in degrees about Y and a height.
    /// </summary>
    [System.Serializable]
    public struct PolarCoords
    {
        public float radius;
        public float angle;
        public float elevation;

        public PolarCoords(float radius, float angle, float elevation)
        {
            this.radius = radius;
            this.angle = angle;
            this.elevation = elevation;
        }
    }
}
