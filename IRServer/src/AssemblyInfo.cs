using System.Runtime.CompilerServices;

// The tests call Program/ServerTools (internal).
[assembly: InternalsVisibleTo("TorreVex.Tests")]
