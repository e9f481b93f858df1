/*
 * Supplies assemblies kept as encoded resources inside the executing assembly. Initialize
 * complements every character of an embedded table and splits it into name/resource pairs. Pairs
 * whose resource name carries one prefix are written out as files beside the executing assembly;
 * the rest go into resourceNames, and OnAssemblyResolve is then attached to the current AppDomain.
 * The handler matches each request against those names with NamesMatch, decodes the resource
 * through ResourceDecoder and loads it from memory, or from a temp file if that fails. Results are
 * cached in loadedAssemblies, which also serves as the handler's lock.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;

namespace A {
	class AssemblyResolver
	{
        /// <summary>
        /// Maps a registered assembly name to the Assembly already loaded for it. It is also the
        /// object OnAssemblyResolve locks on.
        /// </summary>
        private static readonly Hashtable loadedAssemblies = new Hashtable ();
        /// <summary>
        /// Maps a registered assembly name to the manifest resource holding its bytes. Only
        /// Initialize fills it, and OnAssemblyResolve only reads it.
        /// </summary>
        private static readonly Hashtable resourceNames = new Hashtable();

        internal static void Initialize () {
            // Each character is stored bitwise complemented, and the loop below restores it.
            String table = "ﾲﾐﾍﾏﾗﾸﾓﾊﾚￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￇￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾶﾘￔﾉￎ\uFFD0ﾜﾈﾷﾋￏﾹﾱ\uFFD0ﾲﾔￎﾨﾺﾾﾦﾘￂￂﾟﾲﾐﾍﾏﾗﾬﾔﾖﾑﾫﾆﾏﾚﾌￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￆￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟￌﾗﾐﾞﾗﾫￏￋﾵﾝﾞﾞ\uFFC8ﾐﾆﾖﾾﾖﾇ\uFFC9ﾫﾾￂￂﾟﾰﾘﾘﾩﾐﾍﾝﾖﾌﾸﾓﾊﾚￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￆￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾰￇﾍﾭﾽￔﾭﾋﾦﾒﾑﾖﾓﾖﾔﾔﾞﾑￎﾈﾅﾾￂￂﾟﾬﾽﾼﾐﾑﾋﾍﾐﾓﾌￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￆￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾐﾬﾹﾷﾲﾘ\uFFC9ﾪﾹﾑﾇﾇﾧﾩﾙﾵﾗﾕﾅﾻﾭﾮￂￂﾟﾬﾽﾥﾖﾏﾪﾋﾖﾓￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￇￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾋﾮﾝﾇﾒﾌﾧﾴﾰￋￏￊﾐﾖￆﾘￔﾫﾒﾎﾏﾮￂￂﾟﾶﾼﾬﾗﾞﾍﾏﾼﾐﾛﾚ\uFFD1ﾬﾗﾞﾍﾏﾥﾖﾏﾳﾖﾝￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￏ\uFFD1ￇￊ\uFFD1ￊ\uFFD1ￋￊￍￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎﾝￏￌﾚ\uFFC9ﾞﾜﾙￎￎ\uFFC9ￋﾙ\uFFC8ￌﾟﾅￆﾛ\uFFD0ﾳﾵﾅ\uFFC9ﾓￆﾪﾘﾺﾫﾰￔￊﾲￍﾫﾊﾘￂￂ";
            char[] chars = table.ToCharArray();
            int i;
            for (i = 0; i < chars.Length; ++i)
            {
                // Complementing twice gives back the stored character, so this single pass is the
                // whole decoding step.
                chars[i] = (char)~chars[i];
            }
            table = new String(chars);

            // Fields come in pairs. Even indexes hold a file or assembly name, and the following
            // odd index holds the manifest resource name for it.
            string[] entries = table.Split('`');

            if (entries != null && entries.Length >= 0)
            {
                for (i = 0; i < entries.Length; i += 2)
                {
                    // A resource name starting with the prefix from StringTable.Get(29951) marks a
                    // file to write to disk rather than an assembly to register for resolution.
                    if (entries[i + 1].StartsWith(StringTable.Get(29951)))
                    {
                        try
                        {
                            Assembly principalAssembly = Assembly.GetExecutingAssembly();
                            // The file takes the first field of the pair as its name and goes in
                            // the executing assembly's directory.
                            string path = Path.Combine(Path.GetDirectoryName(principalAssembly.Location), entries[i]);
                            // An existing file is left untouched, so the resource is written only
                            // when the file is absent.
                            if (!File.Exists(path))
                            {
                                string[] manifestResources = principalAssembly.GetManifestResourceNames();
                                for (int j = 0; j < manifestResources.Length; ++j)
                                {
                                    if (manifestResources[j] == entries[i + 1])
                                    {
                                        using (Stream stream = principalAssembly.GetManifestResourceStream(manifestResources[j]))
                                        {
                                            // The resource bytes go through ResourceDecoder.Decode
                                            // before they are written.
                                            byte[] buffer = ResourceDecoder.Decode(97, stream);
                                            // FileMode.Create replaces a partially written file of
                                            // the same name. Any failure here is swallowed by the
                                            // empty catch, so the remaining pairs are still
                                            // processed.
                                            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                                            {
                                                fileStream.Write(buffer, 0, buffer.Length);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // A later pair with the same name overwrites the earlier mapping.
                        resourceNames[entries[i]] = entries[i + 1];
                    }
                }
            }

            // The runtime raises AssemblyResolve only for names it could not bind by itself, so
            // assemblies found normally never reach the handler.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        /// <summary>
        /// Builds the path temp/folder/name+extension and writes data only when no file exists
        /// there. An earlier file is reused as-is rather than replaced, and the path is returned
        /// either way.
        /// </summary>
        private static string WriteTempFile(byte[] data, string folder, string name, string extension)
        {
            folder = Path.Combine(Path.GetTempPath(), folder);
            string path = Path.Combine(folder, name + extension);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(folder);
                FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();
            }
            return path;
        }

        private static bool NamesMatch(string requested, string candidate)
        {
            try
            {
                string[] requestedParts = requested.Split(new char[]
				{
					','
				});
                string[] candidateParts = candidate.Split(new char[]
				{
					','
				});
                for (int i = 0; i < requestedParts.Length; i++)
                {
                    requestedParts[i] = requestedParts[i].Trim();
                }
			    
                for (int j = 0; j < candidateParts.Length; j++)
                {
                    candidateParts[j] = candidateParts[j].Trim();
                }
                for (int k = 0; k < requestedParts.Length; k++)
                {
                    string value = requestedParts[k];
                    bool found = false;
                    for (int l = 0; l < candidateParts.Length; l++)
                    {
                        if (string.Equals(value, candidateParts[l], StringComparison.OrdinalIgnoreCase))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Runs inside the lock. It finds the first registered key that matches the request and
        /// returns the cached assembly if there is one. Otherwise it loads the assembly from the
        /// mapped resource, caches it under that key and returns it. It returns null when no key
        /// matches or the resource is absent.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly;
            // Holding the lock across lookup, load and cache store stops two threads from loading
            // the same resource twice.
            lock (loadedAssemblies)
            {
                assembly = null;
                string requestedName = args.Name;
                string resourceName = string.Empty;
                string key = string.Empty;
                // Hashtable order is unspecified, so if several keys match the request, which one
                // wins is not fixed.
                IEnumerator enumerator = resourceNames.Keys.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string registeredName = (string)enumerator.Current;
                        if (NamesMatch(requestedName, registeredName))
                        {
                            // Entries are stored under the registered key, so any requested name
                            // that matches it finds the assembly loaded once.
                            assembly = (loadedAssemblies[registeredName] as Assembly);
                            if (assembly != null)
                            {
                                return assembly;
                            }
                            // No cached assembly yet: remember the resource and the key so the
                            // load below can cache the result under that key.
                            resourceName = (resourceNames[registeredName] as string);
                            key = registeredName;
                            break;
                        }
                    }
                }
                finally
                {
                    // Disposes the enumerator the same way a foreach loop would.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                // resourceName is still empty when no registered key matched.
                if (resourceName.Length == 0)
                {
                    assembly = null;
                }
                else
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    string[] manifestResourceNames = executingAssembly.GetManifestResourceNames();
                    for (int i = 0; i < manifestResourceNames.Length; i++)
                    {
                        string manifestName = manifestResourceNames[i];
                        // The resource name must match exactly, including case.
                        if (manifestName == resourceName)
                        {
                            Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(manifestName);
                            byte[] assemblyBytes = ResourceDecoder.Decode(97, manifestResourceStream);
                            byte[] rawSymbolStore = null;
                            // Failure to find or decode symbols is swallowed, and the assembly is
                            // then loaded without them.
                            try
                            {
                                // The symbol resource is named after the assembly resource plus
                                // the suffix from StringTable.Get(9369). The extended name stays
                                // in resourceNames and becomes the temp folder name below.
                                resourceName += StringTable.Get(9369);
                                string[] manifestResourceNames2 = executingAssembly.GetManifestResourceNames();
                                for (int j = 0; j < manifestResourceNames2.Length; j++)
                                {
                                    string symbolManifestName = manifestResourceNames2[j];
                                    if (symbolManifestName == resourceName)
                                    {
                                        Stream manifestResourceStream2 = executingAssembly.GetManifestResourceStream(symbolManifestName);
                                        rawSymbolStore = ResourceDecoder.Decode(97, manifestResourceStream2);
                                    }
                                }
                            }
                            catch
                            {
                            }
                            bool loadFailed = false;
                            Assembly loadedAssembly = null;
                            try
                            {
                                if (rawSymbolStore == null)
                                {
                                    loadedAssembly = Assembly.Load(assemblyBytes);
                                }
                                else
                                {
                                    // If loading together with the symbols throws anything, the
                                    // bytes are loaded again on their own.
                                    try
                                    {
                                        loadedAssembly = Assembly.Load(assemblyBytes, rawSymbolStore);
                                    }
                                    catch
                                    {
                                        loadedAssembly = Assembly.Load(assemblyBytes);
                                    }
                                }
                            }
                            catch (FileLoadException)
                            {
                                loadFailed = true;
                            }
                            catch (BadImageFormatException)
                            {
                                loadFailed = true;
                            }
                            // Only FileLoadException and BadImageFormatException lead here. Any
                            // other exception from Assembly.Load propagates out of the handler
                            // without caching anything.
                            if (loadFailed)
                            {
                                string shortName = GetShortName(requestedName);
                                string assemblyPath = WriteTempFile(assemblyBytes, resourceName, shortName, StringTable.Get(29954));
                                if (rawSymbolStore != null)
                                {
                                    // Symbols are written next to the assembly under the same base
                                    // name, with the extension from StringTable.Get(29963).
                                    WriteTempFile(rawSymbolStore, resourceName, shortName, StringTable.Get(29963));
                                }
                                loadedAssembly = Assembly.LoadFile(assemblyPath);
                            }
                            // Cached under the registered key, not the requested name, so any
                            // later request that matches this key gets the same instance.
                            loadedAssemblies[key] = loadedAssembly;
                            assembly = loadedAssembly;
                            return assembly;
                        }
                    }
                    // The name was registered but no manifest resource carries the mapped name.
                    assembly = null;
                }
            }
            return assembly;
        }

        /// <summary>
        /// Returns the text before the first comma, or the whole name when it has no comma.
        /// </summary>
        private static string GetShortName(string name)
        {
            int comma = name.IndexOf(',');
            if (comma >= 0)
            {
                name = name.Substring(0, comma);
            }
            return name;
        }
    }
}
