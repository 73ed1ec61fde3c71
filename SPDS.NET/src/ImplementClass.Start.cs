using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET;

public partial class ImplementClass
{
    /// <summary>
    /// Every SPDS object is a polyline or a circle. Both carry the overrules and the palette
    /// properties.
    /// </summary>
    private static readonly Type[] entityTypes = { typeof(Polyline), typeof(Circle) };

    /// <summary>
    /// The palette properties registered in Initialize, with the manager of their class, so
    /// Terminate removes the same objects.
    /// </summary>
    private (PropertyManager manager, object property)[] properties;

    /// <summary>
    /// The live overrules with the classes they apply to. Stamps are block references and only
    /// need grips.
    /// </summary>
    private static IEnumerable<(RXClass rxClass, Overrule overrule)> Overrules() =>
        entityTypes.SelectMany(t => new Overrule[] { BaseDrawOverrule.Instance, BaseGripOverrule.Instance, BaseTransformOverrule.Instance, BaseOsnapOverruleClass.Instance, BaseObjectOverrule.Instance }
            .Select(o => (RXClass.GetClass(t), o)))
        .Append((RXClass.GetClass(typeof(BlockReference)), BaseGripOverrule.Instance));

    /// <summary>
    /// Copies the user files, registers the overrules before any drawing is prepared (preparation
    /// ends with a regen), then the palette properties, one class per GUID. Drawings opened later
    /// are prepared by doc_DocumentCreated, those already open are prepared here the same way.
    /// </summary>
    public void Initialize()
    {
        init = true;
        initfiles();
        foreach (var (rxClass, overrule) in Overrules())
        {
            Overrule.AddOverrule(rxClass, overrule, true);
        }
        Overrule.Overruling = true;
        var propertyTypes = GetType().Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(IDynamicProperty2).IsAssignableFrom(t)).GroupBy(t => t.GUID).Select(g => g.First()).ToArray();
        properties = entityTypes.SelectMany(e => propertyTypes.SelectMany(Instances).Select(p => (xOPM.xGetPropertyManager(RXClass.GetClass(e)), p))).ToArray();
        foreach (var (manager, property) in properties)
        {
            manager.AddProperty(property);
        }
        Application.DocumentManager.DocumentCreated += new DocumentCollectionEventHandler(doc_DocumentCreated);
        Application.DocumentManager.DocumentToBeDestroyed += new DocumentCollectionEventHandler(doc_DocumentToBeDestroyed);
        foreach (Document doc in Application.DocumentManager)
        {
            doc_DocumentCreated(Application.DocumentManager, new DocumentCollectionEventArgs(doc));
        }
        init = false;
    }

    /// <summary>
    /// A property class bound to a kind (grid type, marker side) takes it in its constructor:
    /// one instance is made for each combination of those values.
    /// </summary>
    private static IEnumerable<object> Instances(Type type)
    {
        var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
        IEnumerable<object[]> args = new[] { new object[0] };
        foreach (var p in ctor.GetParameters())
        {
            args = args.SelectMany(a => Enum.GetValues(p.ParameterType).Cast<object>().Select(v => a.Append(v).ToArray())).ToArray();
        }
        return args.Select(a => ctor.Invoke(a));
    }

    /// <summary>
    /// Undoes Initialize: no more document notifications, each open drawing is released as if it
    /// closed, and the overrules and palette properties are removed.
    /// </summary>
    public void Terminate()
    {
        Application.DocumentManager.DocumentCreated -= new DocumentCollectionEventHandler(doc_DocumentCreated);
        Application.DocumentManager.DocumentToBeDestroyed -= new DocumentCollectionEventHandler(doc_DocumentToBeDestroyed);
        foreach (Document doc in Application.DocumentManager)
        {
            doc_DocumentToBeDestroyed(Application.DocumentManager, new DocumentCollectionEventArgs(doc));
        }
        foreach (var (rxClass, overrule) in Overrules())
        {
            Overrule.RemoveOverrule(rxClass, overrule);
        }
        foreach (var (manager, property) in properties)
        {
            manager.RemoveProperty(property);
        }
    }
}
