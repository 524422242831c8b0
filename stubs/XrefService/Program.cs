// Stand-in for the public xref query service that MsXrefResolver asks about framework types.
// It answers GET /api/xref/query?uid=NAME by looking NAME up among the public types of the .NET
// runtime that runs it: a JSON array with one entry for a type it finds, an empty one otherwise.
// Start: dotnet run --project stubs/XrefService -- --urls http://127.0.0.1:5099
using System.Reflection;
using System.Runtime.InteropServices;

foreach (var path in Directory.GetFiles(RuntimeEnvironment.GetRuntimeDirectory(), "*.dll"))
{
    try
    {
        Assembly.LoadFrom(path);
    }
    catch (Exception e) when (e is BadImageFormatException or FileNotFoundException)
    {
        // Not a managed assembly, or the core library, which is loaded already.
    }
}

var app = WebApplication.Create(args);
app.MapGet("/api/xref/query", (string uid) =>
{
    var type = uid.Length == 0 ? null : AppDomain.CurrentDomain.GetAssemblies().Select(e => e.GetType(uid)).FirstOrDefault(e => e != null && e.IsPublic);
    if (type == null)
    {
        return Array.Empty<object>();
    }

    var kind = type.IsInterface ? "Interface" : type.IsEnum ? "Enum" : type.IsValueType ? "Struct" : typeof(Delegate).IsAssignableFrom(type) ? "Delegate" : "Class";
    var href = "https://learn.microsoft.com/dotnet/api/" + type.FullName.ToLowerInvariant().Replace('`', '-');
    return new object[] { new { uid = type.FullName, name = type.Name, fullName = type.FullName, href, type = kind } };
});
app.Run();
