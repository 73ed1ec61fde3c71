/*
 * Offers a text alignment choice for a chain leader through its grip. When the grip becomes hot,
 * the leader's data is read from its XData and a context menu with left, center and right items
 * appears at the cursor, with the current alignment checked. Clicking an item reads the data
 * again, sets TextAlignment, writes it back with XDataUpdate and regenerates the entity. The
 * entity id is kept in a field between the hot-grip call and the later click. The grip itself is
 * drawn as three arrow polygons, first filled and then outlined in the border color.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Colors;
    using SPDS.NET.Helpers;

    using System;
    using System.Windows.Forms;
    using SPDS.NET.Language;



    /// <summary>
    /// Grip on a chain leader whose only action is the alignment menu; the position and grip type
    /// go straight to ChainLeaderGrip.
    /// </summary>
    public class ChainLeaderAlignmentGrip : ChainLeaderGrip
    {
        /// <summary>
        /// Id of the leader whose menu was last opened. The click handlers have the plain
        /// EventHandler signature and receive no entity, so they read the id from here; it starts
        /// as the null ObjectId.
        /// </summary>
        private ObjectId _entid = new ObjectId();
        public ChainLeaderAlignmentGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
        }
        /// <summary>
        /// The menu is built only when the id is not null and the leader data can be read,
        /// otherwise nothing is shown; in every case the grip goes back to warm.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            LanguageClass ln = new LanguageClass();
            if (!entid.IsNull)
            {
                // Replaces the id from any earlier menu, because every menu opened from this grip
                // object sends its clicks to handlers that read this one field.
                _entid = entid;
                //главный класс 
                ChainLeaderClass mainObj;
                //читаем данные выноски
                if (XDataClass.XDataRead(entid, out mainObj))
                {
                    //создаем контекстное меню 
                    var context_menu = new System.Windows.Forms.ContextMenuStrip();
                    //при покидании курсора за границу меню -исчезает
                    context_menu.MouseLeave += new EventHandler(ContextMenuHelper.MouseLeaveHandler);
                    //выравнивание текста по левому краю 
                    var item_alignleft = new ToolStripMenuItem()
                    {
                        //текст пункта меню
                        Text = ln.PositionalLeader.AlignLeft,
                    };
                    // The check mark shows the stored alignment; if the stored value matches none
                    // of the three items, no item is checked.
                    if (mainObj.TextAlignment == AlignmentSideEnum.Left)
                    {
                        item_alignleft.Checked = true;
                    }
                    //при нажатии пункта - вызываем функцию
                    item_alignleft.Click += new EventHandler(item_alignleft_click);
                    //добавляем пункт в меню
                    context_menu.Items.Add(item_alignleft);

                    //выравнивание текста по центру 
                    var item_aligncenter = new ToolStripMenuItem()
                    {
                        //текст пункта меню
                        Text = ln.PositionalLeader.AlignCenter,
                    };
                    if (mainObj.TextAlignment == AlignmentSideEnum.Center)
                    {
                        item_aligncenter.Checked = true;
                    }
                    //при нажатии пункта - вызываем функцию
                    item_aligncenter.Click += new EventHandler(item_aligncenter_click);
                    //добавляем пункт в меню
                    context_menu.Items.Add(item_aligncenter);

                    //выравнивание текста по правому краю 
                    var item_alignright = new ToolStripMenuItem()
                    {
                        //текст пункта меню
                        Text = ln.PositionalLeader.AlignRight,
                    };
                    if (mainObj.TextAlignment == AlignmentSideEnum.Rigth)
                    {
                        item_alignright.Checked = true;
                    }
                    //при нажатии пункта - вызываем функцию
                    item_alignright.Click += new EventHandler(item_alignright_click);
                    //добавляем пункт в меню
                    context_menu.Items.Add(item_alignright);

                    //отображаем контекстное меню в месте курсора 
                    context_menu.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            // The menu is shown without waiting for a choice, so the grip returns to warm at once
            // and the clicks are handled later.
            return GripData.ReturnValue.GripHotToWarm;
        }
        #region DRAW by delegate

        //отрисовка через делегаты
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, 
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            //полигоны стрелок      
            Point3dCollection gripArrowTopLeft, gripArrowTopRigth, gripArrowBottomRigth;

            //генерируем полигоны стрелок
            GripGeometryClass.GripAlignment(
                       wd
                       , entid
                       , gripSizeInPixels
                       , GripPoint
                       , out gripArrowTopLeft
                       , out gripArrowTopRigth
                       , out gripArrowBottomRigth);

            #region заливка и граница

            // Fill pass first: with FillAlways the three arrows are drawn as solid shapes.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            //заливка черным 
            wd.Geometry.Polygon(gripArrowTopLeft);
            wd.Geometry.Polygon(gripArrowTopRigth);
            wd.Geometry.Polygon(gripArrowBottomRigth);

            // Outline pass afterwards: the same polygons are drawn again unfilled in the border
            // color, so the edge lies over the fill; reversing the order would let the fill cover
            // it.
            wd.SubEntityTraits.FillType = FillType.FillNever;
            //обводка белым цветом 
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(gripArrowTopLeft);
            wd.Geometry.Polygon(gripArrowTopRigth);
            wd.Geometry.Polygon(gripArrowBottomRigth);

            //чистим отисованное из памяти
            gripArrowTopLeft?.Dispose();
            gripArrowTopRigth?.Dispose();
            gripArrowBottomRigth?.Dispose();
            #endregion

            return true;
        }

        #endregion

        #region EVENTS

        #region Выравнивание текста по левому краю 

        /// <summary>
        /// Sets left alignment. The data is read again from _entid rather than reusing the object
        /// read in OnHotGrip, so the write starts from what is stored at click time; if the read
        /// fails nothing changes.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            //главный класс выноски
            ChainLeaderClass mainObj;

            //читаем данные выноски
            if (XDataClass.XDataRead<ChainLeaderClass>(_entid, out mainObj))
            {
                mainObj.TextAlignment = AlignmentSideEnum.Left;

                // Written back before the regeneration, so the redrawn entity shows the new
                // alignment.
                XDataClass.XDataUpdate<ChainLeaderClass>(_entid, mainObj);

                Utils.RegenEntity(_entid);

            }

        }

        #endregion

        #region Выравнивание текста по центру

        /// <summary>
        /// Same read, change, write and regenerate sequence as the left handler, with center
        /// alignment.
        /// </summary>
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            //главный класс выноски
            ChainLeaderClass mainObj;

            //читаем данные выноски
            if (XDataClass.XDataRead<ChainLeaderClass>(_entid, out mainObj))
            {
                mainObj.TextAlignment = AlignmentSideEnum.Center;

                XDataClass.XDataUpdate<ChainLeaderClass>(_entid, mainObj);

                Utils.RegenEntity(_entid);

            }

        }

        #endregion

        #region Выравнивание текста по правому краю 

        /// <summary>
        /// Right alignment by the same sequence, using AlignmentSideEnum.Rigth.
        /// </summary>
        private void item_alignright_click(object sender, EventArgs e)
        {
            //главный класс выноски
            ChainLeaderClass mainObj;

            //читаем данные выноски
            if (XDataClass.XDataRead<ChainLeaderClass>(_entid, out mainObj))
            {
                mainObj.TextAlignment = AlignmentSideEnum.Rigth;

                XDataClass.XDataUpdate<ChainLeaderClass>(_entid, mainObj);

                Utils.RegenEntity(_entid);

            }

        }

        #endregion
        #endregion

    }
}
