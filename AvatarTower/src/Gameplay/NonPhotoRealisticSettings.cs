namespace AvatarTower.Gameplay
{
    /// <summary>
    /// Settings of the post process that gives the scene its drawn look: dark edges where the
    /// normals or the depth change, and optionally pencil sketch hatching.
    /// </summary>
    class NonPhotoRealisticSettings
    {
        #region Fields

        public readonly bool EnableEdgeDetect;
        /// <summary>
        /// Distance in pixels between the samples compared for an edge.
        /// </summary>
        public readonly float EdgeWidth;
        /// <summary>
        /// How dark the edges get.
        /// </summary>
        public readonly float EdgeIntensity;
        public readonly bool EnableSketch;
        public readonly bool SketchInColor;

        #endregion

        /// <summary>
        /// Preset 0 is the game's look: cartoon shading with dark edges.
        /// </summary>
        public static readonly NonPhotoRealisticSettings[] PresetSettings =
        {
            new NonPhotoRealisticSettings(true, 1, 1, false, false),
        };

        public NonPhotoRealisticSettings(bool enableEdgeDetect, float edgeWidth, float edgeIntensity,
                                         bool enableSketch, bool sketchInColor)
        {
            EnableEdgeDetect = enableEdgeDetect;
            EdgeWidth = edgeWidth;
            EdgeIntensity = edgeIntensity;
            EnableSketch = enableSketch;
            SketchInColor = sketchInColor;
        }
    }
}
