/*
 * Prompts the user to pick two distinct polyline entities in the editor. Each method keeps asking
 * until a polyline is picked, and returns the prompt status as soon as the user cancels or gives
 * any non-OK result; in that case the ref argument is left unchanged.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Helpers
{
    internal class WeldSupport
    {
        public static PromptStatus PickFirstPlate(OpenCloseTransaction trans, Editor ed, ref Entity ent)
        {
            Entity plEnt;
            do
            {
                PromptEntityOptions entityOptions = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                {
                    AllowNone = false
                };

                PromptEntityResult per = ed.GetEntity(entityOptions);
                if (per.Status != PromptStatus.OK)
                {
                    return per.Status;
                }
                // The entity is opened for read even when it sits on a locked layer.
                plEnt = (Entity)trans.GetObject(per.ObjectId, OpenMode.ForRead, false, true);
                if (plEnt is Polyline) continue;
                ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
            } while (!(plEnt is Polyline));
            ent = plEnt;
            return PromptStatus.OK;
        }

        public static PromptStatus PickSecondPlate(OpenCloseTransaction trans, Editor ed, Entity ent1, ref Entity ent2)
        {
            Entity plEnt;
            do
            {
                PromptEntityOptions entityOptions = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                {
                    AllowNone = false
                };

                PromptEntityResult per = ed.GetEntity(entityOptions);
                if (per.Status != PromptStatus.OK)
                {
                    return per.Status;
                }
                plEnt = (Entity)trans.GetObject(per.ObjectId, OpenMode.ForRead, false, true);
                // If a polyline equal to ent1 is picked, the loop prompts again without printing
                // the NotPlate message.
                if (plEnt is Polyline) continue;
                ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
            } while (!(plEnt is Polyline) || plEnt.Equals(ent1));
            ent2 = plEnt;
            return PromptStatus.OK;
        }

    }
}
