using System;
using System.ComponentModel;
using System.Drawing.Design;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.Internal;


namespace SPDS.NET.Entities
{
	/// <summary>
	/// Property-grid editor for the leader's text list. It opens the framework's string collection
	/// editor, then writes the result into the selected polyline's XData.
	/// </summary>
	public class StringEditorClass : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The type is loaded late by its assembly-qualified name and called through dynamic,
			// so there is no compile-time reference to System.Design.
			var type = Type.GetType("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");

			// Create instance of collectioneditor
			dynamic editor = Activator.CreateInstance(type, typeof(UITypeEditor));

			// Show editor
			dynamic res = editor.EditValue(context, provider, value);

			// Get the Active Document and the Editor instances
			Document doc = Application.DocumentManager.MdiActiveDocument;
			Editor ed = doc.Editor;

			bool docWasModified = false;

			try
			{
				// Lock the document before we perform any updates
				using (doc.LockDocument())
				{
					// Start a transaction
					using (Transaction tr = doc.TransactionManager.StartOpenCloseTransaction())
					{
						// Get the implied selection
						PromptSelectionResult res2 = ed.SelectImplied();
						// The new texts are written only when exactly one object is selected.
						// Otherwise the edited value is returned but nothing is stored.
						if (res2.Value != null && res2.Value.Count == 1)
						{
							// Get the selected object and, if it is a polyline
							// carrying leader data, store the edited texts in it

							Entity ent = (Entity)tr.GetObject(res2.Value[0].ObjectId, OpenMode.ForRead, false, true);

							if (ent is Polyline)
							{
								var pline = (Polyline)ent;

								// docWasModified records whether this code upgraded the open, so
								// the polyline is downgraded only in that case.
								if (!pline.IsWriteEnabled)
								{
									docWasModified = true;
									pline.UpgradeOpen();
								}

								MultiTextLeaderClass _pline;

								if (XDataClass.XDataRead<MultiTextLeaderClass>(pline, out _pline))
								{
									_pline.Texts = res;
									XDataClass.XDataUpdate<MultiTextLeaderClass>(pline, _pline);
									// Marking the graphics modified makes the entity redraw with
									// the new texts.
									pline.RecordGraphicsModified(true);
								}

								if (docWasModified)
								{
									pline.DowngradeOpen();
								}
							}
						}

						if (res2.Value != null)
							res2.Value.Dispose();

						// Commit the changes and dispose of the transaction
						tr.Commit();
					}
				}
			}
			catch
			{
			}

			// Runs even when the update failed, since any exception inside the try is swallowed.
			Utils.FlushGraphics();

			return res;
		}

	}

}
