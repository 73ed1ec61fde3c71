// Stand-in for AutoCAD's Autodesk.AutoCAD.Runtime command registration (CommandMethod, ExtensionApplication) and
// its exception type, the units converter, plus the host's input/output channel (HostIO) that the editor and dialogs read from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("acad")]

namespace Autodesk.AutoCAD.Runtime
{
    [Flags] public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4 }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(null, globalName, null, CommandFlags.Modal, null, null, null) { }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(groupName, globalName, null, flags, null, null, null) { }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags, string helpFileName, string helpTopic) : this(groupName, globalName, null, flags, null, helpFileName, helpTopic) { }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags, Type contextMenuExtensionType, string helpFileName, string helpTopic)
        { GroupName = groupName; GlobalName = globalName; LocalizedNameId = localizedNameId; Flags = flags; ContextMenuExtensionType = contextMenuExtensionType; HelpFileName = helpFileName; HelpTopic = helpTopic; }
        public string GroupName { get; set; }
        public string GlobalName { get; set; }
        public string LocalizedNameId { get; set; }
        public CommandFlags Flags { get; set; }
        public Type ContextMenuExtensionType { get; set; }
        public string HelpFileName { get; set; }
        public string HelpTopic { get; set; }
        public string TopicId { get; set; }
        public string NavigationId { get; set; }
        public string NavigationID { get => NavigationId; set => NavigationId = value; }
        public string DisplayName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type t) { Type = t; }
        public Type Type { get; }
    }

    public interface IExtensionApplication { void Initialize(); void Terminate(); }

    public enum ErrorStatus { OK = 0, InvalidInput = 5, NotApplicable = 3, NoDocument = 9, NotInPaperspace = 61, InvalidFilter = 103,
        AlreadyInDb = 200, BadDxfSequence, DuplicateRecordName, FileNotFound, HandleInUse, InvalidObjectId, IsReadOnly, KeyNotFound, NoActiveTransactions,
        NoDatabase, NotOpenForRead, NotOpenForWrite, NotTopTransaction, NullObjectId, NullObjectPointer, OnLockedLayer, TransactionEnded, UndefinedLineType,
        UnknownHandle, WasErased, WasOpenedForWrite, WrongDatabase, WrongObjectType }

    public static class UnitsConverter
    {
        /// <summary>Metres in one unit of each UnitsValue (by its number); Undefined converts unchanged.</summary>
        static readonly double[] metres = { 1, 0.0254, 0.3048, 1609.344, 1e-3, 1e-2, 1, 1e3, 2.54e-8, 2.54e-5, 0.9144, 1e-10, 1e-9, 1e-6, 0.1, 10, 100, 1e9, 1.495978707e11, 9.4607304725808e15, 3.0856775814913673e16 };
        /// <summary>The factor that turns a length in <paramref name="from"/> units into <paramref name="to"/> units.</summary>
        public static double GetConversionFactor(DatabaseServices.UnitsValue from, DatabaseServices.UnitsValue to)
            => from == DatabaseServices.UnitsValue.Undefined || to == DatabaseServices.UnitsValue.Undefined ? 1.0 : metres[(int)from] / metres[(int)to];
    }

    public class Exception : System.Exception
    {
        public Exception() : this(ErrorStatus.OK) { }
        public Exception(ErrorStatus errorStatus) : base(errorStatus.ToString()) { ErrorStatus = errorStatus; }
        public Exception(ErrorStatus errorStatus, string message) : base(message) { ErrorStatus = errorStatus; }
        public ErrorStatus ErrorStatus { get; }
    }

    /// <summary>The host's console: where prompts read their answers and where messages go.</summary>
    internal static class HostIO
    {
        internal static TextWriter Out = Console.Out;
        /// <summary>Next input line, or null at the end of input.</summary>
        internal static Func<string> ReadLine = Console.ReadLine;
        /// <summary>Next input line without taking it, or null at the end of input.</summary>
        internal static Func<string> PeekLine = () => null;
        /// <summary>Set when a prompt is cancelled (ESC or end of input) inside the running command.</summary>
        internal static bool Cancelled;
        /// <summary>Whether answers are written after their prompts (not when a person types them at a terminal).</summary>
        internal static bool Echo = true;
        /// <summary>What the last jig drew (DrawRecorder lines) and what the last Regen drew.</summary>
        internal static List<string> LastDrag = new List<string>(), LastRegen = new List<string>();

        /// <summary>Writes the prompt, reads the answer and echoes it, as a transcript of the session.</summary>
        internal static string Ask(string prompt)
        {
            Out.Write(prompt);
            var line = ReadLine();
            if (Echo || line == null) Out.WriteLine(line ?? "");
            if (line == null || line.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase)) { Cancelled = true; Out.WriteLine("*Cancel*"); return null; }
            return line.Trim();
        }
    }
}
