namespace SPDS.NET.Interfaces
{
    /// <summary>
    /// Интерфейс для имени в маркерах
    /// </summary>
    public interface IMarkerName
    {
        #region [Property]

        string Prefix { get; set; }

        string Name { get; set; }

        string Suffix { get; set; }

        /// <summary>
        /// Read-only; it reports whether the name fields are empty.
        /// </summary>
        bool IsEmpty { get; }

        #endregion
    }
}
