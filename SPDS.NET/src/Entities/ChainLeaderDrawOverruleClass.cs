/*
 * Draws a polyline that carries chain-leader extended data as the set of entities that
 * ChainLeaderClass.GetEntities builds from it, in place of the bare polyline. WorldDraw reads the
 * leader's settings from xdata and walks the generated list with one running index in a fixed
 * order: main line, arrow parts, outside text, inside text and text line, then a connector and
 * arrow parts for each further arrow point. It draws the parts in the polyline's own color.
 * Polylines without that data, or whose data can't be read, fall back to the default drawing.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
  public class ChainLeaderDrawOverruleClass : DrawableOverrule
  {
    /// <summary>
    /// Shared instance, created once with the xdata filter below already set.
    /// </summary>
    public static ChainLeaderDrawOverruleClass Instance = new ChainLeaderDrawOverruleClass();
    public ChainLeaderDrawOverruleClass() : base()
    {
      // Limits the overrule to objects that carry xdata under the application's registered name,
      // so WorldDraw is only consulted for those; the key check inside WorldDraw narrows this
      // further to chain leaders.
      SetXDataFilter(ConstantClass.RegAppName);
    }

    public override bool WorldDraw(Drawable _d, WorldDraw _wd)
    {
      if (_d is Polyline)
      {
        Polyline _ent = (Polyline)_d;

        // Only chain leaders are redrawn here; other xdata-tagged polylines fall through to the
        // default drawing at the end.
        if(XDataClass.IsEntHasXData(_ent, XDataClass.XDataKeyChainLeader))
        {
          ChainLeaderClass _cl = new ChainLeaderClass();
          if (XDataClass.XDataRead(_ent, out _cl))
          {
            int _listNum = 0;
            List<Entity> _entities;
            // Each part is read by its position and cast to the type expected there, so the order
            // here has to match what GetEntities produces and what the grip overrule walks.
            _cl.GetEntities(_ent, out _entities);

            // The current trait color is saved and replaced with the polyline's color so every
            // generated part shows in the leader's color; it is restored before returning so later
            // drawing isn't tinted.
            EntityColor _tmpColor = _wd.SubEntityTraits.TrueColor;
            _wd.SubEntityTraits.TrueColor = _ent.EntityColor;
            Polyline _line = (Polyline)_entities[_listNum];
            _line.WorldDraw(_wd);
            _listNum++;

            // The arrow style decides how many list slots the first arrow takes: two (outline
            // polyline and hatch fill) for HalfArrow, Point and Arrow; one polyline for Resection,
            // Angle, OpenArrow and CloseArrow; none for None. The index must advance by exactly
            // that count to land on the first text.
            switch (_cl.ArrowType)
            {
              case ArrowEnum.HalfArrow:
                Polyline _halfArrowLine = new Polyline();
                _halfArrowLine = (Polyline)_entities[_listNum];
                _halfArrowLine.WorldDraw(_wd);
                _listNum++;

                Hatch _halfArrow = new Hatch();
                _halfArrow = (Hatch)_entities[_listNum];
                _halfArrow.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.Point:
                Polyline _pointArrowLine = new Polyline();
                _pointArrowLine = (Polyline)_entities[_listNum];
                _pointArrowLine.WorldDraw(_wd);
                _listNum++;

                Hatch _pointArrow = new Hatch();
                _pointArrow = (Hatch)_entities[_listNum];
                _pointArrow.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.Resection:
                Polyline _resectionArrowLine = new Polyline();
                _resectionArrowLine = (Polyline)_entities[_listNum];
                _resectionArrowLine.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.Angle:
                Polyline _angleArrowLine = new Polyline();
                _angleArrowLine = (Polyline)_entities[_listNum];
                _angleArrowLine.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.Arrow:
                Polyline _arrowLine = new Polyline();
                _arrowLine = (Polyline)_entities[_listNum];
                _arrowLine.WorldDraw(_wd);
                _listNum++;

                Hatch _arrow = new Hatch();
                _arrow = (Hatch)_entities[_listNum];
                _arrow.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.OpenArrow:
                Polyline _openArrow = new Polyline();
                _openArrow = (Polyline)_entities[_listNum];
                _openArrow.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.CloseArrow:
                Polyline _closeArrow = new Polyline();
                _closeArrow = (Polyline)_entities[_listNum];
                _closeArrow.WorldDraw(_wd);
                _listNum++;
                break;
              case ArrowEnum.None:
                break;
            }

            // The literal string "null" marks an empty text; it still occupies a slot, so the
            // index advances whether or not the text is drawn.
            DBText _textOutside = (DBText)_entities[_listNum];
            if (_textOutside.TextString != "null")
            {
              _textOutside.WorldDraw(_wd);
            }
            _listNum++;

            DBText _textInside = (DBText)_entities[_listNum];
            if (_textInside.TextString != "null")
            {
              _textInside.WorldDraw(_wd);
            }
            _listNum++;

            Polyline _textLine = (Polyline)_entities[_listNum];
            _textLine.WorldDraw(_wd);
            _listNum++;

            // With a two-slot arrow style the header (line, arrow outline, hatch, two texts, text
            // line) fills exactly six slots. More entries mean further arrow points, each stored
            // as a connector polyline followed by its arrow parts.
            if (_entities.Count > 6)
            {
              // Example with ArrowType Arrow and one extra point: the count is 9 and the header
              // ends at index 6. The connector takes 6 and the outline and hatch take 7 and 8, so
              // the index becomes 9; 9 < 8 fails and the loop ends.
              do
              {
                // Taking the connector from its slot moves the index on to that point's arrow
                // parts.
                Polyline _connectorLine = (Polyline)_entities[_listNum];
                _listNum++;

                switch (_cl.ArrowType)
                {
                  case ArrowEnum.HalfArrow:
                    Polyline _halfArrowLine = new Polyline();
                    _halfArrowLine = (Polyline)_entities[_listNum];
                    _halfArrowLine.WorldDraw(_wd);
                    _listNum++;

                    Hatch _halfArrow = new Hatch();
                    _halfArrow = (Hatch)_entities[_listNum];
                    _halfArrow.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.Point:
                    Polyline _pointArrowLine = new Polyline();
                    _pointArrowLine = (Polyline)_entities[_listNum];
                    _pointArrowLine.WorldDraw(_wd);
                    _listNum++;

                    Hatch _pointArrow = new Hatch();
                    _pointArrow = (Hatch)_entities[_listNum];
                    _pointArrow.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.Resection:
                    Polyline _resectionArrowLine = new Polyline();
                    _resectionArrowLine = (Polyline)_entities[_listNum];
                    _resectionArrowLine.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.Angle:
                    Polyline _angleArrowLine = new Polyline();
                    _angleArrowLine = (Polyline)_entities[_listNum];
                    _angleArrowLine.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.Arrow:
                    Polyline _arrowLine = new Polyline();
                    _arrowLine = (Polyline)_entities[_listNum];
                    _arrowLine.WorldDraw(_wd);
                    _listNum++;

                    Hatch _arrow = new Hatch();
                    _arrow = (Hatch)_entities[_listNum];
                    _arrow.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.OpenArrow:
                    Polyline _openArrowLine = new Polyline();
                    _openArrowLine = (Polyline)_entities[_listNum];
                    _openArrowLine.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.CloseArrow:
                    Polyline _closeArrowLine = new Polyline();
                    _closeArrowLine = (Polyline)_entities[_listNum];
                    _closeArrowLine.WorldDraw(_wd);
                    _listNum++;
                    break;
                  case ArrowEnum.None:
                    break;
                }
              } while (_listNum < _entities.Count - 1);
            }

            // Restored before returning true, which reports the drawing as complete, so the base
            // drawing of the bare polyline is skipped.
            _wd.SubEntityTraits.TrueColor = _tmpColor;

            return true;
          }
        }
      }

      // Reached for non-polylines, polylines without the chain-leader key, or data that can't be
      // read.
      return base.WorldDraw(_d, _wd);
    }
  }
}
