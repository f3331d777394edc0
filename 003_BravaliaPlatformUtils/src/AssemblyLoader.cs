/*
 * Resolves assembly loads for a custom load context. A name that the host's dependency manifest
 * already lists goes to the default loader. Any other name is loaded from a DLL in the given
 * directory, if one is there.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Bravalia.Platform.Dao;
using CSRedis;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyModel;
using Microsoft.Extensions.Logging;

namespace Bravalia.Platform.Utils
{
    public class AssemblyLoader : AssemblyLoadContext
    {
        private readonly string directoryPath;
        public AssemblyLoader(string directoryPath) => this.directoryPath = directoryPath;
        protected override Assembly Load(AssemblyName assemblyName)
        {
            var deps = DependencyContext.Default;
            // Matching is case-insensitive, so a request for "foo" matches a manifest entry "Foo",
            // and the assembly is loaded under the entry's own casing.
            var res = deps.CompileLibraries.Where(x=>string.Equals(x.Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase)).ToList();
            if (res.Count > 0)
            {
                
                return Assembly.Load(new AssemblyName(res.First().Name));
            }
            else
            {
                var fileName = $"{assemblyName.Name}.dll";
                var _dllpath = Path.Combine(directoryPath, fileName);
               
                // Only <name>.dll directly in directoryPath is checked. When that file is absent,
                // the load falls back to Assembly.Load with the original name.
                if (File.Exists(_dllpath))
                    return LoadFromAssemblyPath(_dllpath);
                return Assembly.Load(assemblyName);
            }
        }
    }
}
