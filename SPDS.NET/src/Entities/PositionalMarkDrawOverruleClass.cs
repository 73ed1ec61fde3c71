/*
 * Replaces the display of circles that carry positional mark data with the entities built from
 * that data. SetXDataFilter limits the overrule to objects with extended data under
 * ConstantClass.RegAppName. WorldDraw then checks for a Circle with the mark key, asks
 * PositionalMarkClass.GetEntities for its pieces and draws them. Every other case falls back to
 * the normal drawing.
 */
using System.Collections.Generic;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class PositionalMarkDrawOverruleClass : DrawableOverrule
    {
        public static PositionalMarkDrawOverruleClass Instance = new PositionalMarkDrawOverruleClass();
        public PositionalMarkDrawOverruleClass()
        {
            SetXDataFilter(ConstantClass.RegAppName);
        }
        /// <summary>
        /// Returning true after drawing the pieces skips base.WorldDraw, so the circle's own
        /// geometry is not drawn on this path.
        /// </summary>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Circle)
            {
                Circle _ent = _d as Circle;
                if (XDataClass.IsEntHasXData(_ent, XDataClass.XDataKeyPosMark))
                {
                    PositionalMarkClass posmark = new PositionalMarkClass();
                    if (XDataClass.XDataRead(_ent, out posmark))
                    {
                        //draw entities inside
                        List<Entity> ents;
                        posmark.GetEntities(_ent,out ents);                        
                        // The previous color is saved and restored after the loop, so later
                        // drawing through the same traits is not left in the circle's color.
                        var colorold = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _ent.EntityColor;                        
                        foreach (Entity _el in ents)
                        {
                            if (_el is DBText) 
                            {
                                DBText dbt = _el as DBText;
                                // A text whose string is the literal null is left out; every other
                                // entity from GetEntities is drawn.
                                if (dbt.TextString != "null")
                                    _el.WorldDraw(_wd); 
                            }
                            else
                                _el.WorldDraw(_wd);                           
                        }
                        _wd.SubEntityTraits.TrueColor = colorold;
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }
}
