using System.Runtime.CompilerServices;

// The collector's classes are internal; the tests drive them as the service does.
[assembly: InternalsVisibleTo("Tests")]
