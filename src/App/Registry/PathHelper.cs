using GalvoNex.OnlineInstaller;
using Literals;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace App.Registry
{
    /// <summary>
    /// Handles file paths that are longer than 260 characters.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Prepending this prefix turns off Win32 path normalization, so the rest of the path must
        /// already be absolute and use backslashes only.
        /// </summary>
        public const string LongPathPrefix = @"\\?\"; // Used to be able to address file paths longer than 260 characters
        public const string UncPathPrefix = @"\\?\UNC"; // Used to be able to address file paths longer than 260 characters
        static bool _isSystemTriLongPathEnabled;
        static char[] _invalidPathChars = null;
        

        /// <summary>
        /// Run this as early as possible before initializing
        /// </summary>
        public static void Initialize()
        {
            // Looked up by name through reflection; when the type is absent, long path support
            // stays off and ToLongPath always returns its input unchanged.
            Type pathInternalType = Type.GetType(StringResources.Resource179());
            if (pathInternalType != null)
            {
                MethodInfo methodNormalizePath = pathInternalType.GetMethod(StringResources.Resource180(), BindingFlags.Static | BindingFlags.Public);
                // Both calls must succeed before the flag is set; if either throws, the flag stays
                // false and the exception reaches the caller.
                methodNormalizePath.Invoke(null, new object[] { StringResources.Resource181(), false });
                methodNormalizePath.Invoke(null, new object[] { StringResources.Resource182(), false });
                // Only this line ever turns long path handling on, so any call to ToLongPath made
                // before Initialize leaves paths untouched.
                _isSystemTriLongPathEnabled = true;
            }
        }


        /// <summary>
        /// Prepends the long path prefix to the string if needed
        /// </summary>
        /// <param name="path"></param>
        /// <param name="force"></param>
        /// <returns></returns>
        public static string ToLongPath(string path, bool force = false)
        {
            // While the flag is false, every input, long or not, comes back exactly as it was
            // passed, untrimmed.
            if (_isSystemTriLongPathEnabled)
            {
                if (
                    StringExtensions.IsBlank(path)
                )
                {
                    // Nothing to be done
                    return path;
                }
                else
                {
                    // Trimming happens only on this branch, so callers can get a trimmed or an
                    // untrimmed path depending on the flag and on blankness.
                    path = path.Trim();
                    // A prefix is added only for long paths (over 255 characters) or when force is
                    // set, and never to a path that already has the prefix or contains a forward
                    // slash.
                    if (
                        (
                            path.Length > 255
                            ||
                            force
                        )
                        && !path.StartsWith(StringResources.Resource116())
                        && !StringExtensions.ContainsChar(path, '/') // A path containing / is left as it is...let exceptions occur elsewhere.
                    )
                    {
                        // SkipFirst(path, 1) drops one leading character before the UNC prefix is
                        // added, so the rest of the share path follows that prefix.
                        if (path.StartsWith(StringResources.Resource183()))
                        {
                            // This constitutes a UNC name
                            return StringResources.Resource184() + StringExtensions.SkipFirst(path, 1);
                        }
                        else
                        {
                            // IsPathRooted can throw on bad characters; the exception is swallowed
                            // and the path comes back without a prefix.
                            try
                            {
                                if (Path.IsPathRooted(path))
                                {
                                    // So C:\a.txt becomes a long path
                                    return StringResources.Resource116() + path;
                                }
                            }
                            catch
                            {
                            }

                        }
                    }
                }
            }

            // Relative paths, and rooted paths below the length limit with force off, reach this
            // point unchanged.
            return path;
        }


        /// <summary>
        /// Removes the long path prefix from the string
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string StripLongPathPrefix(string path)
        {
            if (path == null)
            {
                return null;
            }
            else
            {
                // The UNC form is checked before the plain prefix, since a UNC-prefixed path also
                // starts with the plain prefix and would otherwise lose only part of it.
                if (path.StartsWith(StringResources.Resource184()))
                {
                    return StringResources.Resource185() + StringExtensions.TrimPrefix(path, StringResources.Resource184(), StringComparison.CurrentCulture);
                }
                else
                {
                    return StringExtensions.TrimPrefix(path, StringResources.Resource116(), StringComparison.CurrentCulture);
                }
                
            }
        }


        /// <summary>
        /// Compares two paths after resolving them to full paths where possible.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="comparisonOption"></param>
        /// <returns></returns>
        public static bool ArePathsEqual(string left, string right, StringComparison comparisonOption = StringComparison.CurrentCultureIgnoreCase)
        {
            if (left == null || right == null)
            {
                // Two nulls count as equal; exactly one null counts as unequal.
                return left == right;
            }
            else
            {
                string full1 = left;
                // If resolving fails, the raw input is compared instead, so invalid paths can
                // still match when their text is identical.
                try
                {
                    full1 = ResolveFullPath(left);
                }
                catch
                { }

                string full2 = right;
                try
                {
                    full2 = ResolveFullPath(right);
                }
                catch
                { }

                // Prefixes are stripped on both sides, so a long path form and a plain form of the
                // same location compare equal.
                return string.Equals(StripLongPathPrefix(full1), StripLongPathPrefix(full2), comparisonOption);
            }
        }


        /// <summary>
        /// Whether the path starts with a drive letter, a colon and a backslash.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsAbsoluteDrivePath(string path)
        {
            // CharAt is used so that short or empty strings can be checked without an explicit
            // length test.
            return
                (
                    char.IsLetter(StringExtensions.CharAt(path, 0))
                    &&
                    StringExtensions.CharAt(path, 1) == ':'
                    &&
                    StringExtensions.CharAt(path, 2) == '\\'
                );
        }

        /// <summary>
        /// Whether the path consists of its root only.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsRootPath(string path)
        {
            if (StringExtensions.IsBlank(path))
            {
                return false;
            }
            else
            {
                string rootPath = GetPathRoot(path);
                if (StringExtensions.IsBlank(rootPath))
                {
                    return false;
                }
                else
                {
                    // A path is a root only when nothing follows its root part, so a drive root
                    // with extra characters after it is not a root.
                    return rootPath.Length == path.Length;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsRootedPath(string path)
        {
            if (StringExtensions.IsBlank(path))
            {
                return false;
            }
            else
            {
                try
                {
                    return Path.IsPathRooted(PathHelper.ToLongPath(path, false)); // Option false because IsPathRooted should be fine
                }
                catch
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Whether the path starts with a drive letter like D:\ (not a network share).
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool HasValidDrive(string path)
        {
            string cleanedPath = PathHelper.StripLongPathPrefix(ValueFormatter.ToText(path).Trim());
            return
            (
                cleanedPath.Length >= 3
                &&
                cleanedPath[1] == ':'
                &&
                cleanedPath[2] == '\\'
                &&
                CharExtensions.IsAsciiLetter(cleanedPath[0])
            );

        }



        /// <summary>
        /// Gets the parent directory that this contains or returns null if not available.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetParentDirectory(string path)
        {
            try
            {
                // GetDirectoryName returns null for a root, so a drive root has no parent here.
                string parentPath = Path.GetDirectoryName(PathHelper.ToLongPath(path, false)); // option false to improve speed since the original path should already be in long file name format
                if (StringExtensions.IsBlank(parentPath))
                {
                    return null;
                }
                else if (parentPath == StringResources.Resource188())
                {
                    return null;
                }
                else
                {
                    // Remove any long path prefix because we don't want it outside of calls file/folder creation (in case 260 char limit is occuring).
                    parentPath = StripLongPathPrefix(parentPath).Trim();
                    return parentPath;
                }
            }
            catch (Exception ex)
            {
                // The path is added to the message only when the message lacks it, so the same
                // text is never repeated.
                if (!(ValueFormatter.ToText(ex.Message).Contains(path)))
                {
                    string message2 = ex.Message + StringResources.Resource126() + StringExtensions.ToQuoted(path) + StringResources.Resource63();
                    // The exception is rebuilt with the same type through its (string, Exception)
                    // constructor; a type without that constructor makes CreateInstance throw
                    // instead.
                    Exception ex2 = (Exception)Activator.CreateInstance(ex.GetType(), new object[] { message2, ex });
                    ExceptionExtensions.AddDataEntry(ex2, StringResources.Resource120(), path);
                    throw ex2;
                }
                else
                {
                    ExceptionExtensions.AddDataEntry(ex, StringResources.Resource120(), path);
                    throw;
                }
            }
        }


        /// <summary>
        /// Returns the directory name or an empty value if unable to determine
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string TryGetParentDirectory(string path)
        {
            if (StringExtensions.HasText(path))
            {
                try
                {
                    return GetParentDirectory(path);
                }
                catch
                {
                }
            }
            // Any failure, including a missing parent, gives this value rather than null, although
            // GetParentDirectory itself returns null when there is no parent.
            return StringResources.Resource15();
        }

        /// <summary>
        /// Returns a root path as it is, otherwise its parent directory. Throws exceptions if not possible.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ResolveDirectory(string path)
        {
            // A root path is returned as given, including its trailing separator, while other
            // paths get their parent directory instead.
            if (PathHelper.IsRootPath(path))
            {
                return path;
            }
            else
            {
                return GetParentDirectory(path);
            }
        }


        /// <summary>
        /// Gets the parent directory of a directory or file. Returns an empty value instead of throwing exceptions on failure.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetParentDirectorySafe(string path)
        {
            if (StringExtensions.IsBlank(path))
            {
                return StringResources.Resource15();
            }
            try
            {
                return ResolveDirectory(path);
            }
            catch
            {
                return StringResources.Resource15();
            }

        }


        /// <summary>
        /// Gets the file name portion of a path that includes a file name or returns the folder name of a path that does not.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileNameSafe(string path)
        {
            try
            {
                return Path.GetFileName(path);
            }
            catch (Exception ex)
            {
                if (!(ValueFormatter.ToText(ex.Message).Contains(path)))
                {
                    string message2 = ex.Message + StringResources.Resource126() + StringExtensions.ToQuoted(path) + StringResources.Resource63();
                    Exception ex2 = (Exception)Activator.CreateInstance(ex.GetType(), new object[] { message2, ex });
                    ExceptionExtensions.AddDataEntry(ex2, StringResources.Resource120(), path);
                    throw ex2;
                }
                else
                {
                    ExceptionExtensions.AddDataEntry(ex, StringResources.Resource120(), path);
                    throw;
                }
            }
        }


        /// <summary>
        /// Given a .zip file path, this creates a folder path out of it.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetPathWithoutExtension(string path)
        {
            // A null parent (for a root input) makes Path.Combine throw.
            string parentDir = GetParentDirectory(path);
            string justFileNameString = Path.GetFileNameWithoutExtension(path);

            return Path.Combine(parentDir, justFileNameString);
        }


        /// <summary>
        /// Trims and unquotes the path, removes trailing backslashes and expands environment variables.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string NormalizePath(string path)
        {
            if (StringExtensions.IsBlank(path))
            {
                return StringResources.Resource15();
            }
            else
            {
                string remainder = StringExtensions.Unquote(ValueFormatter.ToText(path).Trim());
                // Only this exact value is expanded to a full path; it skips the trailing
                // separator trim that would otherwise empty it.
                if (remainder == StringResources.Resource185())
                {
                    remainder = Path.GetFullPath(remainder);
                }
                else
                {
                    // Example: C:\ becomes C:, and the check below turns it back into C:\, because
                    // bare C: means the current directory on drive C rather than its root.
                    remainder = remainder.TrimEnd('\\'); // Note that this results in cleaning C:\ into C: which would be a problem except for the below code.
                    if (
                            remainder.Length == 2
                            &&
                            CharExtensions.IsAsciiLetter(remainder[0])
                            &&
                            remainder[1] == ':'
                        )
                    {
                        remainder += StringResources.Resource185(); // Put the separator back on.
                    }

                    // Environment variables are expanded after trimming, so a variable whose value
                    // ends in a separator keeps that separator.
                    remainder = PathExpander.ExpandEnvironmentVariables(remainder);
                }
                return remainder;
            }

        }


        /// <summary>
        /// This provides a full path with environment variables expanded and without the long path prefix.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string ResolveFullPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return StringResources.Resource15();
            }
            try
            {
                // The prefix is stripped first, so the returned full path never carries a long
                // path prefix even when the input had one.
                return Path.GetFullPath(PathExpander.ExpandEnvironmentVariables(PathHelper.StripLongPathPrefix(path)));
            }
            catch (ArgumentException ex)
            {
                ExceptionExtensions.AddDataEntry(ex, StringResources.Resource34(), path);
                // The exception is rethrown with the prefix removed from its message and the
                // original path appended; exceptions of other types pass through unchanged.
                throw new ArgumentException(ValueFormatter.ToText(ex.Message).Replace(StringResources.Resource116(), StringResources.Resource15()) + StringResources.Resource126() + StringExtensions.ToQuoted(path) + StringResources.Resource63(), ex);
            }
        }


        /// <summary>
        /// Returns true if the 2 paths resolve to the same directory.
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns></returns>
        public static bool ArePathsEqualOrThrow(string path1, string path2)
        {
            if (path1 == null || path2 == null)
            {
                return path1 == path2;
            }
            else
            {
                // The cheap text comparison runs first, so identical strings never touch the file
                // system and never throw.
                if (string.Equals(path1, path2, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
                else
                {
                    // ResolveDirectory returns a file's parent, so two files in the same folder
                    // compare equal here.
                    string realPath1 = ResolveDirectory(ResolveFullPath(path1));
                    if (realPath1 == null)
                    {
                        throw new InvalidArgumentException(StringResources.Resource186(), path1);
                    }
                    else
                    {
                        string realPath2 = ResolveDirectory(ResolveFullPath(path2));
                        if (realPath2 == null)
                        {
                            throw new InvalidArgumentException(StringResources.Resource187(), path2);
                        }
                        else
                        {
                            return string.Equals(realPath1, realPath2, StringComparison.CurrentCultureIgnoreCase);
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Extracts the drive root or the \\machine\share of a path or returns null if it doesn't have one
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetPathRoot(string path)
        {
            string machineShare = null;

            if (IsAbsoluteDrivePath(path))
            {
                machineShare = StringExtensions.TakeLeft(path, 3);
            }
            else if (path.StartsWith(StringResources.Resource183()))
            {
                // Searching from index 2 skips the two leading backslashes, so the first match
                // ends the machine name.
                int firstSlash = path.IndexOf('\\', 2);
                if (firstSlash != -1)
                {
                    // The root runs to the separator after the share name, or to the end of the
                    // string when there is none.
                    int secondSlash = StringExtensions.IndexOrLength(path, StringResources.Resource185(), firstSlash + 1);
                    machineShare = StringExtensions.TakeLeft(path, secondSlash);
                }
                else
                {
                    // A path holding only a machine name, with no share part, is treated in full
                    // as its root.
                    machineShare = path;
                }
            }

            return machineShare;
        }


        /// <summary>
        /// Returns the path of dirTo relative to dirFrom, or null if they share no common parent.
        /// </summary>
        /// <param name="dirTo"></param>
        /// <param name="dirFrom"></param>
        /// <returns></returns>
        public static string GetRelativePath(string dirTo, string dirFrom)
        {
            dirTo = ResolveFullPath(dirTo);
            dirFrom = ResolveFullPath(dirFrom);

            string upSteps = StringResources.Resource15();
            string commonParent = dirFrom;
            // This walks up from dirFrom until dirTo lies inside it. Example: dirFrom C:\a\b and
            // dirTo C:\a\c give one step up, to C:\a, so the result combines one step with c.
            while (!IsChildPathOf(dirTo, commonParent, StringComparison.InvariantCultureIgnoreCase))
            {
                commonParent = GetParentDirectory(commonParent);
                // No common ancestor, for instance paths on different drives, gives null.
                if (commonParent == null)
                {
                    return null;
                }
                if (upSteps.Length > 0)
                {
                    upSteps += StringResources.Resource185();
                }
                upSteps += StringResources.Resource189();
            }
            // When no step up was needed, dirTo lies inside dirFrom and the result starts from the
            // current folder instead.
            if (upSteps == StringResources.Resource15())
            {
                upSteps = StringResources.Resource5();
            }
            string remainder = StringExtensions.TrimPrefix(StringExtensions.SkipFirst(dirTo, commonParent.Length), StringResources.Resource185(), StringComparison.CurrentCulture); // remove the leading separator, it will be recombined below...
            return StringExtensions.JoinNonBlank(StringResources.Resource185(), new object[] { upSteps, remainder });
        }


        /// <summary>
        /// Whether one of the two paths lies inside the other or both are the same.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parent"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool IsSameOrChildPath(string path, string parent, StringComparison option = StringComparison.CurrentCulture)
        {

            string fullPath = ResolveFullPath(path);
            string fullParent;

            // A trailing separator is added so that C:\ab is not taken to be inside C:\a.
            if (fullPath.Length > 0 && fullPath[fullPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                fullPath = fullPath + System.IO.Path.DirectorySeparatorChar;
            }

            fullParent = ResolveFullPath(parent);
            if (fullParent.Length > 0 && fullParent[fullParent.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                fullParent = fullParent + System.IO.Path.DirectorySeparatorChar;
            }

            // The test runs in both directions, so a parent counts as a match against its child as
            // well as the other way round.
            return fullPath.StartsWith(fullParent, option) || fullParent.StartsWith(fullPath, option);

        }

        /// <summary>
        /// Whether the path equals the parent or lies inside it.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parent"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static bool IsChildPathOf(string path, string parent, StringComparison option = StringComparison.CurrentCulture)
        {
            string fullPath = ResolveFullPath(path);
            string fullParent = ResolveFullPath(parent);
            // An exact match is tested before the separator is added, since the separator is never
            // added to fullPath and the two would then differ.
            if (string.Equals(fullPath, fullParent, option))
            {
                return true;
            }

            if (fullParent.Length > 0 && fullParent[fullParent.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                fullParent = fullParent + System.IO.Path.DirectorySeparatorChar;
            }

            return fullPath.StartsWith(fullParent, option);
        }

        /// <summary>
        /// Whether the path contains one of the special tokens.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool ContainsSpecialToken(string path)
        {
            return path != null && (path.Contains(StringResources.Resource190()) || path.Contains(StringResources.Resource37()));
        }

        public static bool IsValidPathChar(char ch)
        {
            // The array is filled lazily without a lock; concurrent first calls only fill it more
            // than once with the same contents.
            if (_invalidPathChars == null)
            {
                _invalidPathChars = Path.GetInvalidPathChars();
            }
            return !_invalidPathChars.Contains(ch);
        }

        public static bool HasInvalidPathChars(string path)
        {
            if (_invalidPathChars == null)
            {
                _invalidPathChars = Path.GetInvalidPathChars();
            }
            // A null path throws here, because nothing checks for null first.
            foreach (char c in path)
            {
                if (_invalidPathChars.Contains(c))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces characters that are not allowed in file names.
        /// </summary>
        /// <param name="dirtyFileName"></param>
        /// <returns></returns>
        public static string SanitizeFileName(string dirtyFileName)
        {
            var sb = new StringBuilder(dirtyFileName);
            var invalidChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < sb.Length; i++)
            {
                if (invalidChars.Contains(sb[i]))
                {
                    sb[i] = '_';
                }
            }
            int previousLength;
            // Replace repeats until the length stops changing, since a single pass can leave new
            // matches next to the replaced text.
            do
            {
                previousLength = sb.Length;
                sb.Replace(StringResources.Resource191(), StringResources.Resource192());
            } while (sb.Length != previousLength);
            // Leading and trailing underscores, including those made by the replacement, are
            // trimmed.
            return sb.ToString().Trim(new char[] { '_' });
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileNameWithoutExtension"></param>
        /// <param name="extension"></param>
        public static void SplitNameAndExtension(string path, out string fileNameWithoutExtension, out string extension)
        {
            fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
            extension = StringExtensions.TrimPrefix(Path.GetExtension(path), StringResources.Resource5(), StringComparison.CurrentCulture);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns></returns>
        public static string JoinPath(string path1, string path2)
        {
            return StringExtensions.JoinNonBlank(StringResources.Resource5(), new object[] { path1, path2 });
        }


        /// <summary>
        /// Splits a path into its directory and a file name, or the search string if the path is a directory.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="directory"></param>
        /// <param name="file"></param>
        /// <param name="searchString"></param>
        /// <returns>
        /// true if path is a directory
        /// </returns>
        public static bool TryGetDirectoryAndPattern(string path, out string directory, out string file, string searchString = "*")
        {

            bool isDirectory = false;
            if (StringExtensions.HasText(path))
            {
                path = StringExtensions.Unquote(path.Trim());
                // A trailing separator marks a directory even when it does not exist; only other
                // paths need a check on disk.
                if (path.EndsWith(Path.DirectorySeparatorChar.ToString()) || path.EndsWith(Path.AltDirectorySeparatorChar.ToString()) || System.IO.Directory.Exists(path))
                {
                    isDirectory = true;
                    // Root paths keep their trailing separator, because C: without it refers to a
                    // different location than C:\.
                    if (!IsRootPath(path))
                    {
                        path = StringExtensions.TrimSuffix(StringExtensions.TrimSuffix(path, Path.DirectorySeparatorChar.ToString(), StringComparison.CurrentCulture), Path.AltDirectorySeparatorChar.ToString(), StringComparison.CurrentCulture);
                    }

                    directory = path;
                    file = searchString;
                }
                else
                {
                    // For a file, the parent can be null when the path is a root, and exceptions
                    // from both calls reach the caller.
                    directory = GetParentDirectory(path);
                    file = GetFileNameSafe(path);
                }

            }
            else
            {
                directory = StringResources.Resource15();
                file = StringResources.Resource15();
            }

            return isDirectory;
        }


    }
}
