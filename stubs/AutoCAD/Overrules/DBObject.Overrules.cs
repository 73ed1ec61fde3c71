// Stand-in for the overruled deep clone of Autodesk.AutoCAD.DatabaseServices.DBObject: object overrules first, then the plain clone with copies of what it owns.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class DBObject
    {
        public DBObject DeepClone(DBObject ownerObject, IdMapping idMap, bool isPrimary)
            => Overrule.Dispatch<ObjectOverrule, DBObject>(this, o => o.DeepClone(this, ownerObject, idMap, isPrimary), () => SubDeepClone(ownerObject, idMap, isPrimary));

        /// <summary>Copies the object, appends an entity copy to the owner block, and records the id pair in the map.</summary>
        protected internal virtual DBObject SubDeepClone(DBObject ownerObject, IdMapping idMap, bool isPrimary)
            => CopyInto(c => ownerObject is BlockTableRecord btr && c is Entity e ? btr.AppendEntity(e) : ObjectId.Null, idMap);

        /// <summary>A copy added by add; a dictionary takes copies of its entries, and the owned extension dictionary is copied along.</summary>
        DBObject CopyInto(System.Func<DBObject, ObjectId> add, IdMapping idMap)
        {
            var clone = this is DBDictionary ? new DBDictionary() : (DBObject)Clone();
            add(clone);
            idMap?.Add(ObjectId, clone.ObjectId);
            if (clone is DBDictionary cd && cd._db != null) foreach (DBDictionaryEntry en in (DBDictionary)this) en.Value.Target.CopyInto(c => cd.SetAtBuild(en.Key, c), idMap);
            if (clone._db != null && _extDict.Target is DBDictionary x && !x.IsErased) clone._extDict = x.CopyInto(c => clone._db.AddObject(c, clone.ObjectId), idMap).ObjectId;
            return clone;
        }
    }
}
