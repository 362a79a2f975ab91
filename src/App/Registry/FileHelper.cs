using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

using GalvoNex.OnlineInstaller;



namespace App.Registry
{
    /// <summary>
    /// For helper methods related to files.
    /// </summary>
    public static class FileHelper
    {
        #region Methods

        /// <summary>
        /// Checks if a file exists at a given path.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function returns false if the path is an invalid file path.
        /// This function will catch the exception and return false if something
        /// blows up also because, you know, file system clobbering is a thing.
        /// </summary>
        /// <param name="rsPath">Path to file to check.</param>
        /// <param name="rqWarn">An optional function to call if there's a
        /// problem checking the file.</param>
        /// <returns>True if file exists at given path.</returns>
        public static bool Exists(string rsPath, Action<string, Exception> rqWarn = null)
        {
            // Blank paths, invalid characters and special tokens count as "not there" without
            // touching the file system, so callers can test any user input without a guard of
            // their own.
            if (StringExtensions.IsBlank(rsPath) ||
                PathHelper.HasInvalidPathChars(rsPath) ||
                PathHelper.ContainsSpecialToken(rsPath))
            {
                return false;
            }

            // Any failure is reported through the optional callback and then reported as "does not
            // exist", so this method never throws.
            try
            {
                // File.Exists also answers false for a directory, so a folder with this name is
                // treated as absent.
                return File.Exists(PathHelper.ToLongPath(rsPath, false));
            }
            catch (Exception rqE)
            {
                if (rqWarn != null)
                {
                    rqWarn(rsPath, rqE);
                }

                return false;
            }
        }



        /// <summary>
        /// Determines the size of a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// Returns a nullable value. Null indicates that there was a problem
        /// getting the file size, but this is a warning because missing files
        /// aren't always unexpected.
        /// </summary>
        /// <param name="rsPath">A path to a file that exists.</param>
        /// <param name="rqWarn">An optional function to call if there's a
        /// problem determining the file's size.</param>
        /// <returns>The size of the file as a nullable unsigned long if
        /// successful, otherwise, null.</returns>
        public static ulong? TryGetFileSize(string rsPath, Action<string, Exception> rqWarn = null)
        {
            // Null stays the result for a blank path, a missing file and a failure alike; only a
            // present, readable file yields a size, and an empty file yields 0, not null.
            ulong? nuSize = null;

            if (StringExtensions.HasText(rsPath))
            {
                try
                {
                    FileInfo rqFile = new FileInfo(PathHelper.ToLongPath(rsPath, false));

                    if (rqFile.Exists)
                    {
                        nuSize = (ulong)rqFile.Length;
                    }
                }
                catch (Exception rqE)
                {
                    if (rqWarn != null)
                    {
                        rqWarn(rsPath, rqE);
                    }
                }
            }

            return nuSize;
        }



        /// <summary>
        /// Gets the last modified time of a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will not catch exceptions.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        /// <returns>When the file was last modified.</returns>
        public static DateTime GetLastWriteTime(string rsPath)
        {
            // A missing file gives DateTime.MinValue rather than an exception; other failures,
            // such as a bad path, still throw.
            FileInfo rqFile = new FileInfo(PathHelper.ToLongPath(rsPath, false));

            if (rqFile.Exists)
            {
                DateTime rsTime = rqFile.LastWriteTime;
                rqFile          = null;
                return rsTime;
            }
            else
            {
                rqFile = null;
                return DateTime.MinValue;
            }
        }



        /// <summary>
        /// Determines if a file has the read only attribute flag set.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will not catch exceptions.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        /// <returns>True if the file has the read only flag set.</returns>
        public static bool IsReadOnly(string rsPath)
        {
            return (File.GetAttributes(PathHelper.ToLongPath(rsPath, false)) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }



        /// <summary>
        /// Sets the value of read-only attribute to false on a file and
        /// returns a bool representing whether the file was previously
        /// readonly.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will not catch exceptions.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        /// <returns>True if the read-only flag was set and we turned it off,
        /// otherwise false.</returns>
        public static bool ClearReadOnly(string rsPath)
        {
            string         rsActualPath = PathHelper.ToLongPath(rsPath, false);
            FileAttributes eAttributes  = File.GetAttributes(rsActualPath);



            if ((eAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                // XOR clears the bit here only because the check above proves it is set; without
                // that check it would turn read-only on.
                File.SetAttributes(rsActualPath, eAttributes ^ FileAttributes.ReadOnly);
                return true;
            }

            return false;
        }



        /// <summary>
        /// Sets the value of read-only attribute to true on a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will not catch exceptions.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        public static void SetReadOnly(string rsPath)
        {
            string             rsActualPath = PathHelper.ToLongPath(rsPath, false);
            FileAttributes eAttributes  = File.GetAttributes(rsActualPath);


            // The attribute write is skipped when the flag is already set, so a repeat call does
            // not touch the file.
            if ((eAttributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
            {
                File.SetAttributes(rsActualPath, eAttributes | FileAttributes.ReadOnly);
            }
        }



        /// <summary>
        /// Deletes a file if it exists.
        /// This function attempts to treat forward slashes as backslashes.
        /// </summary>
        /// <param name="rsPath">Path to a file to delete.</param>
        public static void DeleteWithRetry(string rsPath)
        {
            // Up to five attempts with 500 ms between them, so a file held open briefly by another
            // process gets about two seconds to be released. A missing file is not an error for
            // File.Delete, so it returns at once.
            for (int iAttempt = 1; iAttempt <= 5; ++iAttempt)
            {
                try
                {
                    File.Delete(PathHelper.ToLongPath(rsPath, false));
                    return;
                }
                catch (Exception rqE)
                {
                    // The path is attached to the exception on every attempt, so the one rethrown
                    // after the last attempt carries it.
                    ExceptionExtensions.AddArguments(rqE, 
                        new Argument[] { new Argument(Literals.StringResources.Resource119(), rsPath) });
                    
                    if (iAttempt == 5)
                    {
                        // A bare throw keeps the original exception type and stack trace for the
                        // caller.
                        throw;
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                }
            }
        }



        /// <summary>
        /// Copies an existing file to a new file path.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function does not attempt to automatically create directories.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsSource">Assumed to be an existing file.</param>
        /// <param name="rsDestination">Assumed to not be an existing file, or
        /// you are trying to overwrite it.</param>
        /// <param name="rbOverwrite">True to overwrite any existing file at
        /// destination path. If the destination file exists, this method
        /// will fail if this is false.</param>
        public static void CopyFile(string rsSource, string rsDestination, bool rbOverwrite)
        {
            try
            {
                File.Copy(PathHelper.ToLongPath(rsSource, false), 
                          PathHelper.ToLongPath(rsDestination, false), 
                          rbOverwrite);
            }
            catch (IOException rqE)
            {
                // Only IOException is wrapped with a message naming both paths; argument and
                // access errors pass through unchanged.
                throw new IOException(
                    Translator.TranslateFormat(Literals.StringResources.Resource123(), 
                        new object[] { rsSource, 
                        rsDestination, 
                        rqE }),
                    rqE);
            }
        }



        /// <summary>
        /// Move an existing file to a new file path.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function does not attempt to automatically create directories.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsSource">Assumed to be an existing file.</param>
        /// <param name="rsDestination">Assumed to not be an existing file, or
        /// you are trying to overwrite it.</param>
        public static void MoveFile(string rsSource, string rsDestination)
        {
            int iAttempt = 1;

            while (true)
            {
                try
                {
                    File.Move(PathHelper.ToLongPath(rsSource, false), PathHelper.ToLongPath(rsDestination, false));
                }
                catch (IOException rqE)
                {
                    // Only a sharing violation is retried, up to five attempts 100 ms apart; any
                    // other IOException fails on the first try.
                    if ((rqE.HResult == -2147024864) && (iAttempt < 5))
                    {
                        Thread.Sleep(100);
                        ++iAttempt;
                        continue;
                    }

                    string rsMessage;

                    // When both paths name the same file a separate message is chosen, since a
                    // move onto itself cannot be retried into success.
                    if (PathHelper.ArePathsEqualOrThrow(rsSource, rsDestination))
                    {   
                        rsMessage = Translator.TranslateFormat(Literals.StringResources.Resource124(), new object[] { rsSource, rqE });
                    }
                    else
                    {
                        rsMessage = Translator.TranslateFormat(Literals.StringResources.Resource125(),
                                        new object[] { rsSource, 
                                        rqE });
                    }

                    throw new IOException(rsMessage, rqE);
                }

                // Reached only after a move that did not throw; retries go back round through
                // continue.
                break;
            }
        }



        /// <summary>
        /// Reads a file's content as a string.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        /// <param name="reEncoding">Indicates the file's encoding if known, otherwise null.</param>
        /// <returns>The entirety of some file's text.</returns>
        public static string ReadAllText(string rsPath, Encoding reEncoding = null)
        {
            try
            {
                if (reEncoding != null)
                {
                    return File.ReadAllText(PathHelper.ToLongPath(rsPath, false), 
                        reEncoding);
                }
                else
                {
                    // With no encoding given, File.ReadAllText detects a byte order mark and falls
                    // back to UTF-8.
                    return File.ReadAllText(PathHelper.ToLongPath(rsPath, false));
                }
            }
            catch (Exception rqE)
            {
                // The path is added to the exception's data and the exception is rethrown as is,
                // so callers that catch by type keep working.
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Reads a file's content as an array of strings.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        /// <param name="reEncoding">Indicates the file's encoding if known, otherwise null.</param>
        /// <returns>An array of the lines of text in a file.</returns>
        public static string[] ReadAllLines(string rsPath, Encoding reEncoding = null)
        {
            try
            {
                if (reEncoding != null)
                {
                    return File.ReadAllLines(PathHelper.ToLongPath(rsPath, false), 
                        reEncoding);
                }
                else
                {
                    return File.ReadAllLines(PathHelper.ToLongPath(rsPath, false));
                }
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Reads a file's content as an array of bytes.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsPath">Assumed to be an existing file.</param>
        /// <returns>The binary bytes contained in a file.</returns>
        public static byte[] ReadAllBytes(string rsPath)
        {
            try
            {
                return File.ReadAllBytes(PathHelper.ToLongPath(rsPath, false));
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Writes a string to a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will create the file if it does not exist.
        /// This function will overwrite the file if it already exists.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsPath">Path to file.</param>
        /// <param name="rsText">Text to write to file.</param>
        /// <param name="reEncoding">Indicates the file's encoding if known, otherwise null.</param>
        public static void WriteAllText(string rsPath, 
                             string rsText, 
                             Encoding reEncoding = null)
        {
            try
            {
                if (reEncoding != null)
                {
                    File.WriteAllText(PathHelper.ToLongPath(rsPath, false), rsText, reEncoding);
                }
                else
                {
                    File.WriteAllText(PathHelper.ToLongPath(rsPath, false), rsText);
                }
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Writes a string to the end of a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will create the file if it does not exist.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsPath">Path to file.</param>
        /// <param name="rsText">Text to write to file.</param>
        /// <param name="reEncoding">Indicates the file's encoding if known, otherwise null.</param>
        public static void AppendAllText(string rsPath, 
                             string rsText,
                             Encoding reEncoding = null)
        {
            try
            {
                if (reEncoding != null)
                {
                    File.AppendAllText(PathHelper.ToLongPath(rsPath, false), 
                                       rsText, 
                                       reEncoding);
                }
                else
                {
                    File.AppendAllText(PathHelper.ToLongPath(rsPath, false), rsText);
                }
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Writes some lines to a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will create the file if it does not exist.
        /// This function will overwrite the file if it exists.
        /// This function allows for the lines to be written in a specific
        /// encoding.
        /// </summary>
        /// <param name="rsPath">Path to file.</param>
        /// <param name="reLines">Lines to write to file.</param>
        /// <param name="reEncoding">Indicates the file's encoding if known, otherwise null.</param>
        public static void WriteAllLines(string                  rsPath, 
                             IEnumerable<string> reLines, 
                             Encoding                 reEncoding = null)
        {
            try
            {
                if (reEncoding != null)
                {
                    File.WriteAllLines(PathHelper.ToLongPath(rsPath, false), 
                                       reLines, 
                                       reEncoding);
                }
                else
                {
                    File.WriteAllLines(PathHelper.ToLongPath(rsPath, false), 
                                       reLines);
                }
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Appends some lines to a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function assumes that the file exists.
        /// This function allows for the lines to be written in a specific
        /// encoding.
        /// </summary>
        /// <param name="rsPath">Path to file.</param>
        /// <param name="reLines">Lines to write to file.</param>
        /// <param name="reEncoding">Indicates the file's encoding if known, otherwise null.</param>
        public static void AppendAllLines(string                  rsPath,
                             IEnumerable<string> reLines,
                             Encoding                 reEncoding = null)
        {
            try
            {
                if (reEncoding != null)
                {
                    File.AppendAllLines(PathHelper.ToLongPath(rsPath, false),
                                        reLines,
                                        reEncoding);
                }
                else
                {
                    File.AppendAllLines(PathHelper.ToLongPath(rsPath, false),
                                        reLines);
                }
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Writes the content of an array or byte to a file.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function will create the file if it doesn't exist.
        /// This function may throw detailed exceptions on problems.
        /// </summary>
        /// <param name="rsPath">Path to file.</param>
        /// <param name="rbBytes">Array of bytes to write to file.</param>
        public static void WriteAllBytes(string rsPath, byte[] rbBytes)
        {
            try
            {
                // A null byte array throws from File.WriteAllBytes and arrives here with the path
                // attached.
                File.WriteAllBytes(PathHelper.ToLongPath(rsPath, false), rbBytes);
            }
            catch (Exception rqE)
            {
                ExceptionExtensions.AddDataEntry(rqE, Literals.StringResources.Resource119(), rsPath);
                throw;
            }
        }



        /// <summary>
        /// Given the path to a file, we try to determine the encoding by peeking
        /// at its encoding definition or by parsing the contents. This uses values
        /// that were experimentally determined to produce good results in most
        /// cases.
        /// </summary>
        /// <param name="rsPath">A path to a file.</param>
        /// <returns>Assumed encoding for file.</returns>
        public static Encoding DetectEncoding(string rsPath)
        {
            // The non-ASCII flag is dropped; callers that need it use DetectEncodingFromFile.
            return FileHelper.DetectEncodingFromFile(rsPath, 
                out bool bNotASCII, 
                65536);
        }



        /// <summary>
        /// Given the path to a file, we try to determine the encoding by peeking
        /// at its encoding definition or by parsing the contents. This uses values
        /// that were experimentally determined to produce good results in most
        /// cases.
        /// </summary>
        /// <param name="rsPath">A path to a file.</param>
        /// <param name="rbNotASCII">Indicates if a file has non-ASCII characters
        /// or not.</param>
        /// <param name="riBufferSize">How many bytes to read, default is 65536 bytes.</param>
        /// <returns>Assumed encoding for file.</returns>
        public static Encoding DetectEncodingFromFile(string rsPath, 
            out bool rbNotASCII, 
            int riBufferSize = 65536)
        {
            rbNotASCII = false;

            try
            {
                // The reader starts with the OEM encoding and detects byte order marks. If
                // CurrentEncoding still equals OEM after the first read, no BOM was found and the
                // bytes are scanned below.
                using (StreamReader reReader = new StreamReader(
                    PathHelper.ToLongPath(rsPath, false), 
                    EncodingHelper.OemEncoding(), 
                    true))
                {
                    // Peek forces the first read, which is when the reader settles CurrentEncoding
                    // from any BOM.
                    reReader.Peek();

                    var reEncoding = reReader.CurrentEncoding;

                    if (reEncoding == EncodingHelper.OemEncoding())
                    {
                        // The size is capped at 10,000,000 before the cast to int and then limited
                        // by the requested buffer size. A 3 MB file with the default 65536 reads
                        // 65536 bytes; a 100-byte file reads 100.
                        long liFileSize = Math.Min(
                            reReader.BaseStream.Length, 
                            10000000);

                        int iBufferSize = (int)Math.Min(
                            liFileSize, 
                            riBufferSize);

                        byte[] riBuffer = new byte[iBufferSize];
                        // Rewinds past the bytes the reader already buffered during Peek, so the
                        // scan starts at the first byte of the file.
                        reReader.BaseStream.Position = 0;

                        int iCountRead = reReader.BaseStream.Read(
                            riBuffer, 
                            0, 
                            iBufferSize);

                        // The stream is no longer needed once the bytes are copied out. The
                        // disposal by using later is a second dispose of the same reader.
                        reReader.Dispose();

                        bool bFoundProof = false;

                        // One well-formed UTF-8 lead byte followed by its continuation bytes is
                        // enough proof; 4-, 3- and 2-byte forms are checked in that order. Any
                        // other byte of 0x80 or above only marks the file as non-ASCII.
                        for (int iByte = 0; iByte < iCountRead; ++iByte)
                        {
                            // The bounds tests use the buffer length, not the count read; they
                            // differ only if Read returned fewer bytes than requested.
                            if ((riBuffer[iByte] & 0xF8) == 0xF0 &&
                                iByte + 3 < riBuffer.Length &&
                                ((riBuffer[iByte + 1] & 0xC0) == 0x80) &&
                                ((riBuffer[iByte + 2] & 0xC0) == 0x80) &&
                                ((riBuffer[iByte + 3] & 0xC0) == 0x80))
                            {
                                bFoundProof = true;
                                break;
                            }
                            else if ((riBuffer[iByte] & 0xF0) == 0xE0 &&
                                     iByte + 2 < riBuffer.Length &&
                                     ((riBuffer[iByte + 1] & 0xC0) == 0x80) &&
                                     ((riBuffer[iByte + 2] & 0xC0) == 0x80))
                            {
                                bFoundProof = true;
                                break;
                            }
                            else if ((riBuffer[iByte] & 0xE0) == 0xC0 &&
                                     iByte + 1 < riBuffer.Length &&
                                     (riBuffer[iByte + 1] & 0xC0) == 0x80)
                            {
                                bFoundProof = true;
                                break;
                            }
                            else if (riBuffer[iByte] >= 0x80)
                            {
                                rbNotASCII = true;
                            }
                        }

                        if (bFoundProof)
                        {
                            reEncoding = Encoding.UTF8;
                        }
                        else
                        {
                            // With no proof of UTF-8, a pure-ASCII file or a file with unproven
                            // high bytes is read as OEM.
                            reEncoding = EncodingHelper.OemEncoding();
                        }
                    }

                    return reEncoding;
                }
            }
            catch (IOException rqE)
            {
                // The path is added to the message only when the message does not already name it,
                // so it is never shown twice.
                if (!rqE.Message.Contains(rsPath))
                {
                    throw new IOException(StringExtensions.ToQuoted(rsPath) + Literals.StringResources.Resource14() + rqE.Message,
                        rqE);
                }
                else
                {
                    throw;
                }
            }
        }



        /// <summary>
        /// Find the next path after a given file that doesn't exist on disk.
        ///
        /// If given file doesn't exist then the given file path is returned.
        ///
        /// If given file does exist, then this function will create a new path
        /// by appending the first available number, starting at 2.
        /// </summary>
        /// <param name="rsPath">A path to a file.</param>
        /// <param name="rqWarn">An optional function to call if there's a
        /// problem determining the next path.</param>
        /// <returns>A path that doesn't appear to exist on disk, very likely
        /// but not always.</returns>
        public static string GetUniqueFilePath(string rsPath, Action<string, Exception> rqWarn = null)
        {
            // A path that exists is returned unchanged only when it is free; Exists also answers
            // false when the check fails, so the result is a best guess and can race with other
            // writers.
            if (FileHelper.Exists(rsPath, rqWarn))
            {
                string rsDir       = PathHelper.GetParentDirectory(rsPath);
                string rsFile      = Path.GetFileNameWithoutExtension(rsPath);
                string rsExtension = Path.GetExtension(rsPath);
                // Starts at 1 and is raised before first use, so the first candidate carries 2.
                int    iNext       = 1;

                do
                {
                    ++iNext;
                    // The directory and the bare name are kept, and the number is joined in
                    // between fixed separator strings before the original extension.
                    rsPath = Path.Combine(rsDir, rsFile) + Literals.StringResources.Resource126() + 
                        iNext.ToString() + Literals.StringResources.Resource63() + rsExtension;
                }
                while (FileHelper.Exists(rsPath, rqWarn));
            }

            return rsPath;
        }



        /// <summary>
        /// Get information about an existing file that has been versioned.
        /// This function attempts to treat forward slashes as backslashes.
        /// This function does not catch exceptions.
        ///
        /// Not all files have version information, so use of this function
        /// is limited to files where versioning is well established.
        /// </summary>
        /// <param name="rsPath">An existing file that probably has
        /// versioning information, like an EXE, DLL, or similar file.</param>
        /// <returns>File version information.</returns>
        public static FileVersionInfo GetVersionInfo(string rsPath)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(PathHelper.ToLongPath(rsPath, false));
            }
            catch (NotSupportedException)
            {
                // The NotSupportedException is turned into FileNotFoundException only when the
                // file is really absent; otherwise the original exception is rethrown.
                if (!FileHelper.Exists(rsPath))
                {
                    throw new FileNotFoundException(rsPath);
                }
                else
                {
                    throw;
                }
            }
        }

        #endregion
    }
}
