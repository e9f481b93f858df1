using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using MorphGlue;
namespace A {
    /// <summary>
    /// class to resolve appdomain and assembly load problems
    /// </summary>
    internal class ResourceAssemblyResolver {
        // the one and only appdomain resource loader
        private static readonly Assembly resourceAssembly = null;
        /// <summary>
        /// initialize the resolver
        /// </summary>
        static ResourceAssemblyResolver() {
            // Handlers are attached before the Assembly.Load below, because that load asks for the
            // name ending in '&', which OnAssemblyResolve serves from the embedded resource. If
            // that load fails, the type initializer fails.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.ResourceResolve +=
                new ResolveEventHandler(OnResourceResolve);
            currentDomain.AssemblyResolve +=
                new ResolveEventHandler(OnAssemblyResolve);
            Assembly assembly = Assembly.GetExecutingAssembly();
            string embeddedName = GetAppNameFromAssembly(assembly);
            resourceAssembly = Assembly.Load(embeddedName);
        }
        /// <summary>
        /// initialize resolver
        /// </summary>
        internal static void Init() {
        }
        /// <summary>
        /// loads an assembly embedded as a manifest resource of the executing assembly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string embeddedName = GetAppNameFromAssembly(assembly);

            // Any requested name starting with this prefix gets the same embedded resource, whose
            // manifest name equals the prefix.
            if (args.Name.StartsWith(embeddedName)) {
                Stream stream = assembly.GetManifestResourceStream(embeddedName);
                byte[] buffer = ResourceDecoder.Decode(97L, stream);
                return Assembly.Load(buffer);
            }
            // we dont know this one
            return null;
        }
        /// <summary>
        /// get a filename from a full assembly name
        /// </summary>
        /// <param name="assemblyIn"></param>
        /// <returns></returns>
        private static string GetAppNameFromAssembly(Assembly assemblyIn) {
            string assembly = assemblyIn.FullName;
            int ichComma = assembly.IndexOf(',');
            if (ichComma >= 0) {
                assembly = assembly.Substring(0, ichComma);
            }
            return assembly + '&';
        }
        /// <summary>
        /// this method will resolve requests for resources
        /// that are held by the resource assembly
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args) {
            string[] names;
            // Matching is by exact resource name. While resourceAssembly is null, including during
            // the static constructor, every request resolves to null.
            if (resourceAssembly != null) {
                names =
                resourceAssembly.GetManifestResourceNames();

                foreach (string name in names) {
                    if (name == args.Name) {
                        return resourceAssembly;
                    }
                }
                // not one of our resources
                return null;
            } else {
                return resourceAssembly;
            }
        }
    }
}
