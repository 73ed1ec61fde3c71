using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class LevelMarkDrawOverrule
    {
        public static void ViewportDraw(Drawable d, ViewportDraw vd)
        {
            var pline = d as Polyline;
            // Objects not open for read are skipped.
            if (pline == null || !pline.IsReadEnabled)
                return;

            LevelMarkClass mark = null;
            // While dragging, the live copy from BaseDrawOverrule is used instead of the stored
            // data.
            if (vd.IsDragging)
                mark = BaseDrawOverrule.DraggingEntity as LevelMarkClass;

            if (mark == null && !XDataClass.XDataRead(d.Id, out mark))
                return;

            //если мы делаем драг объекта, мы не обновляем сдс, который хранится в цаще или хранилеще.
            //тот что в переменной хранит нужные данные динамически, а при драге несоответствие сдс
            //из цаши и динамической переменной вызывает ошибки
            //тут переинициализируем данные, полученные из сдс хранителя
            if (vd.IsDragging)
            {
                XDataClass.RemoveCache(pline.ObjectId);
                // The height is recomputed from the dragged start point so the drawn value follows
                // the drag.
                mark.Value = pline.StartPoint.Y - mark.Point0.Y;
            }

            using (var builder = new LevelMarkBuilder(mark, DatabaseHelper.GetConversionFactor()))
            {
                var ents = builder.GetEntities(pline);

                // Drawing stops early when the regen is aborted; comment texts holding "null" are
                // not drawn.
                for (var i = 0; !vd.RegenAbort && i < ents.Count; i++)
                {
                    var entity = ents[i] as DBText;
                    if (entity != null && entity.TextString.Equals("null"))
                        continue;
                    vd.Geometry.Draw(ents[i]);
                }
            }
        }
    }
}
