/*
 * Property-grid editor whose Modal edit style makes the grid offer a button for the value;
 * EditValue hands straight to the UITypeEditor base, which returns the value it was given.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using System.ComponentModel;
using System.Drawing.Design;
using AcColor = Autodesk.AutoCAD.Colors.Color;

namespace SPDS.NET.Entities
{
    public class MTextEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return base.EditValue(context, provider, value);
        }
    }
}
