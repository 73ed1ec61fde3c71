/*
 * Converters and editors that let a property grid show and edit values in its own terms: bools as
 * the localized Yes/No, layer and text-style names offered from the active drawing, angles stored
 * in radians but shown in degrees, and a colour dialog and a line-weight drop-down as editors. The
 * converters change only the text form and leave other conversions to their base classes.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SPDS.NET
{
  /// <summary>
  /// Shows a bool as the localized Yes/No and reads it back from that text (or from True/False).
  /// </summary>
  class BooleanTypeConverter : BooleanConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Only bool to string is handled here, so every other pair goes to BooleanConverter.
      if (value is bool b && destinationType == typeof(string))
        return b ? MainClass.lang.Props.Yes : MainClass.lang.Props.No;
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string s)
      {
        // The match is exact and case-sensitive; any other text falls through to the base class,
        // which accepts True/False and throws a FormatException on anything else.
        if (s == MainClass.lang.Props.Yes) return true;
        if (s == MainClass.lang.Props.No) return false;
      }
      return base.ConvertFrom(context, culture, value);
    }
  }

  /// <summary>
  /// Lists the names of the records of one symbol table of the active drawing.
  /// </summary>
  abstract class SymbolTableNameConverter : StringListConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // A typed name is returned as it is, without checking it against the listed names.
      if (value is string)
        return value;
      return base.ConvertFrom(context, culture, value);
    }
  }

  class TextStyleNameConverter : SymbolTableNameConverter
  {
    public override List<string> GetStringList(ITypeDescriptorContext context) => SupportClass.GetActiveDocumentTextStyles();
  }

  class LayerNameConverter : SymbolTableNameConverter
  {
    public override List<string> GetStringList(ITypeDescriptorContext context) => SupportClass.GetActiveDocumentLayers(false);
  }

  /// <summary>
  /// The value is kept in radians and shown and entered in degrees.
  /// </summary>
  class AngleTypeConverter : DoubleConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Rounding to six decimals keeps floating-point noise off the screen; for example, Math.PI /
      // 4 shows as 45.
      if (value is double rad && destinationType == typeof(string))
        return base.ConvertTo(context, culture, Math.Round(rad * 180.0 / Math.PI, 6), destinationType);
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string s)
        return (double)base.ConvertFrom(context, culture, s.Trim().TrimEnd('°')) * Math.PI / 180.0;
      return base.ConvertFrom(context, culture, value);
    }
  }

  /// <summary>
  /// Picks a colour in the colour dialog; the result is a true colour.
  /// </summary>
  class ColorEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      using (var dlg = new ColorDialog { FullOpen = true })
      {
        // Only a true colour is preselected; for other colour methods the dialog opens at its
        // default colour.
        if (value is Color c && c.ColorMethod == ColorMethod.ByColor)
          dlg.Color = System.Drawing.Color.FromArgb(c.EntityColor.Red, c.EntityColor.Green, c.EntityColor.Blue);
        // On Cancel the original value is returned unchanged.
        if (dlg.ShowDialog() == DialogResult.OK)
          return Color.FromRgb(dlg.Color.R, dlg.Color.G, dlg.Color.B);
      }
      return value;
    }
  }

  /// <summary>
  /// Drop-down list of the line weights, named as LineWeightConverter names them.
  /// </summary>
  class LineWeightEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      // Without the editor service no drop-down can be shown, so the value stays unchanged.
      if (service == null)
        return value;
      var converter = new LineWeightConverter();
      var list = new ListBox { BorderStyle = BorderStyle.None, IntegralHeight = false, Height = 200 };
      // The items stay LineWeight values and only their shown text comes from the converter, so
      // SelectedItem is returned as a LineWeight.
      list.Format += (s, e) => e.Value = converter.ConvertToString(e.ListItem);
      foreach (LineWeight lw in Enum.GetValues(typeof(LineWeight)))
        list.Items.Add(lw);
      list.SelectedItem = value;
      // DropDownControl blocks until CloseDropDown is called, so a click both picks the item and
      // ends the edit.
      list.Click += (s, e) => service.CloseDropDown();
      service.DropDownControl(list);
      // If nothing was selected, for example when the value was not in the list, the original
      // value is kept.
      return list.SelectedItem ?? value;
    }
  }
}
