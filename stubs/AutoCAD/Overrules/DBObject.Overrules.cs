// Stand-in for the overruled deep clone of Autodesk.AutoCAD.DatabaseServices.DBObject: object overrules first, then the plain clone.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class DBObject
    {
        public DBObject DeepClone(DBObject ownerObject, IdMapping idMap, bool isPrimary)
            => Overrule.Dispatch<ObjectOverrule, DBObject>(this, o => o.DeepClone(this, ownerObject, idMap, isPrimary), () => SubDeepClone(ownerObject, idMap, isPrimary));

        /// <summary>Copies the object, appends an entity copy to the owner block, and records the id pair in the map.</summary>
        protected internal virtual DBObject SubDeepClone(DBObject ownerObject, IdMapping idMap, bool isPrimary)
        {
            var clone = (DBObject)Clone();
            if (ownerObject is BlockTableRecord btr && clone is Entity e) btr.AppendEntity(e);
            idMap?.Add(ObjectId, clone.ObjectId);
            return clone;
        }
    }
}
