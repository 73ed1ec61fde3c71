/*
 * Jig that places a new fragment mark from a fixed first point. With CurrentInput 0 it tracks the
 * second chord point; with 1 it tracks the label position, and the caller switches stages between
 * drag passes. WorldDraw keeps a two-vertex polyline in step with the points, sets Point4 on the
 * shared mark, and draws what FragmentMarkBuilder builds. Pline hands the last polyline to the
 * caller.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities;

public class FragmentMarkJigClass : DrawJig
{
    private readonly double _cf;

    private readonly FragmentMarkClass _fm;
    private readonly Point3d _pnt1;
    /// <summary>
    /// Both start at the origin until the sampler receives a point.
    /// </summary>
    private Point3d _pnt2;
    private Point3d _pnt3;
    private Polyline _pline;
    /// <summary>
    /// 0 means picking the second point; 1 means picking the label position.
    /// </summary>
    private int _curinput;

    public int CurrentInput
    {
        get => _curinput;
        set => _curinput = value;
    }

    public Polyline Pline => _pline;

    public FragmentMarkJigClass(FragmentMarkClass fm, Point3d pnt1)
    {
        _pnt1 = pnt1;
        _fm = fm;
        _cf = DatabaseHelper.GetConversionFactor();
    }

    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
        switch (_curinput)
        {
            case 0:
                {
                    JigPromptPointOptions jigOpts = new(MainClass.lang.Fragment.PickSecondPoint)
                    {
                        BasePoint = _pnt1,
                        UseBasePoint = true,
                        UserInputControls = UserInputControls.NullResponseAccepted
                    };
                    var res = prompts.AcquirePoint(jigOpts);

                    if (res.Status == PromptStatus.OK)
                    {
                        // A cursor within tolerance of the last point returns NoChange, which
                        // skips a redraw. Enter gives a non-OK status, so the point is kept and OK
                        // is returned.
                        if (_pnt2.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                        {
                            return SamplerStatus.NoChange;
                        }

                        _pnt2 = res.Value;
                    }
                    break;
                }
            case 1:
                {
                    JigPromptPointOptions jigOpts = new(MainClass.lang.Fragment.PickTextPosition);
                    var res = prompts.AcquirePoint(jigOpts);
                    if (res.Status == PromptStatus.OK)
                    {
                        if (_pnt3.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                        {
                            return SamplerStatus.NoChange;
                        }

                        _pnt3 = res.Value;
                    }
                    break;
                }
        }
        return SamplerStatus.OK;
    }

    protected override bool WorldDraw(WorldDraw draw)
    {
        if (draw.Geometry == null)
        {
            return false;
        }

        if (_pline == null)
        {
            // Created on the first draw with the style's colour and layer; later draws only move
            // its two vertices.
            _pline = new Polyline(2) { Color = _fm.Style.Color };
            _pline.SetLayer(_fm.Style.LayerName);
            _pline.AddVertexAt(0, SupportClass.Point3DTo2D(_pnt1), 0, 0, 0);
            _pline.AddVertexAt(1, SupportClass.Point3DTo2D(_pnt2), 0, 0, 0);
        }
        else
        {
            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_pnt1));
            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_pnt2));
        }
        using FragmentMarkBuilder builder = new(_fm, _cf);
        Point2d mPoint = SupportClass.GetPoint2dMid(_pnt1, _pnt2);
        switch (_curinput)
        {
            case 0:
                // In stage 0 the label sits straight below the chord midpoint. With Radius 2,
                // OffsetVertical 1 and Scale 1, Point4 is (0,−5).
                _fm.Point4 = mPoint.GetVectorTo(SupportClass.Point2dIncrease(mPoint, 0, -(_fm.Radius * 2 + _fm.Style.OffsetVertical) * builder.Scale));
                break;
            case 1:
                var pClosest = _pline.GetClosestPointTo(_pnt3, true);
                // GetClosestPointTo with extend true measures to the extended chord. Point4
                // changes only when the cursor is more than 2·Radius·Scale away; nearer, the
                // previous offset stays.
                if (pClosest.GetVectorTo(_pnt3).Length > _fm.Radius * 2 * builder.Scale)
                {
                    _fm.Point4 = mPoint.GetVectorTo(SupportClass.Point3DTo2D(_pnt3));
                }

                break;
        }

        var ents = builder.GetEntities(_pline);
        for (var i = 0; !draw.RegenAbort && i < ents.Count; i++)
        {
            _ = draw.Geometry.Draw(ents[i]);
        }

        // Returns false when the regen was aborted mid-draw.
        return !draw.RegenAbort;
    }
}
