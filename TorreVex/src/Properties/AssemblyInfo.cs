[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TorreVex.Tests")]
