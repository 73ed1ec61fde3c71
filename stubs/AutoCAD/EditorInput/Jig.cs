// Stand-in for AutoCAD's interactive drag (Autodesk.AutoCAD.EditorInput.Jig, DrawJig, JigPrompts and the jig prompt
// options): Editor.Drag runs it as AutoCAD does, with each input line as the user's click or typed value.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus { OK = 0, NoChange = 1, Cancel = 2 }

    public abstract class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);
        protected virtual DynamicDimensionDataCollection GetDynamicDimensionData(double dimScale) => null;
        protected virtual void OnDimensionValueChanged(DynamicDimensionChangedEventArgs e) { }
        internal SamplerStatus Sample(JigPrompts prompts) => Sampler(prompts);
        /// <summary>Shows the jig's current state after an accepted sample (for a DrawJig: its WorldDraw).</summary>
        internal virtual void Update() { }
    }

    public abstract class DrawJig : Jig
    {
        protected abstract bool WorldDraw(WorldDraw draw);
        internal override void Update() { Runtime.HostIO.LastDrag = DrawRecorder.Record(wd => WorldDraw(wd)); }
    }

    public abstract class JigPromptOptions : PromptOptions
    {
        protected JigPromptOptions(string message) : base(message) { }
        public virtual UserInputControls UserInputControls { get; set; }
    }

    public class JigPromptGeometryOptions : JigPromptOptions
    {
        protected JigPromptGeometryOptions(string message) : base(message) { }
        public virtual Point3d BasePoint { get; set; }
        public virtual bool UseBasePoint { get; set; }
    }

    public class JigPromptPointOptions : JigPromptGeometryOptions { public JigPromptPointOptions(string message) : base(message) { } }
    public class JigPromptDistanceOptions : JigPromptGeometryOptions
    {
        public JigPromptDistanceOptions(string message) : base(message) { }
        public virtual double DefaultValue { get; set; }
    }
    public class JigPromptAngleOptions : JigPromptGeometryOptions
    {
        public JigPromptAngleOptions(string message) : base(message) { }
        public virtual double DefaultValue { get; set; }
    }

    /// <summary>The acquire calls a Sampler makes; each reads the next input line through the editor.</summary>
    public abstract class JigPrompts
    {
        public abstract PromptPointResult AcquirePoint(JigPromptPointOptions options);
        public abstract PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options);
        public abstract PromptDoubleResult AcquireAngle(JigPromptAngleOptions options);
    }

    sealed class EditorJigPrompts : JigPrompts
    {
        readonly Editor ed;
        internal PromptResult Last;
        internal EditorJigPrompts(Editor ed) { this.ed = ed; }
        public override PromptPointResult AcquirePoint(JigPromptPointOptions o) { var r = ed.AcquirePoint(o); Last = r; return r; }
        public override PromptDoubleResult AcquireDistance(JigPromptDistanceOptions o) { var r = ed.AcquireNumber(o, o.DefaultValue, false); Last = r; return r; }
        public override PromptDoubleResult AcquireAngle(JigPromptAngleOptions o) { var r = ed.AcquireNumber(o, o.DefaultValue, true); Last = r; return r; }
    }
}
