// Stand-in for SharpShell's ISharpShellServer: the marker that the shell-server DLLs export through MEF.
namespace SharpShell
{
    public interface ISharpShellServer
    {
    }
}
