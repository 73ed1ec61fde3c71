/*
 * Lets EXPLODE turn a chain-leader polyline into the separate entities its xdata describes, each
 * given the leader's color and layer, with texts that are empty left out.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
  public class ChainLeaderTransformOverruleClass : TransformOverrule
  {
    public static ChainLeaderTransformOverruleClass Instance = new ChainLeaderTransformOverruleClass();

    /// <summary>
    /// The leader is broken into its generated parts only while the EXPLODE command runs; in any
    /// other context the base explode is used.
    /// </summary>
    public override void Explode(Entity _ent, DBObjectCollection _ents)
    {
      Document _doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

      if(_doc.CommandInProgress == "EXPLODE")
      {
        if (_ent is Polyline)
        {
          Polyline _line = (Polyline)_ent;

          ChainLeaderClass _cl = new ChainLeaderClass();

          if (XDataClass.IsEntHasXData(_line, XDataClass.XDataKeyChainLeader) && XDataClass.XDataRead(_line, out _cl))
          {
            List<Entity> _entities;
            _cl.GetEntities(_line, out _entities);

            // Color and layer are copied so the exploded parts keep the leader's look and layer.
            foreach (Entity _e in _entities)
            {
              _e.Color = _ent.Color;
              _e.Layer = _ent.Layer;

              // Texts whose string is the literal "null" are left out, and this applies to the
              // outside text as well as the inner one.
              if (_e is DBText)
              {
                DBText _dBText = (DBText)_e;

                // hide inner text if it is null
                if (_dBText.TextString != "null")
                {
                  _ents.Add(_e);
                }                
              }
              else
              {
                _ents.Add(_e);
              }
            }
            // Returning here keeps the base explode from adding its own pieces of the bare
            // polyline.
            return;
          }
        }
      }    
      // Reached outside EXPLODE, for non-polylines, or when the chain-leader data is missing or
      // can't be read.
      base.Explode(_ent, _ents);
    }
  }
}
