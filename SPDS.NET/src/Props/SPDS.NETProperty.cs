/*
 * Adds three rows to the AutoCAD Properties palette through the OPM dynamic property COM
 * interfaces. Each row is offered only for lightweight polylines that carry the matching SPDS
 * extended data. Every class follows one path. IsPropertyEnabled needs an active document, an
 * AcDbPolyline and a positive XDataClass check. GetCurrentValueData tries each data class in a
 * fixed order and returns a field from the first one that reads. SetCurrentValueData reads the
 * same way, changes that field, writes it back with XDataUpdate and then regenerates the entity.
 * The rows are the marker text of axis lines and arcs, the arrow type of four leader kinds picked
 * from a list, and the dimension offset of axis grids, split into digital and alphabetic marking.
 */
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.DatabaseServices;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Props
{
	#region NameMarker
	/// <summary>
	/// The identifier in this attribute is the same one GetGUID returns, so COM registration and
	/// the palette refer to one property.
	/// </summary>
	[Guid("7468A985-75D0-4EFB-8C63-669A0F75DCE6")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.NameMarker")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ComVisible(true)]
	public class SPDSPropNameMarkerClass : IDynamicProperty2, ICategorizeProperties
	{
		/// <summary>
		/// Holds the sink handed over by Connect; Disconnect sets it back to null.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink;

		/// <summary>
		/// Returns the same identifier as the class Guid attribute.
		/// </summary>
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("7468A985-75D0-4EFB-8C63-669A0F75DCE6");
		}

		public void GetDisplayName(out string szName)
		{
			// The label comes from the loaded language resources, so it follows the interface
			// language.
			szName = MainClass.lang.Props.NameMarker;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// The value is a string: the getter hands back the marker's Name text and the setter
			// stores varData.ToString().
			varType = (ushort)VarEnum.VT_BSTR;
		}

		public void IsPropertyEnabled(Object pUnk, out int bEnabled)
		{
			// Starts hidden, so every early return below leaves the row off the palette; only the
			// XData test at the end can switch it on.
			bEnabled = 0;
			// Если нет объекта ничего неделаем
			if (pUnk == null) return;
			// Получаем активный документ
			Document doc = acadApp.DocumentManager.MdiActiveDocument;
			// Если документ не найден ничего неделаем
			if (doc == null) return;
			// A COM object that is not an AcadEntity makes this cast throw rather than return.
			AcadEntity entity = (AcadEntity)pUnk;
			// Если это не многолиния (полилиния) ничего неделаем
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);
			// Определяем для какого типа объекта открыт SPDS PropertyManager
			EntityTypeEnum[] entTypes = {
                    EntityTypeEnum.AxisLine,
                    EntityTypeEnum.AxisArc
                };
			// The row shows only when the polyline carries XData for one of the two axis kinds;
			// any other polyline keeps bEnabled at 0.
			bool isXDataExist = XDataClass.IsEntHasAnyXData(id, entTypes);
			bEnabled = isXDataExist ? 1 : 0;
		}

		public void GetDescription(out string szName)
		{
			// An empty description is given for this row.
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			// Zero means the value can be edited in the palette.
			bReadonly = 0;
		}

		public void GetCurrentValueName(out string szName)
		{
			// No separate value name is given; the text itself comes from GetCurrentValueData.
			szName = null;
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid goes to category 0.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// Both propcat and lcid are ignored; every category gets the application name from the
			// language resources.
			categoryName = MainClass.lang.Props.App;
		}
		public void Connect(Object pSink)
		{
			// The sink must implement IDynamicPropertyNotify2, or this cast throws.
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void GetCurrentValueData(Object pUnk, ref Object pVarData)
		{
			// Если нет объекта кипевуха возвращаем null
			if (pUnk == null)
			{
				// With no object the palette receives null as the value.
				pVarData = null;
				// Leaving here skips the document and type checks, which would need an object to
				// test.
				return;
			}
			// Получаем активный документ
			Document doc = acadApp.DocumentManager.MdiActiveDocument;
			// Если документ не найден возвращаем null
			if (doc == null) return;
			// Если это не многолиния (полилиния) возвращаем null
			AcadEntity entity = (AcadEntity)pUnk;
			// When there is no document or the entity is not a polyline, pVarData keeps whatever
			// the caller passed in, unlike the null-object branch above.
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);

			// Получаем текст маркера осевой линии
			try
			{
                // Axis line data is tried first, so if it reads, the arc data is never consulted.
                AxisLineClass result;
                // The returned flag tells whether this entity holds data of the requested class;
                // result is used only when it is true.
                bool xdataRead = XDataClass.XDataRead<AxisLineClass>(id, out result);
                if (xdataRead)
                {
                    // The marker text is the Name of Text0.
                    pVarData = result.Text0.Name;
                    return;
                }

                // Falls back to axis arc data when no axis line data was found.
                AxisArcClass axisArc;
                xdataRead = XDataClass.XDataRead<AxisArcClass>(id, out axisArc);
                if (xdataRead)
                {
                    // If neither class reads, pVarData is left as passed in.
                    pVarData = axisArc.Text0.Name;
                }
            }
			catch
			{
				// Any exception during the read gives the palette a null value.
				pVarData = null;
			}
		}

		public void SetCurrentValueData(Object pUnk, Object varData)
		{
			// Если нет объекта просто вертаемся
			if (pUnk == null) return;
			// Если это не многолиния (полилиния) ничего неделаем
			AcadEntity entity = (AcadEntity)pUnk;
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);
			// Any failed read or write is swallowed by the empty catch. The finally block still
			// regenerates the entity, so the drawing is redrawn from whatever XData it now holds.
			try
			{
				// Считываем xdata объекта
                AxisLineClass result;
                // The same order as the getter: axis line first, then axis arc. Whatever comes in
                // is turned into text, for example a boxed 5 becomes "5".
                bool xdataRead = XDataClass.XDataRead<AxisLineClass>(id, out result);
                if (xdataRead)
                {
                    // Присваиваем значение Name для текста маркера вывода осевой линии
                    result.Text0.Name = varData.ToString();
                    // Обновляем данные для осевой линии
                    XDataClass.XDataUpdate<AxisLineClass>(id, result);
                    // Returning from inside try still runs the finally block, so the regeneration
                    // happens on this path too.
                    return;
                }

                AxisArcClass axisArc;
                xdataRead = XDataClass.XDataRead<AxisArcClass>(id, out axisArc);
                if (xdataRead)
                {
                    // Присваиваем значение Name для текста маркера вывода осевой линии
                    axisArc.Text0.Name = varData.ToString();
                    // Обновляем данные для осевой линии
                    XDataClass.XDataUpdate<AxisArcClass>(id, axisArc);
                }
            }
			catch (System.Exception)
			{
			}
			finally
			{
				// Вызываем регенерацию объекта
				Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
			}
		}

		/// <summary>
		/// Drops the sink given to Connect.
		/// </summary>
		public void Disconnect()
		{
			m_pSink = null;
		}

		/// <summary>
		/// These explicit interface members forward to the public methods, so a call through either
		/// route gives the same result.
		/// </summary>
		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		void IDynamicProperty2.GetDescription(out string description)
		{
			this.GetDescription(out description);
		}

		void IDynamicProperty2.GetCurrentValueName(out string name)
		{
			this.GetCurrentValueName(out name);
		}

		void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
		{
			this.GetCurrentValueData(pUnk, ref varData);
		}

		void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			this.GetCategoryName(propcat, lcid, out categoryName);
		}
	}
	#endregion
	#region SymbolType
	/// <summary>
	/// The identifier in this attribute is the same one GetGUID returns.
	/// </summary>
	[Guid("7F3F730B-D92E-4B85-A032-F75CBF105BD3")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.SymbolType")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ComVisible(true)]
	public class SPDSPropSymbolTypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
	{
		/// <summary>
		/// Holds the sink handed over by Connect until Disconnect clears it.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink;
		/// <summary>
		/// Set by GetCurrentValueData to the arrow type just read, as an int.
		/// </summary>
		private int _index = 0;
		/// <summary>
		/// Arrow type names for the drop-down list, built on the first IsPropertyEnabled call and
		/// kept for the life of the instance.
		/// </summary>
		private string[] _items = null;

		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("7F3F730B-D92E-4B85-A032-F75CBF105BD3");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.SymbolType;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// Together with IDynamicEnumProperty the value is presented as a fixed list;
			// GetNumPropertyValues, GetPropValueName and GetPropValueData supply its entries.
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void IsPropertyEnabled(Object pUnk, out int bEnabled)
		{
			bEnabled = 0;
			// Если нет объекта ничего неделаем
			if (pUnk == null) return;
			// Получаем активный документ
			Document doc = acadApp.DocumentManager.MdiActiveDocument;
			// Если документ не найден ничего неделаем
			if (doc == null) return;
			// Если это не многолиния (полилиния) ничего неделаем
			AcadEntity entity = (AcadEntity)pUnk;
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);
			// Определяем для какого типа объекта открыт SPDS PropertyManager
			EntityTypeEnum[] entTypes = {
                    EntityTypeEnum.ChainLeader,
                    EntityTypeEnum.CrestedLeader,
                    EntityTypeEnum.MultiTextLeader,
                    EntityTypeEnum.PositionalLeader
                };
			// Shown only for polylines holding XData of one of the four leader kinds.
			bool isXDataExist = XDataClass.IsEntHasAnyXData(id, entTypes);
			bEnabled = isXDataExist ? 1 : 0;
			// Доступные типы выносок
			if (_items == null)
			{
				// Eight entries at positions 0 to 7, in exactly the order assigned below.
				_items = new string[8];
				_items[0] = SupportClass.ArrowTypeToString(ArrowEnum.None);
				_items[1] = SupportClass.ArrowTypeToString(ArrowEnum.HalfArrow);
				_items[2] = SupportClass.ArrowTypeToString(ArrowEnum.Point);
				_items[3] = SupportClass.ArrowTypeToString(ArrowEnum.Resection);
				_items[4] = SupportClass.ArrowTypeToString(ArrowEnum.Angle);
				_items[5] = SupportClass.ArrowTypeToString(ArrowEnum.Arrow);
				_items[6] = SupportClass.ArrowTypeToString(ArrowEnum.OpenArrow);
				_items[7] = SupportClass.ArrowTypeToString(ArrowEnum.CloseArrow);
			}
		}

		public void GetDescription(out string szName)
		{
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		public void GetNumPropertyValues(out int numValues)
		{
			// Reports 0 entries until IsPropertyEnabled has built the list, then 8.
			numValues = this._items == null ? 0 : this._items.Length;
		}

		public void GetPropValueData(int i, ref object valueData)
		{
			// The value data for entry i is the position i itself. For example, picking the entry
			// at position 5 hands 5 to SetCurrentValueData, which casts it to ArrowEnum.
			valueData = i;
		}

		public void GetPropValueName(int i, out string valueName)
		{
			// i must lie between 0 and 7, and the list must already exist; otherwise this indexing
			// throws.
			valueName = this._items[i];
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid goes to category 0.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// Both arguments are ignored; the category is always the application name.
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(Object pSink)
		{
			// The sink must implement IDynamicPropertyNotify2, or this cast throws.
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void GetCurrentValueData(Object pUnk, ref Object pVarData)
		{
			// Получаем активный документ
			Document doc = acadApp.DocumentManager.MdiActiveDocument;
			// Если документ не найден возвращаем null
			if (doc == null) return;
			// Если это не многолиния (полилиния) возвращаем null
			AcadEntity entity = (AcadEntity)pUnk;
			// For a non-polyline or a missing document, pVarData keeps the caller's value.
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId objId = new ObjectId(pl.ObjectID);

			// Получаем тип выноски
			try
			{
                // The leader kinds are tried in a fixed order: chain, crested, multi-text,
                // positional. The first one that reads supplies the arrow type, and the rest are
                // skipped.
                ChainLeaderClass result;
                bool xdataRead = XDataClass.XDataRead(objId, out result);
                if (xdataRead)
                {
                    // The same integer goes to both _index and the palette value.
                    this._index = (int)result.ArrowType;
                    pVarData = (int)result.ArrowType;
                    return;
                }

                CrestedLeaderClass crestedLeader;
                xdataRead = XDataClass.XDataRead(objId, out crestedLeader);
                if (xdataRead)
                {
                    this._index = (int)crestedLeader.ArrowType;
                    pVarData = (int)crestedLeader.ArrowType;
                    return;
                }

                MultiTextLeaderClass multiTextLeader;
                xdataRead = XDataClass.XDataRead(objId, out multiTextLeader);
                if (xdataRead)
                {
                    this._index = (int)multiTextLeader.ArrowType;
                    pVarData = (int)multiTextLeader.ArrowType;
                    return;
                }

                PositionalLeaderClass positionalLeader;
                xdataRead = XDataClass.XDataRead(objId, out positionalLeader);
                if (xdataRead)
                {
                    this._index = (int)positionalLeader.ArrowType;
                    pVarData = (int)positionalLeader.ArrowType;
                }
            }
			catch
			{
				// Any exception while reading gives the palette a null value.
				pVarData = null;
			}
		}

		public void SetCurrentValueData(Object pUnk, Object varData)
		{
			// Если нет объекта просто вертаемся
			if (pUnk == null) return;
			// Если это не многолиния (полилиния) ничего неделаем
			AcadEntity entity = (AcadEntity)pUnk;
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);
			try
			{
				// Считываем xdata объекта
                ChainLeaderClass result;
                // The same four-step order as the getter, so the class that supplied the shown
                // value is the one that gets updated.
                bool xdataRead = XDataClass.XDataRead(id, out result);
                if (xdataRead)
                {
                    // varData must be a boxed int. For example, a boxed 3 becomes ArrowEnum value
                    // 3. A boxed value of another type throws, the empty catch absorbs it, and
                    // nothing is written.
                    result.ArrowType = (ArrowEnum)(int)varData;
                    // Обновляем данные xdata
                    XDataClass.XDataUpdate(id, result);
                    // Returning here still runs the finally block below.
                    return;
                }

                CrestedLeaderClass crestedLeader;
                xdataRead = XDataClass.XDataRead(id, out crestedLeader);
                if (xdataRead)
                {
                    crestedLeader.ArrowType = (ArrowEnum)(int)varData;
                    // Обновляем данные xdata
                    XDataClass.XDataUpdate(id, crestedLeader);
                    return;
                }

                MultiTextLeaderClass multiTextLeader;
                xdataRead = XDataClass.XDataRead(id, out multiTextLeader);
                if (xdataRead)
                {
                    multiTextLeader.ArrowType = (ArrowEnum)(int)varData;
                    // Обновляем данные xdata
                    XDataClass.XDataUpdate(id, multiTextLeader);
                    return;
                }

                PositionalLeaderClass positionalLeader;
                xdataRead = XDataClass.XDataRead(id, out positionalLeader);
                if (xdataRead)
                {
                    positionalLeader.ArrowType = (ArrowEnum)(int)varData;
                    // Обновляем данные xdata
                    XDataClass.XDataUpdate(id, positionalLeader);
                }
            }
			catch (System.Exception)
			{
			}
			finally
			{
				// Вызываем регенерацию объекта
				Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
			}
		}

		/// <summary>
		/// Drops the sink given to Connect.
		/// </summary>
		public void Disconnect()
		{
			m_pSink = null;
		}

		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		void IDynamicProperty2.GetDescription(out string description)
		{
			this.GetDescription(out description);
		}

		void IDynamicProperty2.GetCurrentValueName(out string name)
		{
			this.GetCurrentValueName(out name);
		}

		void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
		{
			this.GetCurrentValueData(pUnk, ref varData);
		}

		/// <summary>
		/// These explicit interface members forward to the public methods above.
		/// </summary>
		void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
		{
			this.GetPropValueName(index, out valueName);
		}

		void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
		{
			this.GetPropValueData(index, ref varData);
		}

		void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			this.GetCategoryName(propcat, lcid, out categoryName);
		}
	}
	#endregion
	#region AxisGridDimOffset
	/// <summary>
	/// This identifier must stay equal to the one returned by GetGUID for the digit kind.
	/// </summary>
	[Guid("1D6C25EA-D136-474F-B280-E3F6C9EE0A83")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.AxisGridDimOffset")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ComVisible(true)]
	public class SPDSPropAxisGridDimOffsetClass : IDynamicProperty2, ICategorizeProperties
	{
		/// <summary>
		/// Fixed at construction. It decides the identifier, the label, and which of the two offset
		/// fields this instance reads and writes.
		/// </summary>
		private readonly AxisGridTypeEnum _axisGridTypeEnum;

		/// <summary>
		/// Each instance is bound to one grid marking kind, and GetGUID returns a separate identifier
		/// for each kind.
		/// </summary>
		public SPDSPropAxisGridDimOffsetClass(AxisGridTypeEnum typeEnum)
		{
			this._axisGridTypeEnum = typeEnum;
		}

		public void GetGUID(out Guid propGUID)
		{
			// A Digital instance reports the identifier ending in A83. Every other kind reports
			// the one ending in A84, so two instances can appear as separate rows.
			propGUID = this._axisGridTypeEnum == AxisGridTypeEnum.Digital
				? new Guid("1D6C25EA-D136-474F-B280-E3F6C9EE0A83")
				: new Guid("1D6C25EA-D136-474F-B280-E3F6C9EE0A84");
		}

		public void GetDisplayName(out string szName)
		{
			// The label is the digital or the alphabetic offset text from the language resources.
			szName = this._axisGridTypeEnum == AxisGridTypeEnum.Digital ? MainClass.lang.Axis.DimOffsetDigt : MainClass.lang.Axis.DimOffsetAlph;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// The value is a double. SetCurrentValueData unboxes varData as double, so a value
			// boxed as another numeric type would not convert.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(Object pUnk, out int bEnabled)
		{
			bEnabled = 0;
			// Если нет объекта ничего неделаем
			if (pUnk == null) return;
			// Получаем активный документ
			Document doc = acadApp.DocumentManager.MdiActiveDocument;
			// Если документ не найден ничего неделаем
			if (doc == null) return;
			AcadEntity entity = (AcadEntity)pUnk;
			// Если это не многолиния (полилиния) ничего неделаем
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);
			// Определяем для какого типа объекта открыт SPDS PropertyManager
			EntityTypeEnum[] entTypes = {
                    EntityTypeEnum.AxisLineGrid,
                    EntityTypeEnum.AxisArcGrid
                };
			// Shown only for polylines holding straight or arc axis grid XData.
			bool isXDataExist = XDataClass.IsEntHasAnyXData(id, entTypes);
			bEnabled = isXDataExist ? 1 : 0;
		}

		public void GetDescription(out string szName)
		{
			// An empty description is given for this row.
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid goes to category 0.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// The category is the application name, whatever propcat and lcid are.
			categoryName = MainClass.lang.Props.App;
		}

		/// <summary>
		/// Keeps no sink, unlike the other two classes.
		/// </summary>
		public void Connect(Object pSink) { }

		public void GetCurrentValueData(Object pUnk, ref Object pVarData)
		{
			// Если нет объекта кипевуха возвращаем null
			if (pUnk == null)
			{
				// With no object the palette receives null.
				pVarData = null;
				return;
			}
			// Получаем активный документ
			Document doc = acadApp.DocumentManager.MdiActiveDocument;
			// Если документ не найден возвращаем null
			if (doc == null) return;
			// Если это не многолиния (полилиния) возвращаем null
			AcadEntity entity = (AcadEntity)pUnk;
			// For a non-polyline or a missing document, pVarData keeps the caller's value.
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);

			try
			{
                // Straight grid data is tried first, and arc grid data only when that read fails.
                AxisLineGridClass result;
                var xdataRead = XDataClass.XDataRead<AxisLineGridClass>(id, out result);
                if (xdataRead)
                {
                    // The instance's kind picks the field. For example, a non-Digital instance
                    // returns DimOffsetAlph.
                    pVarData = (this._axisGridTypeEnum == AxisGridTypeEnum.Digital) ? result.DimOffsetDigt : result.DimOffsetAlph;
                    return;
                }

                AxisArcGridClass arcGrid;
                xdataRead = XDataClass.XDataRead<AxisArcGridClass>(id, out arcGrid);
                if (xdataRead)
                {
                    pVarData = (this._axisGridTypeEnum == AxisGridTypeEnum.Digital) ? arcGrid.DimOffsetDigt : arcGrid.DimOffsetAlph;
                }
            }
			catch
			{
				// Any exception during the read gives the palette a null value.
				pVarData = null;
			}
		}

		public void SetCurrentValueData(Object pUnk, Object varData)
		{
			// Если нет объекта просто вертаемся
			if (pUnk == null) return;
			// Если это не многолиния (полилиния) ничего неделаем
			AcadEntity entity = (AcadEntity)pUnk;
			if (entity.EntityName != "AcDbPolyline") return;
			// Получаем выбранный объект
			AcadLWPolyline pl = (AcadLWPolyline)entity;
			// Получаем ObjectId объекта
			ObjectId id = new ObjectId(pl.ObjectID);
			// Writes only the field matching this instance's kind and leaves the other offset as
			// stored. For example, a boxed 2.5 on a Digital instance sets DimOffsetDigt to 2.5. If
			// the cast or the update throws, the empty catch ends the call and the finally block
			// still regenerates.
			try
			{
				// Считываем xdata объекта
                AxisLineGridClass result;
                var xdataRead = XDataClass.XDataRead<AxisLineGridClass>(id, out result);
                if (xdataRead)
                {
                    if (this._axisGridTypeEnum == AxisGridTypeEnum.Digital)
                    {
                        // Присваиваем значение DimOffsetDigt для смещения размерной цепи текста цифровой маркировки
                        result.DimOffsetDigt = (double)varData;
                    }
                    else
                    {
                        // Присваиваем значение DimOffsetAlph для смещения размерной цепи текста алфавитной маркировки
                        result.DimOffsetAlph = (double)varData;
                    }
                    // Обновляем данные xdata
                    XDataClass.XDataUpdate<AxisLineGridClass>(id, result);
                    // Returning here still runs the finally block.
                    return;
                }

                AxisArcGridClass arcGrid;
                xdataRead = XDataClass.XDataRead<AxisArcGridClass>(id, out arcGrid);
                if (xdataRead)
                {
                    if (this._axisGridTypeEnum == AxisGridTypeEnum.Digital)
                    {
                        // Присваиваем значение DimOffsetDigt для смещения размерной цепи текста цифровой маркировки
                        arcGrid.DimOffsetDigt = (double)varData;
                    }
                    else
                    {
                        // Присваиваем значение DimOffsetAlph для смещения размерной цепи текста алфавитной маркировки
                        arcGrid.DimOffsetAlph = (double)varData;
                    }
                    // Обновляем данные xdata
                    XDataClass.XDataUpdate<AxisArcGridClass>(id, arcGrid);
                }
            }
			catch (System.Exception)
			{
			}
			finally
			{
				// Вызываем регенерацию объекта
				Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
			}
		}

		/// <summary>
		/// There is no sink to release.
		/// </summary>
		public void Disconnect() { }

		/// <summary>
		/// These explicit interface members forward to the public methods above.
		/// </summary>
		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		void IDynamicProperty2.GetDescription(out string description)
		{
			this.GetDescription(out description);
		}

		void IDynamicProperty2.GetCurrentValueName(out string name)
		{
			this.GetCurrentValueName(out name);
		}

		void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
		{
			this.GetCurrentValueData(pUnk, ref varData);
		}

		void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			this.GetCategoryName(propcat, lcid, out categoryName);
		}
	}
	#endregion
}
