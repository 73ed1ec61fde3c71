/*
 * Forwards a new DBMOD value for an AutoCAD drawing database to the native acdbSetDbmod export,
 * picks the 32-bit or 64-bit import at run time, and returns that function's integer result.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using db = Autodesk.AutoCAD.DatabaseServices;
using ap = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data.OleDb;
using SPDS.NET;

namespace SPDS.NET
{
    public static class DbModClass
    {
        /// <summary>
        /// Both imports bind the same native function by its C++ mangled name, and the two names
        /// differ only in pointer-width mangling.
        /// </summary>
        [DllImport("acdb24.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint =
            "?acdbSetDbmod@@YAHPAVAcDbDatabase@@H@Z")]
        private static extern int
            acdbSetDbmodx86(IntPtr db, int newDbMod);
        [DllImport("acdb24.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint =
            "?acdbSetDbmod@@YAHPEAVAcDbDatabase@@H@Z")]
        private static extern int
            acdbSetDbmodx64(IntPtr db, int newDbMod);
        public static int acdbSetDbmod(ref Autodesk.AutoCAD.DatabaseServices.Database db, int newDbMod)
        {
            // IntPtr.Size is 8 in a 64-bit process, so any size other than 4 takes the 64-bit
            // entry point.
            if (IntPtr.Size != 4)
            {
                return acdbSetDbmodx64(db.UnmanagedObject, newDbMod);
            }
            else
            {
                return
                    acdbSetDbmodx86(db.UnmanagedObject, newDbMod);
            }
        }
    }


}
