/*
 * Callback type whose handlers receive one argument, an AutoCAD database ObjectId.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Proxies
{
    public delegate void ProxyEventHandler(ObjectId id);

}
