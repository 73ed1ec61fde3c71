/*
 * Holds text settings (height, rotation, text style handle and name) and a small holder for
 * attribute placement. Constructors that take a style name, or fall back to
 * ConstantClass.TextStyleName, resolve the style through a temporary DBText that is never added to
 * a drawing. They assign its TextStyleId and read back the style name and handle. If the id is not
 * valid or any step throws, the error is swallowed and the object keeps StyleHandle 0 and a null
 * Name.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET
{
    /// <summary>
    /// Properties for text
    /// </summary>
    public class TextPropClass
    {
        public TextPropClass()
        {
            // Height 3.5 and rotation 0 are the defaults whenever a constructor is not given them.
            Height = 3.5;
            Rotation = 0.0;
            StyleHandle = 0L;
            try
            {
                // The using block disposes the DBText, so only the copied name and handle remain
                // afterwards.
                using (DBText _dbt = new DBText { TextStyleId = SupportClass.GetTextStyleId(ConstantClass.TextStyleName) })
                {
                    if (_dbt.TextStyleId.IsValid)
                    { Name = _dbt.TextStyleName; StyleHandle = _dbt.TextStyleId.Handle.Value; }
                }
            }
            catch { }
        }

        public TextPropClass(TextPropClass copy)
        {
            // Only height, rotation and handle are copied; Name is left null here.
            Height = copy.Height;
            Rotation = copy.Rotation;
            StyleHandle = copy.StyleHandle;
        }

        public TextPropClass(string stylename)
        {
            Height = 3.5;
            Rotation = 0.0;
            StyleHandle = 0L;
            try
            {
                using (DBText _dbt = new DBText { TextStyleId = SupportClass.GetTextStyleId(stylename) })
                {
                    if (_dbt.TextStyleId.IsValid)
                    { Name = _dbt.TextStyleName; StyleHandle = _dbt.TextStyleId.Handle.Value; }
                }
            }
            catch { }
        }

        public TextPropClass(double height)
        {
            Height = height;
            Rotation = 0.0;
            StyleHandle = 0L;
            try
            {
                using (DBText _dbt = new DBText { TextStyleId = SupportClass.GetTextStyleId(ConstantClass.TextStyleName) })
                {
                    if (_dbt.TextStyleId.IsValid)
                    { Name = _dbt.TextStyleName; StyleHandle = _dbt.TextStyleId.Handle.Value; }
                }
            }
            catch { }
        }

        public TextPropClass(double height, double rotation, string stylename)
        {
            Height = height;
            Rotation = rotation;
            StyleHandle = 0L;
            try
            {
                using (DBText _dbt = new DBText { TextStyleId = SupportClass.GetTextStyleId(stylename) })
                {
                    if (_dbt.TextStyleId.IsValid)
                    { Name = _dbt.TextStyleName; StyleHandle = _dbt.TextStyleId.Handle.Value; }
                }
            }
            catch { }
        }

        /// <summary>
        /// Size
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// Style
        /// </summary>
        public long StyleHandle { get; set; }
        /// <summary>
        /// Rotation
        /// </summary>
        public double Rotation { get; set; }
        /// <summary>
        /// Name
        /// Taken with one of constructors
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Name is not included; the style appears only by its handle.
        /// </summary>
        public override string ToString()
        {
            return "Height " + Height.ToString() + "; Rotation " + Rotation.ToString() + "; Style " + StyleHandle.ToString();
        }
    }

    /// <summary>
    /// Attribute info class for safety copy
    /// ONLY WCS - MESSATING
    /// </summary>
    class AttInfo
    {
        /// <summary>
        /// Public fields filled once by the constructor and open to direct change afterwards.
        /// </summary>
        public Autodesk.AutoCAD.Geometry.Point3d Position;
        public Autodesk.AutoCAD.Geometry.Point3d Alignment;
        public bool IsAligned;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pos">Position</param>
        /// <param name="aln">Alignment</param>
        /// <param name="aligned">Алайнмент</param>
        public AttInfo(Autodesk.AutoCAD.Geometry.Point3d pos, Autodesk.AutoCAD.Geometry.Point3d aln, bool aligned)
        {
            Position = pos;
            Alignment = aln;
            IsAligned = aligned;
        }
    }
}
