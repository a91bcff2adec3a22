// Stand-in for SharpShell.Diagnostics: IRServer.cs imports this namespace but uses nothing from it;
// a namespace exists only with a type in it.
namespace SharpShell.Diagnostics
{
    public static class Logging
    {
    }
}
