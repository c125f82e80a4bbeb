// Stands in for dotnet.exe inside the Wine prefix: mgfxc starts itself there as
// "dotnet mgfxc.dll <arguments>", so this loads the assembly named first, with the assemblies
// beside it, and runs its entry point with the other arguments.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

static class Program
{
    static int Main(string[] args)
    {
        string path = Path.GetFullPath(args[0]);
        string folder = Path.GetDirectoryName(path);

        AssemblyLoadContext.Default.Resolving += (context, name) =>
        {
            string candidate = Path.Combine(folder, name.Name + ".dll");
            return File.Exists(candidate) ? context.LoadFromAssemblyPath(candidate) : null;
        };

        Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
        MethodInfo entryPoint = assembly.EntryPoint;
        string[] rest = args[1..];
        object result = entryPoint.Invoke(null, entryPoint.GetParameters().Length == 0 ? null : new object[] { rest });
        return result is int code ? code : 0;
    }
}
