/*
 * Extends copying of this application's entities so that a cloned Format entity is passed on to
 * its own cloning routine, while other clones are returned as AutoCAD produced them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;

namespace SPDS.NET.Entities;

internal class BaseObjectOverrule : ObjectOverrule
{
    private BaseObjectOverrule(string regAppName) => SetXDataFilter(regAppName);

    public static BaseObjectOverrule Instance = new(ConstantClass.RegAppName);

    public override DBObject? DeepClone(DBObject dbObject, DBObject ownerObject, IdMapping idMap, bool isPrimary)
    {
        // A base clone that is not an Entity yields null.
        if (base.DeepClone(dbObject, ownerObject, idMap, isPrimary) is not Entity clone) return null;
        var xDataType = (dbObject as Entity).GetXDataType();
        if (xDataType == XDataTypeEnum.Format)
            return FormatObjectOverrule.DeepClone(clone, ownerObject, idMap, isPrimary);
        return clone;
    }
}
