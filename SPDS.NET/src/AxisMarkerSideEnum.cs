namespace SPDS.NET
{
    /// <summary>
    /// Сторона маркера для оси
    /// </summary>
    public enum AxisMarkerSideEnum
    {
        /// <summary>
        /// Implicit values 0 and 1; keep the order if values are persisted.
        /// </summary>
        Begin,

        End,
    }
}
