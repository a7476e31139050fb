using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("COMPortSniffer")]
[assembly: AssemblyProduct("COMPortSniffer")]
[assembly: ComVisible(false)]

// Names the single-instance mutex (MutexManager).
[assembly: Guid("6c1e2f5a-3d4b-4f8e-9a27-5b0c8d1e7f43")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
