using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Reflection;

namespace A {
	/// <summary>
	/// Resolves assemblies the runtime cannot find by loading them from manifest resources of the
	/// executing assembly. The handler is attached only at the end of Initialize, so Initialize
	/// must run before any such assembly is first needed.
	/// </summary>
	class AssemblyResolver
	{
        /// <summary>
        /// Cache of loaded assemblies, keyed by requested assembly name. It is also the lock
        /// object, so only one resolution runs at a time.
        /// </summary>
        private static readonly Hashtable loadedAssemblies = new Hashtable ();
        /// <summary>
        /// Maps a comma-separated assembly name to the manifest resource that holds its bytes.
        /// </summary>
        private static readonly Hashtable resourceNames = new Hashtable();

        internal static void Initialize () {
            // Every character of this table is stored bitwise inverted, and the loop below
            // restores it.
            String cs1 = "ﾲﾐﾍﾏﾗﾸﾓﾊﾚￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￇￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾶﾘￔﾉￎ\uFFD0ﾜﾈﾷﾋￏﾹﾱ\uFFD0ﾲﾔￎﾨﾺﾾﾦﾘￂￂﾟﾲﾐﾍﾏﾗﾬﾔﾖﾑﾫﾆﾏﾚﾌￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￆￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟￌﾗﾐﾞﾗﾫￏￋﾵﾝﾞﾞ\uFFC8ﾐﾆﾖﾾﾖﾇ\uFFC9ﾫﾾￂￂﾟﾰﾘﾘﾩﾐﾍﾝﾖﾌﾸﾓﾊﾚￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￆￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾰￇﾍﾭﾽￔﾭﾋﾦﾒﾑﾖﾓﾖﾔﾔﾞﾑￎﾈﾅﾾￂￂﾟﾬﾽﾼﾐﾑﾋﾍﾐﾓﾌￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￆￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾐﾬﾹﾷﾲﾘ\uFFC9ﾪﾹﾑﾇﾇﾧﾩﾙﾵﾗﾕﾅﾻﾭﾮￂￂﾟﾬﾽﾥﾖﾏﾪﾋﾖﾓￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￋ\uFFD1ￍￎ\uFFD1ￍￏￋￌￇￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎￋﾞￇￆﾙￍￎﾚﾙﾚￆﾜￎￌￋﾟﾋﾮﾝﾇﾒﾌﾧﾴﾰￋￏￊﾐﾖￆﾘￔﾫﾒﾎﾏﾮￂￂﾟﾶﾼﾬﾗﾞﾍﾏﾼﾐﾛﾚ\uFFD1ﾬﾗﾞﾍﾏﾥﾖﾏﾳﾖﾝￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￏ\uFFD1ￇￊ\uFFD1ￊ\uFFD1ￋￊￍￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂￎﾝￏￌﾚ\uFFC9ﾞﾜﾙￎￎ\uFFC9ￋﾙ\uFFC8ￌﾟﾅￆﾛ\uFFD0ﾳﾵﾅ\uFFC9ﾓￆﾪﾘﾺﾫﾰￔￊﾲￍﾫﾊﾘￂￂ";
            char[] CS1 = cs1.ToCharArray();
            int i;
            for (i = 0; i < CS1.Length; ++i)
            {
                CS1[i] = (char)~CS1[i];
            }
            cs1 = new String(CS1);

            // The restored text is a flat list split on backquotes and read in pairs: an even
            // element is a name, and the element after it is a resource name.
            string[] cs2 = cs1.Split('`');

            if (cs2 != null && cs2.Length >= 0)
            {
                for (i = 0; i < cs2.Length; i += 2)
                {
                    // A pair whose resource name has this prefix is written out as a file next to
                    // the executable instead of being registered for resolution.
                    if (cs2[i + 1].StartsWith(StringTable.Get(29951)))
                    {
                        // Any failure while writing this file is swallowed, so startup continues
                        // and the remaining pairs are still processed.
                        try
                        {
                            Assembly principalAssembly = Assembly.GetExecutingAssembly();
                            string path = Path.Combine(Path.GetDirectoryName(principalAssembly.Location), cs2[i]);
                            // An existing file is never overwritten, so a file already on disk is
                            // used instead of the embedded copy.
                            if (!File.Exists(path))
                            {
                                string[] manifestResources = principalAssembly.GetManifestResourceNames();
                                for (int j = 0; j < manifestResources.Length; ++j)
                                {
                                    if (manifestResources[j] == cs2[i + 1])
                                    {
                                        using (Stream stream = principalAssembly.GetManifestResourceStream(manifestResources[j]))
                                        {
                                            // The resource bytes go through JN.MX before they are
                                            // written.
                                            byte[] buffer = JN.MX(97, stream);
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
                        // If the same name appears again, the later pair replaces the earlier one.
                        resourceNames[cs2[i]] = cs2[i + 1];
                    }
                }
            }

            // Attached only after resourceNames is filled, so the handler never sees a partial
            // map.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        /// <summary>
        /// Writes the data to folder/name+extension under the user temp directory and returns that
        /// path. An existing file is reused as is, whatever its content.
        /// </summary>
        private static string WriteTempFile(byte[] data, string folder, string name, string extension)
        {
            folder = Path.Combine(Path.GetTempPath(), folder);
            string text = Path.Combine(folder, name + extension);
            if (!File.Exists(text))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(folder);
                FileStream fileStream = new FileStream(text, FileMode.Create, FileAccess.Write);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();
            }
            return text;
        }

        /// <summary>
        /// True when every trimmed comma-separated part of requested equals some part of candidate,
        /// ignoring case. Order does not matter and candidate may have extra parts: "Foo,
        /// Version=1.0" matches "Foo, Version=1.0, Culture=neutral", but the reverse does not
        /// match. Any exception gives false.
        /// </summary>
        private static bool NamesMatch(string requested, string candidate)
        {
            bool result;
            try
            {
                string[] array = requested.Split(new char[]
				{
					','
				});
                string[] array2 = candidate.Split(new char[]
				{
					','
				});
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = array[i].Trim();
                }
			    
                for (int j = 0; j < array2.Length; j++)
                {
                    array2[j] = array2[j].Trim();
                }
                string[] array3 = array;
                for (int k = 0; k < array3.Length; k++)
                {
                    string value = array3[k];
                    bool flag = false;
                    for (int l = 0; l < array2.Length; l++)
                    {
                        if (string.Equals(value, array2[l], StringComparison.OrdinalIgnoreCase))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        result = false;
                        return result;
                    }
                }
                result = true;
                return result;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns null when no registered name matches, which leaves the runtime to report the
        /// load failure.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assembly;
            lock (loadedAssemblies)
            {
                assembly = null;
                string text = args.Name;
                string a = string.Empty;
                string key = string.Empty;
                IEnumerator enumerator = resourceNames.Keys.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string text2 = (string)enumerator.Current;
                        // The first match in Hashtable enumeration order wins, and that order is
                        // not defined when several keys match.
                        if (NamesMatch(text, text2))
                        {
                            // Entries are stored under the registered key, so any requested name
                            // that matches it finds the assembly loaded once.
                            assembly = (loadedAssemblies[text2] as Assembly);
                            if (assembly != null)
                            {
                                Assembly result = assembly;
                                return result;
                            }
                            a = (resourceNames[text2] as string);
                            key = text2;
                            break;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                // a is still empty when no registered key matched.
                if (a.Length == 0)
                {
                    assembly = null;
                }
                else
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    string[] manifestResourceNames = executingAssembly.GetManifestResourceNames();
                    for (int i = 0; i < manifestResourceNames.Length; i++)
                    {
                        string text3 = manifestResourceNames[i];
                        if (text3 == a)
                        {
                            Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(text3);
                            byte[] array = JN.MX(97, manifestResourceStream);
                            byte[] rawSymbolStore = null;
                            try
                            {
                                // A symbol resource is looked up under the assembly's resource
                                // name plus this suffix. If it is absent or unreadable,
                                // rawSymbolStore stays null and the assembly loads without
                                // symbols.
                                a += StringTable.Get(9369);
                                string[] manifestResourceNames2 = executingAssembly.GetManifestResourceNames();
                                for (int j = 0; j < manifestResourceNames2.Length; j++)
                                {
                                    string text4 = manifestResourceNames2[j];
                                    if (text4 == a)
                                    {
                                        Stream manifestResourceStream2 = executingAssembly.GetManifestResourceStream(text4);
                                        rawSymbolStore = JN.MX(97, manifestResourceStream2);
                                    }
                                }
                            }
                            catch
                            {
                            }
                            bool flag = false;
                            Assembly assembly2 = null;
                            try
                            {
                                if (rawSymbolStore == null)
                                {
                                    assembly2 = Assembly.Load(array);
                                }
                                else
                                {
                                    try
                                    {
                                        // If loading together with symbols fails, the load is
                                        // retried without them.
                                        assembly2 = Assembly.Load(array, rawSymbolStore);
                                    }
                                    catch
                                    {
                                        assembly2 = Assembly.Load(array);
                                    }
                                }
                            }
                            catch (FileLoadException)
                            {
                                flag = true;
                            }
                            catch (BadImageFormatException)
                            {
                                flag = true;
                            }
                            // An image that cannot be loaded from a byte array is written to a
                            // temp folder and loaded from disk instead.
                            if (flag)
                            {
                                string shortName = GetShortName(text);
                                // The temp folder is named after the resource name plus the symbol
                                // suffix, and the file after the simple assembly name.
                                string assemblyPath = WriteTempFile(array, a, shortName, StringTable.Get(29954));
                                if (rawSymbolStore != null)
                                {
                                    WriteTempFile(rawSymbolStore, a, shortName, StringTable.Get(29963));
                                }
                                assembly2 = Assembly.LoadFile(assemblyPath);
                            }
                            loadedAssemblies[key] = assembly2;
                            assembly = assembly2;
                            return assembly;
                        }
                    }
                    assembly = null;
                }
            }
            return assembly;
        }

        /// <summary>
        /// Returns the text before the first comma, or the whole name if there is none: "Foo,
        /// Version=1.0" gives "Foo".
        /// </summary>
        private static string GetShortName(string name)
        {
            int num = name.IndexOf(',');
            if (num >= 0)
            {
                name = name.Substring(0, num);
            }
            return name;
        }
    }
}
