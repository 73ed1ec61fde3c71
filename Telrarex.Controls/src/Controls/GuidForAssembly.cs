/*
 * Registers the fixed GUID below as the assembly's COM identity through the Guid attribute.
 */
[assembly: System.Runtime.InteropServices.Guid(Telrarex.Controls.GuidForAssembly.AssemblyGuid)]

namespace Telrarex.Controls
{
    static class GuidForAssembly
    {
        public const string AssemblyGuid = "73e63b9c-a1fd-422b-841d-4711ad41d03e";
    }



 

}
