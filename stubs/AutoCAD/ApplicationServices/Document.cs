// Stand-in for AutoCAD's open drawings: Document, DocumentCollection, DocumentLock, DocumentWindow and the command
// and system-variable event types of Autodesk.AutoCAD.ApplicationServices.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// AutoCAD's LockDocument can refuse a lock with a lock-violation error; this stub grants every
    /// lock and never reads promptIfFails.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName) { GlobalCommandName = globalCommandName; }
        public virtual string GlobalCommandName { get; }
    }

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public virtual Document Document { get; }
    }

    public class SystemVariableChangedEventArgs : EventArgs
    {
        public SystemVariableChangedEventArgs(string name) { Name = name; }
        public virtual string Name { get; }
    }

    public enum DocumentLockMode { NotLocked = 0, Write = 1, ProtectedAutoWrite = 2, Read = 4, ExclusiveWrite = 8, AutoWrite = 16 }

    /// <summary>Holds the document locked until disposed; locks nest.</summary>
    public sealed class DocumentLock : IDisposable
    {
        readonly Document doc;
        internal DocumentLock(Document doc, DocumentLockMode mode, string globalCommandName) { this.doc = doc; Mode = mode; CommandName = globalCommandName; doc.Locks.Add(this); }
        internal DocumentLockMode Mode { get; }
        internal string CommandName { get; }
        public void Dispose() => doc.Locks.Remove(this);
    }

    public class DocumentWindow : Windows.Window { }

    public sealed class Document : DisposableWrapper
    {
        readonly Editor editor;
        internal readonly List<DocumentLock> Locks = new List<DocumentLock>();

        internal Document(Database db, string name) { Database = db; Name = name; editor = new Editor(this); Window = new DocumentWindow(); }

        public Database Database { get; }
        public Editor Editor => editor;
        /// <summary>
        /// Internal in this stub, whereas AutoCAD's Document.Name is public.
        /// </summary>
        internal string Name { get; }
        /// <summary>Global name of the running command, "" at the command prompt.</summary>
        public string CommandInProgress { get; internal set; } = "";
        /// <summary>The database's own transaction manager, which for a document's database is the application one.</summary>
        public TransactionManager TransactionManager => (TransactionManager)Database.TransactionManager;
        public DocumentWindow Window { get; }

        public DocumentLock LockDocument() => new DocumentLock(this, DocumentLockMode.Write, CommandInProgress);
        public DocumentLock LockDocument(DocumentLockMode lockMode, string globalCommandName, string localCommandName, bool promptIfFails)
            => new DocumentLock(this, lockMode, globalCommandName ?? localCommandName ?? CommandInProgress);

        public event CommandEventHandler CommandWillStart, CommandEnded, CommandCancelled, CommandFailed;

        internal void OnCommandWillStart(string name) { CommandInProgress = name; CommandWillStart?.Invoke(this, new CommandEventArgs(name)); }
        internal void OnCommandEnded(string name) { try { CommandEnded?.Invoke(this, new CommandEventArgs(name)); } finally { CommandInProgress = ""; } }
        internal void OnCommandCancelled(string name) { try { CommandCancelled?.Invoke(this, new CommandEventArgs(name)); } finally { CommandInProgress = ""; } }
        internal void OnCommandFailed(string name) { try { CommandFailed?.Invoke(this, new CommandEventArgs(name)); } finally { CommandInProgress = ""; } }
    }

    public sealed class DocumentCollection : IEnumerable
    {
        readonly List<Document> docs = new List<Document>();
        Document active;

        public event DocumentCollectionEventHandler DocumentCreated, DocumentToBeDestroyed;

        public Document MdiActiveDocument
        {
            get => active;
            set { if (value != null && !docs.Contains(value)) throw new Runtime.Exception(ErrorStatus.InvalidInput, "not an open document"); active = value; if (value != null) HostApplicationServices.WorkingDatabase = value.Database; }
        }
        public IEnumerator GetEnumerator() => docs.ToArray().GetEnumerator();

        /// <summary>Opens a new drawing on the given database, makes it current and raises DocumentCreated.</summary>
        internal Document Add(Database db)
        {
            var doc = new Document(db, "Drawing" + (docs.Count + 1) + ".dwg");
            docs.Add(doc);
            MdiActiveDocument = doc;
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            return doc;
        }

        /// <summary>Raises DocumentToBeDestroyed, then closes the drawing.</summary>
        internal void Close(Document doc)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(doc));
            docs.Remove(doc);
            MdiActiveDocument = docs.Count > 0 ? docs[docs.Count - 1] : null;
            doc.Dispose();
        }
    }
}
