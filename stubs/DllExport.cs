// Stand-in for RGiesecke.DllExport's attribute (the UnmanagedExports package, which the NuGet registry
// here does not serve). It only marks the method; the Windows build step that turns the mark into a
// native export is not part of this build.
using System;
using System.Runtime.InteropServices;

namespace RGiesecke.DllExport
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DllExportAttribute : Attribute
    {
        public DllExportAttribute(string exportName)
        {
            ExportName = exportName;
        }

        public string ExportName { get; private set; }

        public CallingConvention CallingConvention { get; set; }
    }
}
