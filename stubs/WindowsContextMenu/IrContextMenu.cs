// Stand-in for WindowsContextMenu.dll, the shell context-menu server for IR image files. It shows no menu:
// it only carries the class that IRServer installs.
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using SharpShell;

namespace WindowsContextMenu
{
    [Export(typeof(ISharpShellServer))]
    [ComVisible(true), Guid("6F1C8B1E-2D3A-4E5B-9C7D-1A2B3C4D5E02")]
    public class IrContextMenu : ISharpShellServer
    {
    }
}
