namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// How the <see cref="Ruler"/> places its numbers.
    /// </summary>
    public enum NumberAlignment
    {
        /// <summary>
        /// Each number stands at the near side of its mark.
        /// </summary>
        Near,

        /// <summary>
        /// Each number is centred on its mark.
        /// </summary>
        Center,

        /// <summary>
        /// Each number stands at the far side of its mark.
        /// </summary>
        Far,

        /// <summary>
        /// The ruler's length is split into NumberCount equal segments, one number each.
        /// </summary>
        StretchSegments,

        /// <summary>
        /// The numbers are spread evenly, the first and the last on the ruler's edges.
        /// </summary>
        StretchNumbers
    }
}
