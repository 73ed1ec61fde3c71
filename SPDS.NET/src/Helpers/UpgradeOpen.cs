using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Helpers
{
    /// <summary>
    /// Opens an object for write for the span of a using block: an object that was open for read
    /// is upgraded and downgraded again on Dispose; one already open for write is left as it is.
    /// </summary>
    public sealed class UpgradeOpen : IDisposable
    {
        private readonly DBObject _obj;
        private readonly bool _upgraded;

        public UpgradeOpen(DBObject obj)
        {
            _obj = obj;
            if (obj != null && !obj.IsWriteEnabled)
            {
                obj.UpgradeOpen();
                _upgraded = true;
            }
        }

        public void Dispose()
        {
            if (_upgraded && _obj.IsWriteEnabled) _obj.DowngradeOpen();
        }
    }
}
