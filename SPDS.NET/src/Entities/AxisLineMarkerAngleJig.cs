/*
 * Lets the user set an axis marker angle, either by dragging the cursor or by typing a value, and
 * shows a read-only angular dimension centred on the base point. The cursor position comes from an
 * Editor point monitor rather than from the angle prompt, and Sampler copies it into the
 * dimension. GetAngle turns this state into a signed angle. It uses a typed value when one was
 * detected, and otherwise the dimension's measurement, given a sign, limited to a quarter of pi
 * and truncated by an int cast. WorldDraw hands that angle to the caller's Draw delegate, so the
 * delegate must be set before dragging starts.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    internal class AxisLineMarkerAngleJig : DrawJig, IDisposable
    {
        private readonly Polyline _pline;
        private readonly Point3d _basePoint;
        private Point3d _pt;
        private readonly Vector3d _direction;
        private readonly Point3d _centerPoint;
        private readonly DynamicDimensionDataCollection _dimCollection = new DynamicDimensionDataCollection();
        private double? _angle = null;
        private readonly double _izlom;

        public DrawDelegate Draw;

        public AxisLineMarkerAngleJig(Polyline pline, Vector3d dir, Point3d bp, Point3d cp)
        {
            _pline = pline;
            // The distance from cp to bp is reused so that the fixed extension line has the same
            // length as the first leg to cp.
            _izlom = cp.GetVectorTo(bp).Length;
            _direction = dir;
            _basePoint = bp;
            _centerPoint = cp;
            // Starting _pt at cp gives the dimension and the first GetAngle a valid second leg
            // before the cursor moves.
            _pt = cp;
            Point3AngularDimension dim = new Point3AngularDimension();
            {
                dim.CenterPoint = _basePoint;
                dim.XLine1Point = _basePoint + _direction * _izlom;
                dim.XLine2Point = _pt;
                // A polyline that is not in a database keeps the dimension's default style and
                // only takes database defaults.
                if (pline.Database != null)
                {
                    dim.DimensionStyle = pline.Database.Dimstyle;
                }
                dim.SetDatabaseDefaults();
                dim.TransformBy(UCS);
                _dimCollection.Add(new DynamicDimensionData(dim, true, true)
                {
                    Focal = false,
                    Editable = false
                });
            }
            // The monitor keeps _pt at the cursor's computed point each time the cursor moves
            // during the prompt.
            Editor.PointMonitor += ed_PointMonitor;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _pt = e.Context.ComputedPoint;
        }

        public Editor Editor => Application.DocumentManager.MdiActiveDocument.Editor;

        public Matrix3d UCS => Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptAngleOptions opts = new JigPromptAngleOptions(MainClass.lang.Axis.PickAngle)
            {
                BasePoint = _basePoint,
                UseBasePoint = true,
                DefaultValue = 0.0,
                UserInputControls =
                    UserInputControls.NullResponseAccepted | UserInputControls.GovernedByUCSDetect
            };
            PromptDoubleResult tPointResult;
            // The filter is installed only around AcquireAngle, so only keys pressed during this
            // prompt count.
            using (MsgFilter filter = new MsgFilter())
            {
                tPointResult = prompts.AcquireAngle(opts);
                if (tPointResult.Status == PromptStatus.OK && filter.NumberPressed)
                {
                    // Typed angles above half pi are folded to negative values. For example, 6.109
                    // rad (350 degrees) becomes -0.175 rad (-10 degrees), while 0.524 rad (30
                    // degrees) stays as it is.
                    _angle = tPointResult.Value > Math.PI / 2 ? -(2 * Math.PI - tPointResult.Value) : tPointResult.Value;
                }
            }
            if (tPointResult.Status == PromptStatus.Cancel || tPointResult.Status == PromptStatus.Error)
            {
                return SamplerStatus.Cancel;
            }
            Point3AngularDimension dim = (Point3AngularDimension) _dimCollection[0].Dimension;
            dim.XLine2Point = _pt;
            // The arc point is the midpoint of the two extension line points.
            dim.ArcPoint = dim.XLine2Point.Add(dim.XLine1Point.GetAsVector()).MultiplyBy(0.5);
            Point3d pt = dim.ArcPoint;
            pt.TransformBy(UCS);
            return SamplerStatus.OK;
        }
        
        public double GetAngle()
        {
            // Once a typed angle is recorded, it is returned as it is, skipping the clamp and
            // truncation below, and it is never cleared.
            if (_angle != null) return _angle.Value;
            // The measurement has no sign, so the side comes from the sign of GetClockwiseAngle
            // between the axis direction and the vector to the cursor.
            double ang = _dimCollection[0].Dimension.Measurement;
            double sng = SupportClass.GetClockwiseAngle(_direction, _pt - _basePoint);
            ang *= sng < 0 ? -1 : 1;
            // Larger angles are clamped, so 60 degrees on the negative side returns minus a
            // quarter pi.
            if (Math.Abs(ang) > Math.PI / 4)
            {
                return Math.PI / 4 * (ang < 0 ? -1 : 1);
            }
            // The int cast truncates toward zero and drops the fraction, so 12.7 becomes 12 and
            // -12.7 becomes -12.
            return SupportClass.ToRadian((int)SupportClass.ToDegree(ang));
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            return Draw(draw, GetAngle());
        }

        protected override DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale)
        {
            return _dimCollection;
        }

        public void Dispose()
        {
            _dimCollection.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Callers supply the drawing for the given angle, and the bool they return becomes
        /// WorldDraw's result.
        /// </summary>
        public delegate bool DrawDelegate(WorldDraw draw, double angle);

        /// <summary>
        /// Watches Windows Forms messages while it is installed and records whether a key-down
        /// arrived for any of the listed key codes.
        /// </summary>
        class MsgFilter : IMessageFilter, IDisposable
        {
            private const Int32 WM_KEYDOWN = 0x0100;

            public bool NumberPressed = false;

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            
            public static extern short GetKeyState(int keyCode);


            public MsgFilter()
            {
                System.Windows.Forms.Application.AddMessageFilter(this);
            }

            public bool PreFilterMessage(ref Message m)
            {
                // Once NumberPressed is true this check is skipped, so the flag stays set for the
                // rest of the filter's life.
                if (!NumberPressed && m.Msg == WM_KEYDOWN)
                {
                    NumberPressed = m.WParam == (IntPtr)0x30 ||
                                    m.WParam == (IntPtr)0x60 ||
                                    m.WParam == (IntPtr)0x31 ||
                                    m.WParam == (IntPtr)0x61 ||
                                    m.WParam == (IntPtr)0x32 ||
                                    m.WParam == (IntPtr)0x62 ||
                                    m.WParam == (IntPtr)0x33 ||
                                    m.WParam == (IntPtr)0x63 ||
                                    m.WParam == (IntPtr)0x34 ||
                                    m.WParam == (IntPtr)0x64 ||
                                    m.WParam == (IntPtr)0x35 ||
                                    m.WParam == (IntPtr)0x65 ||
                                    m.WParam == (IntPtr)0x36 ||
                                    m.WParam == (IntPtr)0x66 ||
                                    m.WParam == (IntPtr)0x37 ||
                                    m.WParam == (IntPtr)0x67 ||
                                    m.WParam == (IntPtr)0x38 ||
                                    m.WParam == (IntPtr)0x68 ||
                                    m.WParam == (IntPtr)0x39 ||
                                    m.WParam == (IntPtr) 0x69 ||
                                    m.WParam == (IntPtr)0x0D;
                }
                // Returning false lets every message go on to its normal handler.
                return false;
            }

            /// <summary>
            /// Removing the filter on dispose stops it from watching messages after the prompt.
            /// </summary>
            public void Dispose()
            {
                System.Windows.Forms.Application.RemoveMessageFilter(this);
            }
        }
    }
}
