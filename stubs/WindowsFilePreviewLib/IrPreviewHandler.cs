// Stand-in for WindowsFilePreviewLib.dll, the shell preview handler for IR image files. It shows nothing:
// it only carries what IRServer installs (its class) and associates (its file type).
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using SharpShell;
using SharpShell.Attributes;

namespace WindowsFilePreviewLib
{
    [Export(typeof(ISharpShellServer))]
    [ComVisible(true), Guid("6F1C8B1E-2D3A-4E5B-9C7D-1A2B3C4D5E01")]
    [COMServerAssociation(".irt")] // the IR image file type (IR thermal); ImgType of the default config
    public class IrPreviewHandler : ISharpShellServer
    {
    }
}
