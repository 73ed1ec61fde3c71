
/*
 * Handles the grip on axis-line marker 2. A hot click opens a context menu, and drawing paints a
 * downward triangle. OnHotGrip opens the clicked entity. If it is a Polyline whose axis-line
 * extended data reads successfully, it stores the polyline in the pline field and builds the menu
 * from that data. Each menu handler later reopens that stored polyline, changes one field of the
 * read AxisLineClass and writes it back. OnHotGrip must therefore run before any handler fires.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

using Autodesk.AutoCAD.Runtime;

using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using SPDS.NET.Entities;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities {
	/// <summary>
	/// класс для точек маркеров 2  и 3
	/// </summary>
	public class AxisLineMarker2SelectGripClass : AxisLineGripClass {
		/// <summary>
		/// Polyline from the last hot grip. The click handlers read its ObjectId, so they need it
		/// set; if it is null they throw.
		/// </summary>
		Polyline pline;

		/// <summary>
		/// Passes the point and type to the base and also assigns them to GripPoint and PointType,
		/// which ViewportDraw and the menu placement read.
		/// </summary>
		public AxisLineMarker2SelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type) {
			GripPoint = _point;
			PointType = _type;
		}
		/// <summary>
		/// contextFlags is not used. The menu appears only when the entity is a Polyline and
		/// XDataRead succeeds; otherwise nothing is shown, but the same return value is given.
		/// </summary>
		public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags) {
			// The current database
			Entity newEnt;
			Database db = Application.DocumentManager.MdiActiveDocument.Database;
			using (OpenCloseTransaction trans = new OpenCloseTransaction()) {
				newEnt = (Entity)trans.GetObject(_entid, OpenMode.ForWrite); ;
				trans.Commit();
			}
      if (newEnt is Polyline) {
        pline = (Polyline)newEnt;
        AxisLineClass _entityClass = new AxisLineClass();
				if (XDataClass.XDataRead(pline, out _entityClass)) {

          ContextMenuStrip _oMenu = new ContextMenuStrip(); // создаем меню

          ToolStripMenuItem _oMenuItem = new ToolStripMenuItem();
          // Parent item whose drop-down holds the two type choices.
          _oMenuItem.Text = MainClass.lang.Axis.MarkerType; // MarkerType "Тип маркера";
          _oMenu.Items.Add(_oMenuItem);
          // 1
          ToolStripMenuItem _oItem1 = new ToolStripMenuItem();
          _oItem1.Text = MainClass.lang.Axis.Type1; // Type1 "Тип 1";
          _oItem1.Click += new EventHandler(item_type1_click);
          // Type2 is the stored marker-2 type: 0 checks the first choice and 1 checks the second;
          // any other value leaves both unchecked.
          if (_entityClass.Type2 == 0) _oItem1.Checked = true;
          _oMenuItem.DropDownItems.Add(_oItem1);
          // 2
          ToolStripMenuItem _oItem2 = new ToolStripMenuItem();
          _oItem2.Text = MainClass.lang.Axis.Type2; // Type2 "Тип 2";
          _oItem2.Click += new EventHandler(item_type2_click);
          if (_entityClass.Type2 == 1) _oItem2.Checked = true;
          _oMenuItem.DropDownItems.Add(_oItem2);

          // удаление маркера
          if (!_entityClass.Marker3) {
            ToolStripMenuItem _oItem2a = new ToolStripMenuItem();
            _oItem2a.Text = MainClass.lang.Axis.DeleteMarker; // DeleteMarker "Удалить маркер";
            _oItem2a.Click += new EventHandler(item_markerdelete_click);
            _oMenu.Items.Add(_oItem2a);
          }

          Autodesk.AutoCAD.ApplicationServices.Document _doc = Application.DocumentManager.MdiActiveDocument;
          // Converts the grip's drawing point to screen coordinates in the current viewport
          // (CVPORT), then shifts it by the document window's device-independent location plus
          // fixed offsets so the menu opens beside the grip.
          System.Windows.Point _mousePos = _doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
          _mousePos.Offset(_doc.Window.DeviceIndependentLocation.X + 15, _doc.Window.DeviceIndependentLocation.Y + 38);
          _oMenu.Show(Convert.ToInt32(_mousePos.X), Convert.ToInt32(_mousePos.Y));
          int _x = Convert.ToInt32(_mousePos.X);
          int _y = Convert.ToInt32(_mousePos.Y);
          _oMenu.Show(new System.Drawing.Point(_x, _y));

        }

      }
			// The grip leaves the hot state and returns to warm whether or not a menu was shown.
			return GripData.ReturnValue.GripHotToWarm;
		}
		/// <summary>
		/// Gets two point sets from GripTriangleDown around GripPoint at the given pixel size and
		/// draws them filled. It then sets fill to FillNever and draws them again in
		/// ConstantClass.BorderColor, so the second pass adds only outlines. Returning true reports
		/// that the grip was drawn here.
		/// </summary>
		public override bool ViewportDraw(ViewportDraw _wd, Autodesk.AutoCAD.DatabaseServices.ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels) {

			Point3dCollection _pnts1 = new Point3dCollection();
			Point3dCollection _pnts2 = new Point3dCollection();
			GripGeometryClass.GripTriangleDown(_wd, _entid, _gripSizeInPixels, GripPoint, out _pnts1, out _pnts2);

			_wd.SubEntityTraits.FillType = FillType.FillAlways;
			_wd.Geometry.Polygon(_pnts1);
			_wd.Geometry.Polygon(_pnts2);

			_wd.SubEntityTraits.FillType = FillType.FillNever;
			_wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
			_wd.Geometry.Polygon(_pnts1);
			_wd.Geometry.Polygon(_pnts2);

			return true;
		}
		/// <summary>
		/// Sets marker 2 to type 0. It locks the document because a menu click arrives outside a
		/// command, then reopens the stored polyline for write. It rewrites the axis-line data only
		/// when the data key is present and the read succeeds; the transaction commits either way.
		/// </summary>
		private void item_type1_click(object sender, EventArgs e) {
			AxisLineClass _entityClass = new AxisLineClass();
			Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database _db = _doc.Database;
			Editor ed = _doc.Editor;
			using (_doc.LockDocument()) {
				using (OpenCloseTransaction _tr = new OpenCloseTransaction()) {
					Polyline _pline = (Polyline)_tr.GetObject(pline.ObjectId, OpenMode.ForWrite);

					if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(_pline, out _entityClass)) {
						_entityClass.Type2 = 0;
            XDataClass.XDataUpdate(ref _pline, _entityClass);
					}
					_tr.Commit();
				}
			}
		}
		/// <summary>
		/// Same sequence as item_type1_click, but it stores 1 in Type2.
		/// </summary>
		private void item_type2_click(object sender, EventArgs e) {
			AxisLineClass _entityClass = new AxisLineClass();
			Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database _db = _doc.Database;
			Editor ed = _doc.Editor;
			using (_doc.LockDocument()) {
				using (OpenCloseTransaction _tr = new OpenCloseTransaction()) {
					Polyline _pline = (Polyline)_tr.GetObject(pline.ObjectId, OpenMode.ForWrite);

					if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(_pline, out _entityClass)) {
						_entityClass.Type2 = 1;
						XDataClass.XDataUpdate(ref _pline, _entityClass);
					}
					_tr.Commit();
				}
			}
		}
		/// <summary>
		/// Clears Marker2 in the stored axis-line data, using the same lock, write transaction and
		/// read-then-update steps as the type handlers.
		/// </summary>
		private void item_markerdelete_click(object sender, EventArgs e) {
			AxisLineClass _entityClass = new AxisLineClass();
			Autodesk.AutoCAD.ApplicationServices.Document _doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			Database _db = _doc.Database;
			Editor ed = _doc.Editor;
			using (_doc.LockDocument()) {
				using (OpenCloseTransaction _tr = new OpenCloseTransaction()) {
					Polyline _pline = (Polyline)_tr.GetObject(pline.ObjectId, OpenMode.ForWrite);

					if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(_pline, out _entityClass)) {
						_entityClass.Marker2 = false;
						XDataClass.XDataUpdate(ref _pline, _entityClass);
					}
					_tr.Commit();
				}
			}
		}
	}
}
