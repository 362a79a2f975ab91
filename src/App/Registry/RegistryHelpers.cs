using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using GalvoNex.OnlineInstaller;
using Literals;

namespace App.Registry
{
    /// <summary>
    /// Registry access by full path, such as a hive name followed by a backslash-separated key
    /// path. It also registers shell verbs under HKEY_CLASSES_ROOT.
    /// </summary>
    public static class RegistryHelpers
    {
        public static string DefaultPath
        {
            get { return Path.Combine(StringResources.Resource268(), StringResources.Resource2(), StringResources.Resource3()); }
        }

        /// <summary>
        /// Zerlegt einen vollständigen Registry-Pfad in den Basisschlüssel und den relativen Pfad.
        /// </summary>
        ///
        /// <returns>Der Basisschlüssel oder <c>null</c>, wenn er nicht erkannt wurde.</returns>
        public static RegistryKey ParseRootKey(string fullname_Path, out string relative_Path)
        {
            // The prefix is optional and is matched ignoring case. indexAfterPrefix marks where
            // the root name starts.
            int indexAfterPrefix = 0;
            if (fullname_Path.StartsWith(StringResources.Resource251(), StringComparison.CurrentCultureIgnoreCase))
                indexAfterPrefix = StringResources.Resource251().Length;


            string mainRegistryString;

            // Die Basisregistrierung finden.
            int separatorIndex = fullname_Path.IndexOf('\\', indexAfterPrefix);
            // Without a separator, the whole remainder is the root name and the relative path
            // becomes the Resource15 value.
            if (separatorIndex == -1)
            {
                mainRegistryString = StringExtensions.SkipFirst(fullname_Path, indexAfterPrefix);
                relative_Path = StringResources.Resource15();
            }
            else
            {
                mainRegistryString = fullname_Path.Substring(indexAfterPrefix, separatorIndex - indexAfterPrefix);
                relative_Path = StringExtensions.SkipFirst(fullname_Path, separatorIndex + 1);
            }


            // Root names are upper-cased and compared against two accepted spellings per hive, so
            // matching ignores case.
            string rootName = mainRegistryString.ToUpperInvariant();

            if (rootName == StringResources.Resource252() || rootName == StringResources.Resource256())
                return Microsoft.Win32.Registry.ClassesRoot;

            if (rootName == StringResources.Resource253() || rootName == StringResources.Resource258())
                return Microsoft.Win32.Registry.CurrentConfig;

            if (rootName == StringResources.Resource254() || rootName == StringResources.Resource257())
                return Microsoft.Win32.Registry.CurrentUser;

            if (rootName == StringResources.Resource255() || rootName == StringResources.Resource259())
                return Microsoft.Win32.Registry.LocalMachine;

            if (rootName == StringResources.Resource260() || rootName == StringResources.Resource261())
                return Microsoft.Win32.Registry.Users;


            // An unrecognised root yields null, and the full-path callers turn that into an
            // exception.
            return null;
        }

        /// <summary> Überprüft, ob der Registry-Schlüssel existiert. </summary>
        public static bool SubKeyExists(this RegistryKey registryKey, string subKeyName)
        {
            // Öffnen der Registrierung - wenn sie nicht null ist, existiert sie.
            RegistryKey registryKeyToTest = registryKey.OpenSubKey(subKeyName);

            // The probe handle is closed at once. Only the reference is tested afterwards.
            registryKeyToTest?.Close();


            return registryKeyToTest != null;
        }

        /// <summary>
        /// Ruft den Wert oder Unterschlüssel ab, der unter dem relativen Pfad im angegebenen Schlüssel liegt.
        /// </summary>
        public static object ReadValue(RegistryKey target_RegistryKey, string relative_Path = null, bool writable = false)
        {
            // A blank path reads the key's default value.
            if (StringExtensions.IsBlank(relative_Path))
            {
                return target_RegistryKey.GetValue(null);
            }


            int pathSeparatorIndex = relative_Path.IndexOf('\\');

            // The path is walked one segment per call. For example, "A\B\C" opens A and then
            // recurses with "B\C".
            if (pathSeparatorIndex != -1)
            {
                // Die Erstzeichenfolge ist der Unterpfad.
                var subpathFirst = relative_Path.Substring(0, pathSeparatorIndex);

                RegistryKey registryKey_Keyed = target_RegistryKey.OpenSubKey(subpathFirst, writable);
                // A missing intermediate key yields null instead of an exception.
                if (registryKey_Keyed == null) return null;


                var subpathSecond = relative_Path.Substring(pathSeparatorIndex + 1, relative_Path.Length - pathSeparatorIndex - 1);

                // Any RegistryKey returned from the recursion belongs to the caller, who must
                // close it.
                object result = ReadValue(registryKey_Keyed, subpathSecond, writable);

                // Den Unterpfad schließen.
                registryKey_Keyed.Dispose();


                return result;
            }


            // A subkey takes priority over a value with the same name. The result is either a
            // RegistryKey or a plain value object, so callers must check the type.
            object registryKey_Derived = target_RegistryKey.OpenSubKey(relative_Path == StringResources.Resource15() ? null : relative_Path, writable);
            if (registryKey_Derived == null)
            {
                // Versuchen Sie den Wert direkt auf dem Registrierungswert erhalten.
                registryKey_Derived = target_RegistryKey.GetValue(relative_Path);
            }


            return registryKey_Derived;
        }


        /// <summary>
        /// Ruft den Wert ab, der unter dem vollständigen Registry-Pfad liegt.
        /// </summary>
        public static object ReadRegistryValue(string fullname_Path, bool writable = false)
        {
            string relative_Path;
            RegistryKey registry_Search = ParseRootKey(fullname_Path, out relative_Path);

            // An unknown root throws instead of returning null.
            if (registry_Search == null)
                throw new ObjectNotFoundException(Translator.TranslateFormat(StringResources.Resource262(), fullname_Path));

            return ReadValue(registry_Search, relative_Path, writable);
        }

        /// <summary> Überprüft, ob der Registry-Schlüssel einen Wert mit dem angegebenen Namen enthält. </summary>
        public static bool ValueExists(this RegistryKey registryKey, string valueName)
        {
            // Registry names ignore case, so a name differing only in case is found too.
            return registryKey.GetValueNames().Contains(valueName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary> Legt den Wert unter dem relativen Pfad im angegebenen Schlüssel fest. </summary>
        public static void WriteValue(RegistryKey registryKey, string relativePath, object value, bool create = true)
        {
            // Gibt ggf. Den Default-Wert ein.
            if (string.IsNullOrEmpty(relativePath))
            {
                // An empty path writes the key's default value.
                registryKey.SetValue(null, value);
                return;
            }


            int subpathIndex = relativePath.IndexOf('\\');

            if (subpathIndex != -1)
            {
                // Die 1. Zeichenfolge wird der Unterpfad.
                var subpathFirst = relativePath.Substring(0, subpathIndex);

                // The key is opened writable because the recursion writes or creates below it.
                RegistryKey registryKey_Keyed = registryKey.OpenSubKey(subpathFirst, true);
                if (registryKey_Keyed == null)
                {
                    if (create)
                    {
                        // Only this segment is created. Deeper segments are created by the
                        // recursive call.
                        registryKey_Keyed = registryKey.CreateSubKey(subpathFirst);
                    }
                    else
                    {
                        throw new FileNotFoundException(Translator.TranslateFormat(StringResources.Resource263(), subpathFirst, relativePath, registryKey));
                    }
                }


                var subpathSecond = relativePath.Substring(subpathIndex + 1, relativePath.Length - subpathIndex - 1);

                try
                {
                    WriteValue(registryKey_Keyed, subpathSecond, value, create);
                }
                finally
                {
                    // The key is closed only after the recursion, since the nested writes go
                    // through it, and also when they throw.
                    registryKey_Keyed.Close();
                }
            }
            else
            {
                registryKey.SetValue(relativePath, value);
            }
        }

        /// <summary>
        /// Legt den Wert unter dem vollständigen Registry-Pfad fest.
        /// </summary>
        public static void WriteRegistryValue(string full_RegistryKey_Path, object value, bool create = true)
        {
            string relativePath;
            RegistryKey registryKey = ParseRootKey(full_RegistryKey_Path, out relativePath);

            if (registryKey == null)
                throw new ObjectNotFoundException(Translator.TranslateFormat(StringResources.Resource262(), full_RegistryKey_Path));


            WriteValue(registryKey, relativePath, value, create);
        }


        /// <summary>
        /// Schließt den Schlüssel und löscht ihn samt Unterschlüsseln aus dem übergeordneten Schlüssel.
        /// </summary>
        public static void DeleteKeyTree(this RegistryKey target_RegistryKey)
        {
            // The Name holds the full path, for example "HKEY_CURRENT_USER\Software\App".
            // Path.GetDirectoryName splits it at the last backslash into the parent
            // "HKEY_CURRENT_USER\Software" and the base name "App".
            string registryKey_FullName = target_RegistryKey.Name;

            string registryKey_DirectoryName = Path.GetDirectoryName(registryKey_FullName);
            string registryKey_BaseName = Path.GetFileName(registryKey_FullName);

            // A key cannot delete itself, so its parent is reopened writable by full name and the
            // tree is deleted from there.
            RegistryKey registryKey_BaseKey = (RegistryKey)ReadRegistryValue(registryKey_DirectoryName, true);
            ArgumentGuard.Require(registryKey_BaseKey != null, StringResources.Resource264());


            // The target handle is closed before its tree is deleted, and the caller's key must
            // not be used after this call.
            target_RegistryKey.Close();
            registryKey_BaseKey.DeleteSubKeyTree(registryKey_BaseName);
            registryKey_BaseKey.Close();
        }

        /// <summary>
        /// Entfernt den Schlüssel oder Wert unter dem angegebenen Registry-Pfad.
        /// </summary>
        ///
        /// <returns>Ein Bool-Wert, der angibt, ob etwas gelöscht wurde oder nicht.</returns>
        public static bool DeleteRegistryValue(string full_RegistryKey_Path)
        {
            bool removed = false;

            string relative_Path;
            RegistryKey rootKey = ParseRootKey(full_RegistryKey_Path, out relative_Path);

            if (rootKey != null)
            {
                // A key with this path is deleted first. Only if there is none is the path tried
                // as a value.
                RegistryKey subKey = rootKey.OpenSubKey(relative_Path);
                if (subKey != null)
                {
                    subKey.DeleteKeyTree();
                    removed = true;
                }
                else
                {
                    // The last segment is treated as a value name. For example,
                    // "Software\App\Version" becomes the key "Software\App" and the value
                    // "Version".
                    string registryValue_Path = Path.GetDirectoryName(relative_Path);
                    string registryValueName = PathHelper.GetFileNameSafe(relative_Path);

                    // Without a parent part, the value lives directly on the root hive.
                    if (StringExtensions.HasText(registryValue_Path))
                        subKey = rootKey.OpenSubKey(registryValue_Path, true);
                    else
                        subKey = rootKey;

                    if (subKey != null && subKey.ValueExists(registryValueName))
                    {
                        subKey.DeleteValue(registryValueName);
                        removed = true;
                    }


                    // Only a key opened here is disposed, never the root hive itself.
                    if (StringExtensions.HasText(registryValue_Path) && subKey != null)
                    {
                        subKey.Dispose();
                    }
                }
            }


            return removed;
        }


        /// <summary>
        /// Registriert einen Befehl für einen Datentyp.
        /// </summary>
        ///
        /// <param name="extension">Die Dateierweiterung.</param>
        /// <param name="entry">Der Name des Eintrags.</param>
        /// <param name="desc">Die Beschreibung des Eintrags.</param>
        /// <param name="command">Die Befehlszeile des Eintrags.</param>
        public static void RegisterShellCommand(string extension, string entry, string desc, string command)
        {
            // The extension is expected to start with a dot. Substring(1) drops that first
            // character, so ".abc" gives "abc" followed by the suffix resource as the type name.
            RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(extension);
            // An existing type name in the extension's default value is reused instead of being
            // overwritten.
            string name = (string)key.GetValue(null);
            if (name == null)
            {
                name = extension.Substring(1) + StringResources.Resource265();
                key.SetValue(null, name);
            }


            // Erstellen Sie die Einträge für den Datentyp.
            RegistryKey typeKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(name);
            // The layout is type\<verb container>\entry\<command key>. The entry's default value
            // holds the description and the innermost key's default value holds the command line.
            RegistryKey verbsKey = typeKey.CreateSubKey(StringResources.Resource266());
            RegistryKey entryKey = verbsKey.CreateSubKey(entry);
            entryKey.SetValue(null, desc);
            RegistryKey commandKey = entryKey.CreateSubKey(StringResources.Resource267());
            commandKey.SetValue(null, command);
            // Handles are closed from the innermost key outward.
            commandKey.Close();
            entryKey.Close();
            verbsKey.Close();
            typeKey.Close();
            key.Close();
        }

        /// <summary>
        /// Entfernt einen registrierten Befehl eines Datentyps.
        /// </summary>
        ///
        /// <param name="extension">Die Dateierweiterung.</param>
        /// <param name="entry">Der Name des Eintrags.</param>
        public static void UnregisterShellVerb(string extension, string entry)
        {
            // ReadValue returns a RegistryKey here when the extension exists as a subkey.
            RegistryKey extensionKey = (RegistryKey)ReadValue(Microsoft.Win32.Registry.ClassesRoot, extension, false);
            if (extensionKey != null)
            {
                string name = (string)extensionKey.GetValue(null);


                RegistryKey typeKey = (RegistryKey)ReadValue(Microsoft.Win32.Registry.ClassesRoot, name, true);
                if (typeKey != null)
                {
                    // CreateSubKey opens the verb container, creating it if it is absent. That
                    // requires the type key to be opened writable.
                    RegistryKey verbsKey = typeKey.CreateSubKey(StringResources.Resource266());
                    if (verbsKey != null)
                    {
                        // The existence check avoids the exception DeleteSubKeyTree raises for a
                        // missing subkey.
                        if (verbsKey.SubKeyExists(entry))
                        {
                            verbsKey.DeleteSubKeyTree(entry);
                        }

                        verbsKey.Close();
                    }
                    typeKey.Close();
                }
                extensionKey.Close();
            }
        }

        /// <summary>
        /// Registriert einen Befehl direkt unter dem angegebenen Schlüssel.
        /// </summary>
        public static void CreateShellVerb(string keyName, string entry, string desc, string command)
        {
            // The layout matches RegisterShellCommand but is placed directly under keyName,
            // without going through an extension.
            RegistryKey typeKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(keyName);
            RegistryKey verbsKey = typeKey.CreateSubKey(StringResources.Resource266());
            RegistryKey entryKey = verbsKey.CreateSubKey(entry);
            entryKey.SetValue(null, desc);
            RegistryKey commandKey = entryKey.CreateSubKey(StringResources.Resource267());
            commandKey.SetValue(null, command);
            commandKey.Close();
            entryKey.Close();
            verbsKey.Close();
            typeKey.Close();
        }

        /// <summary>
        /// Entfernt einen Befehl direkt unter dem angegebenen Schlüssel.
        /// </summary>
        public static void RemoveShellVerb(string keyName, string entry)
        {
            // The key must be writable for the subkey deletion below.
            RegistryKey typeKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
            if (typeKey != null)
            {
                RegistryKey verbsKey = typeKey.OpenSubKey(StringResources.Resource266(), true);
                if (verbsKey != null)
                {
                    if (verbsKey.SubKeyExists(entry))
                    {
                        verbsKey.DeleteSubKeyTree(entry);
                    }

                    verbsKey.Close();
                }
                typeKey.Close();
            }
        }
    }
}
