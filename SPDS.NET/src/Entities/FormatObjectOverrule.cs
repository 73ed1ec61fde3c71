using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Clone handling for sheet frames, called by BaseObjectOverrule. A frame keeps the handles of
    /// its stamp blocks in its data; a copy must point at the stamps copied with it, never at the
    /// original frame's stamps, or moving the copy would drag those along.
    /// </summary>
    internal static class FormatObjectOverrule
    {
        public static DBObject DeepClone(Entity clone, DBObject ownerObject, IdMapping idMap, bool isPrimary)
        {
            if (!XDataClass.XDataRead(clone, out FormatClass format))
            {
                return clone;
            }
            format.Handle_Left = CloneHandle(format.Handle_Left, idMap);
            format.Handle_Top = CloneHandle(format.Handle_Top, idMap);
            format.Handle_Right = CloneHandle(format.Handle_Right, idMap);
            format.Handle_Bottom = CloneHandle(format.Handle_Bottom, idMap);
            XDataClass.XDataUpdate(clone, format);
            return clone;
        }

        /// <summary>
        /// The handle of the stamp's clone in this operation, or -1 (no stamp) when the stamp was
        /// not cloned with the frame.
        /// </summary>
        private static long CloneHandle(long handle, IdMapping idMap)
        {
            if (handle == -1)
            {
                return -1;
            }
            foreach (IdPair pair in idMap)
            {
                if (pair.IsCloned && pair.Key.Handle.Value == handle && !pair.Value.IsNull)
                {
                    return pair.Value.Handle.Value;
                }
            }
            return -1;
        }
    }
}
