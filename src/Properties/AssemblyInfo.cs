using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TagTool")]
[assembly: AssemblyDescription("Reads RFID timing transponders and forwards their detections")]
[assembly: AssemblyCompany("Northwind Timing")]
[assembly: AssemblyProduct("TagTool")]
[assembly: AssemblyCopyright("Copyright © Northwind Timing")]
[assembly: ComVisible(false)]
[assembly: Guid("5d1c8f2e-7a43-4b6e-9c21-3e8b0f6a4d17")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
