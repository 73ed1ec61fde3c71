// Stand-in for AutoCAD's Autodesk.AutoCAD.EditorInput prompt options, results, keywords and selection sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Error = -5001, Cancel = -5002, None = 5000, Modeless = 5027, Other = 5028, Keyword = -5005, OK = 5100 }

    [Flags]
    public enum UserInputControls
    {
        /// <summary>
        /// Only some of AutoCAD's UserInputControls flags are defined in this stub, so the other
        /// members that AutoCAD offers cannot be set here.
        /// </summary>
        GovernedByUCSDetect = 1, NullResponseAccepted = 2, NoNegativeResponseAccepted = 4, NoZeroResponseAccepted = 8,
        Accept3dCoordinates = 0x80, AcceptOtherInputString = 0x800, GovernedByOrthoMode = 0x1000, UseBasePointElevation = 0x4000,
    }

    public class KeywordCollection : IEnumerable
    {
        readonly List<string> names = new List<string>();
        public virtual void Add(string globalName) => names.Add(globalName);
        public virtual IEnumerator GetEnumerator() => names.GetEnumerator();
        internal int Count => names.Count;
        /// <summary>The keyword that the input names: the whole name or a unique start of it, ignoring case.</summary>
        internal string Match(string input)
        {
            var exact = names.FirstOrDefault(n => n.Equals(input, StringComparison.OrdinalIgnoreCase));
            if (exact != null || input.Length == 0) return exact;
            var starts = names.Where(n => n.StartsWith(input, StringComparison.OrdinalIgnoreCase)).ToList();
            return starts.Count == 1 ? starts[0] : null;
        }
        /// <summary>The keyword that Enter takes.</summary>
        public virtual string Default { get; set; }
        internal string Display => (names.Count == 0 ? "" : " [" + string.Join("/", names) + "]") + (Default == null ? "" : " <" + Default + ">");
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public virtual string Message { get; set; }
        public virtual KeywordCollection Keywords { get; } = new KeywordCollection();
        /// <summary>
        /// This stub drops leading line breaks from the message, whereas AutoCAD prints them so
        /// that the prompt starts on a fresh command line.
        /// </summary>
        internal string Text => (Message ?? "").TrimStart('\n', '\r') + Keywords.Display + ": ";
    }

    public class PromptEditorOptions : PromptOptions { protected PromptEditorOptions(string message) : base(message) { } }

    public class PromptPointOptions : PromptEditorOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public virtual Point3d BasePoint { get; set; }
        public virtual bool UseBasePoint { get; set; }
        public virtual bool UseDashedLine { get; set; }
        public virtual bool AllowNone { get; set; }
    }

    public class PromptKeywordOptions : PromptEditorOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public virtual bool AllowNone { get; set; }
    }

    public class PromptNumericalOptions : PromptEditorOptions
    {
        protected PromptNumericalOptions(string message) : base(message) { }
        public virtual bool AllowNone { get; set; }
        public virtual bool AllowZero { get; set; } = true;
        public virtual bool AllowNegative { get; set; } = true;
    }

    public class PromptDoubleOptions : PromptNumericalOptions { public PromptDoubleOptions(string message) : base(message) { } }

    public class PromptEntityOptions : PromptEditorOptions
    {
        internal readonly List<(Type type, bool match)> Allowed = new List<(Type, bool)>();
        internal string RejectMessage = "Invalid selection.";
        public PromptEntityOptions(string message) : base(message) { }
        public virtual bool AllowNone { get; set; }
        public virtual void SetRejectMessage(string message) => RejectMessage = message;
        /// <summary>
        /// This stub accepts calls in any order, unlike AutoCAD, which throws when AddAllowedClass
        /// is called before SetRejectMessage.
        /// </summary>
        public virtual void AddAllowedClass(Type type, bool match) => Allowed.Add((type, match));
        internal bool Accepts(Type t) => Allowed.Count == 0 || Allowed.Any(a => a.match ? t == a.type : a.type.IsAssignableFrom(t));
    }

    public class PromptSelectionOptions : PromptOptions
    {
        public PromptSelectionOptions() : base("Select objects") { }
        public virtual string MessageForAdding { get => Message; set => Message = value; }
        public virtual bool AllowDuplicates { get; set; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult; }
        public virtual PromptStatus Status { get; }
        public virtual string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string s, Point3d value) : base(status, s) { Value = value; }
        public virtual Point3d Value { get; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string s, double value) : base(status, s) { Value = value; }
        public virtual double Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string s, ObjectId id, Point3d picked) : base(status, s) { ObjectId = id; PickedPoint = picked; }
        public virtual ObjectId ObjectId { get; }
        public virtual Point3d PickedPoint { get; }
    }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status, null) { Value = value; }
        public virtual SelectionSet Value { get; }
    }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public virtual ObjectId ObjectId { get; }
    }

    public abstract class SelectionSet : IEnumerable, ICollection, IDisposable
    {
        public virtual int Count => Items.Length;
        public virtual SelectedObject this[int index] => Items[index];
        public virtual ObjectId[] GetObjectIds() => Items.Select(i => i.ObjectId).ToArray();
        public virtual IEnumerator GetEnumerator() => Items.GetEnumerator();
        void ICollection.CopyTo(Array a, int i) => Items.CopyTo(a, i);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => Items;
        /// <summary>
        /// Dispose frees nothing in this stub, so the set can still be read afterwards, unlike
        /// AutoCAD, where disposing releases the underlying native selection set.
        /// </summary>
        public void Dispose() { }
        internal abstract SelectedObject[] Items { get; }
    }

    /// <summary>The selection set of the stand-in: the picked or filtered objects in order.</summary>
    sealed class IdSelectionSet : SelectionSet
    {
        readonly SelectedObject[] items;
        internal IdSelectionSet(IEnumerable<ObjectId> ids) { items = ids.Select(i => new SelectedObject(i)).ToArray(); }
        internal override SelectedObject[] Items => items;
    }

    public sealed class SelectionFilter
    {
        public SelectionFilter(TypedValue[] value) { Value = value; }
        internal TypedValue[] Value { get; }
    }

    public class InputPointContext
    {
        internal InputPointContext(Point3d p) { ComputedPoint = p; }
        public virtual Point3d ComputedPoint { get; }
    }

    public class PointMonitorEventArgs : EventArgs
    {
        internal PointMonitorEventArgs(InputPointContext context) { Context = context; }
        public virtual InputPointContext Context { get; }
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    /// <summary>While it lives, the given form is hidden so the user can pick in the drawing (a modal form is made
    /// transparent instead, as hiding it would end its dialog).</summary>
    public sealed class EditorUserInteraction : IDisposable
    {
        readonly System.Windows.Forms.Control form;
        readonly double opacity;
        internal EditorUserInteraction(System.Windows.Forms.Control form)
        {
            this.form = form;
            if (form is System.Windows.Forms.Form f && f.Modal) { opacity = f.Opacity; f.Opacity = 0; }
            else if (form != null) form.Visible = false;
        }
        public void Dispose()
        {
            if (form == null || form.IsDisposed) return;
            if (form is System.Windows.Forms.Form f && f.Modal) f.Opacity = opacity; else form.Visible = true;
        }
    }

    public static class EditorExtension
    {
        public static EditorUserInteraction StartUserInteraction(this Editor ed, System.Windows.Forms.Control modalForm) => ed.StartUserInteraction(modalForm);
    }
}
