/*
 * Reads and writes named field values; the setter also takes a read-only flag.
 */
namespace SPDS.NET.UI
{
    // ReSharper disable once InconsistentNaming
    internal interface IStampValue
    {
        string GetFieldValue(string name);

        void SetFieldValue(string name, string value, bool readOnly);
    }
}
