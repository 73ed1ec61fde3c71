/*
 * Type converters that drive property-grid editing of style names, dimension style names, line
 * weights, colours, described enums and decimal separators. The three name converters share
 * StringListConverter. It offers the list returned by each subclass's GetStringList as the
 * exclusive set of standard values. In ConvertTo, these converters replace a value missing from
 * that list with the list's first entry. The other converters wrap the AutoCAD or framework
 * converters they derive from. They widen the text accepted on input, or substitute localized
 * labels from MainClass.lang on output.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace SPDS.NET
{
  /// <summary>
  /// Base for drop-down converters. GetStandardValues wraps whatever GetStringList returns for the
  /// current context, so subclasses supply only the list.
  /// </summary>
  abstract class StringListConverter : TypeConverter
  {
    /// <summary>
    /// While this stays false, GetStandardValuesExclusive returns true, so the grid shows a closed
    /// list instead of accepting free text.
    /// </summary>
    bool m_enableEdit = false;
    public override StandardValuesCollection
      GetStandardValues(ITypeDescriptorContext context)
    {
      List<string> Names = GetStringList(context);

      StandardValuesCollection Value =
        new StandardValuesCollection(Names);

      return Value;
    }

    public override bool GetStandardValuesSupported(
      ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(
      ITypeDescriptorContext context)
    {
      return !m_enableEdit;
    }

    public abstract List<string> GetStringList(
      ITypeDescriptorContext context);

  }

  /// <summary>
  /// Lists the style names for the entity type of the object being edited. That object is taken
  /// from context.Instance and cast to BaseEntityClass.
  /// </summary>
  class StyleNameConverter : StringListConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context,
                                        CultureInfo culture, object value)
    {
      // Any string is accepted unchanged here; whether it names an existing style matters only
      // when converting back in ConvertTo.
      if (value is string)
      {
        return value;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context,
                    CultureInfo culture, object value, Type destinationType)
    {
      // Without a context there is no instance to take an entity type from, so the base conversion
      // is used as is.
      if (context == null)
      {
        return base.ConvertTo(context, culture, value, destinationType);
      }

      BaseEntityClass st = (BaseEntityClass)context.Instance;
      List<string> names = MainClass.GetStylesByDoc(null).GetStyleNames(st.EntityType);

      // A null or unknown name is displayed as the first style of that type. For example, with the
      // list A, B and the value C, the grid shows A.
      if (value == null || !names.Contains(value.ToString()))
      {
        value = names[0];
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override List<string> GetStringList(ITypeDescriptorContext context)
    {
      // Returning an empty list when there is no context avoids casting a missing instance.
      if (context == null)
        return new List<string>();

      BaseEntityClass st = (BaseEntityClass)context.Instance;
      return MainClass.GetStylesByDoc(null).GetStyleNames(st.EntityType);
    }
  }
  /// <summary>
  /// Same handling as StyleNameConverter, but the list is always the AxisLine style names, whatever
  /// object is being edited.
  /// </summary>
  class StyleNameGConverter : StringListConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context,
                                        CultureInfo culture, object value)
    {
      if (value is string)
      {
        return value;
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context,
                    CultureInfo culture, object value, Type destinationType)
    {
      if (context == null)
      {
        return base.ConvertTo(context, culture, value, destinationType);
      }

      List<string> names = MainClass.GetStylesByDoc(null).GetStyleNames(EntityTypeEnum.AxisLine);

      if (value == null || !names.Contains(value.ToString()))
      {
        value = names[0];
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override List<string> GetStringList(ITypeDescriptorContext context)
    {
      if (context == null)
        return new List<string>();

      return MainClass.GetStylesByDoc(null).GetStyleNames(EntityTypeEnum.AxisLine);
    }
  }
  /// <summary>
  /// Lists the names of the dimension styles returned by SupportClass.GetAllDimStyles, rebuilding
  /// the list on each call.
  /// </summary>
  class DimStyleNameConverter : StringListConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context,
                                        CultureInfo culture, object value)
    {
      if (value is string)
        return value;
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context,
                    CultureInfo culture, object value, Type destinationType)
    {
      if (context == null)
        return base.ConvertTo(context, culture, value, destinationType);

      // The dimension style names do not depend on the edited instance; the context only decides
      // whether this lookup runs.
      List<DimStyle> ddss = SupportClass.GetAllDimStyles();

      List<string> names = ddss.Select(ds => ds.Name).ToList();

      if (value == null || !names.Contains(value.ToString()))
      {
        value = names[0];
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override List<string> GetStringList(ITypeDescriptorContext context)
    {
      // There is no context check here, so the list is built even when context is null.
      List<DimStyle> ddss = SupportClass.GetAllDimStyles();
      return ddss.Select(ds => ds.Name).ToList();
    }
  }

  /// <summary>
  /// Extends the AutoCAD line weight converter so that typed text matches a LineWeight value
  /// whether its unit is written with a Latin m or a Cyrillic м.
  /// </summary>
  class LineWeightConverter : Autodesk.AutoCAD.DatabaseServices.LineWeightConverter
  {
    string m_enMM;
    string m_ruMM;
    CultureInfo m_ruCulture;
    CultureInfo m_enCulture;

    public LineWeightConverter()
    {
      // Reads the "mm" resource string for fixed Russian and English cultures, independent of the
      // culture passed to the conversions.
      this.m_ruCulture = CultureInfo.GetCultureInfo("ru-RU");
      this.m_enCulture = CultureInfo.GetCultureInfo("en-US");
      this.m_ruMM = Resources.ResourceManager.GetString("mm", this.m_ruCulture);
      this.m_enMM = Resources.ResourceManager.GetString("mm", this.m_enCulture);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null)
      {
        // Both the input and each candidate text get Cyrillic м replaced by Latin m, so "0.25 мм"
        // and "0.25 mm" compare equal; the comparison also ignores case.
        text = text.Replace('м', 'm');
        Array values = Enum.GetValues(typeof(LineWeight));
        for (int i = 0; i < values.Length; i++)
        {
          // Each enum value is rendered by the base converter in the requested culture, so
          // matching uses the same text the grid displays.
          string itemText = (string)base.ConvertTo(context, culture, values.GetValue(i), typeof(string));
          itemText = itemText.Replace('м', 'm');
          if (string.Compare(itemText, text, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            return values.GetValue(i);
        }
      }
      // Non-string values, and text that matches no line weight, fall back to the base parser.
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
  class ColorConverter : Autodesk.AutoCAD.Colors.ColorConverter
  {
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      try
      {
        return base.ConvertFrom(context, culture, value);
      }
      catch
      {
        // Any failure of the base parse yields a ByLayer colour with index 256 instead of an
        // exception, so unparsable text resets the property to ByLayer.
        return Color.FromColorIndex(global::Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
      }
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (value is Color && destinationType == typeof(string))
      {
        // For the invariant culture, ByLayer, ByBlock and ACI colours are written as their numeric
        // colour index; other colour methods go to the base converter.
        if (object.Equals(culture, System.Globalization.CultureInfo.InvariantCulture))
        {
          Color color = (Color)value;
          ColorMethod colorMethod = color.ColorMethod;
          if (colorMethod == global::Autodesk.AutoCAD.Colors.ColorMethod.ByLayer || colorMethod == global::Autodesk.AutoCAD.Colors.ColorMethod.ByBlock || colorMethod == global::Autodesk.AutoCAD.Colors.ColorMethod.ByAci)
            return color.ColorIndex.ToString();
        }
        else
        {
          Color color2 = (Color)value;
          ColorMethod colorMethod2 = color2.ColorMethod;
          switch (colorMethod2)
          {
            case global::Autodesk.AutoCAD.Colors.ColorMethod.ByAci:
              // ACI 7 is always shown with the localized Black label from MainClass.lang.
              if (color2.ColorIndex == 7)
                return MainClass.lang.Styles.Black;
              // Other ACI colours use the base text with its first character upper-cased if it is
              // a letter, so a lowercase name is shown capitalised; numeric text is left as is.
              string text = (string)base.ConvertTo(context, culture, value, destinationType);
              if (!string.IsNullOrEmpty(text))
              {
                char c = text[0];
                if (char.IsLetter(c))
                  text = char.ToUpper(c).ToString() + text.Substring(1);
              }
              return text;
            case global::Autodesk.AutoCAD.Colors.ColorMethod.ByLayer:
              return MainClass.lang.Styles.ByLayer;
            case global::Autodesk.AutoCAD.Colors.ColorMethod.ByBlock:
              return MainClass.lang.Styles.ByBlock;
          }
        }
      }
      // Non-colour values, other target types and colour methods not handled above use the base
      // conversion.
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
  /// <summary>
  /// Converts enum values to and from the text of their Description attribute, falling back to the
  /// member name when a member has no description.
  /// </summary>
  class EnumTypesConverter : EnumConverter
  {
    private readonly Type _enumType;
    public EnumTypesConverter(Type type) : base(type)
    {
      _enumType = type;
    }
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
    {
      return destType == typeof(string);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
    {
      return srcType == typeof(string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
    {
      // The member field is found by name through reflection, and its Description text takes
      // precedence over ToString.
      FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
      DescriptionAttribute dna =
          (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

      if (dna != null)
        return dna.Description;
      if (value == null)
        return null;
      return value.ToString();
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Descriptions are matched exactly, including case. The first member whose description
      // equals the text is parsed by its field name.
      foreach (FieldInfo fi in _enumType.GetFields())
      {
        DescriptionAttribute dna =
            (DescriptionAttribute)Attribute.GetCustomAttribute(fi,
            typeof(DescriptionAttribute));
        if ((dna != null) && ((string)value == dna.Description))
          return Enum.Parse(_enumType, fi.Name);
      }
      // With no matching description, the text is parsed as a member name, so both descriptions
      // and names are accepted; Enum.Parse throws for anything else.
      return Enum.Parse(_enumType, (string)value);
    }
  }

  /// <summary>
  /// Offers comma and dot as the only choices, kept exclusive by the base class.
  /// </summary>
  class DecimalSeparatorConverter : StringListConverter
  {
    #region Public methods

    public override List<string> GetStringList(ITypeDescriptorContext context)
    {
      return new List<string> { "," , "." };
    }
    #endregion
  }

}
