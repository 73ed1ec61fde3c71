namespace SPDS.NET.Helpers
{
    /// <summary>
    /// Интерфейс для автоинкремента
    /// </summary>
    public interface IAutoNumerator
    {
        /// <summary>
        /// Each read returns a number, so reads are not idempotent.
        /// </summary>
        string NextNumber { get; }
    }
}
