using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalvoNex.OnlineInstaller;

namespace App.Registry
{
	/// <summary>
	/// Static helpers that create, move, copy, delete and write-test directories. Paths passed to
	/// the IO calls go through PathHelper.ToLongPath first, so long paths reach the file system
	/// unchanged by these helpers.
	/// </summary>
	public static class DirectoryHelper
	{
		#region Fields (1)

		private const string _RECYCLE_BIN = "$Recycle.Bin";

		#endregion Fields (1)

		#region Methods (12)

		// Public Methods (12)

		/// <summary>Determines whether a <paramref name="directoryPath"/> directory exists, while catching an exceptions that may occur.</summary>
		/// <param name="directoryPath">A <see cref="System.String"/> that contains the full path.</param>
		/// <param name="handler">[Optional] A <see cref="System.Action{System.String, System.Exception}"/> that constitutes an additional error handler.
		/// <list type="number">
		/// <item>First argument: The directory path that was checked</item>
		/// <item>Second argument: The thrown exception</item>
		/// </list>
		/// Default value is a <see langword="null" /> reference.
		/// </param>
		/// <returns><see langword="true"/> if <paramref name="directoryPath"/> refers to an existing directory; otherwise, <see langword="false"/>.</returns>
		public static bool DirectoryExists(string directoryPath, System.Action<string, System.Exception> handler = null)
		{
			// Blank paths, paths with invalid characters and paths holding a special token are
			// rejected before any IO call, so they report false without invoking the handler.
			if (StringExtensions.IsBlank(directoryPath) || PathHelper.HasInvalidPathChars(directoryPath) || PathHelper.ContainsSpecialToken(directoryPath))
			{
				return false;
			}

			try
			{
				// Any exception from the check is swallowed. The optional handler sees it, and the
				// caller only sees false.
				return System.IO.Directory.Exists(PathHelper.ToLongPath(directoryPath, false));
			}
			catch (Exception ex)
			{
				handler?.Invoke(directoryPath, ex);
				return false;
			}
		}

		public static bool IsWritableDirectory(string directoryPath)
		{
			// Only root paths qualify. The result is whether a fixed entry under that root exists
			// as a directory, not whether a write succeeds.
			return PathHelper.IsRootPath(directoryPath) && DirectoryExists(System.IO.Path.Combine(directoryPath, Literals.StringResources.Resource33()), handler: null);
		}

		/// <summary>
		/// relatedPath is accepted but not read here.
		/// </summary>
		public static void CreateNewDirectory(string directoryPath, string relatedPath = null)
		{
			if (DirectoryExists(directoryPath, handler: null))
			{
				// Fails fast when the directory already exists. CreateDirectoryIfAbsent would
				// otherwise succeed silently on an existing directory.
				throw new ObjectExistsException(Literals.StringResources.Resource34(), directoryPath);
			}

			CreateDirectoryIfAbsent(directoryPath);
		}

		public static void CreateDirectoryIfAbsent(string directoryPath)
		{
			try
			{
				System.IO.Directory.CreateDirectory(PathHelper.ToLongPath(directoryPath, false));
			}
			catch (IOException ex)
			{
				// -2147024713 is the HRESULT this method treats as "already exists". Only that
				// IOException is absorbed, so a race where another process creates the directory
				// first is not an error.
				if (ex.HResult != -2147024713)
				{
					// Rethrow anything but "already exists"
					throw;
				}
			}
		}

		/// <summary>Moves a <paramref name="sourceDirectoryPath"/> directory and its contents to a new <paramref name="destinationDirectoryPath"/> location.</summary>
		/// <param name="sourceDirectoryPath">The path of the directory to move.</param>
		/// <param name="destinationDirectoryPath">The path to the new location for <paramref name="sourceDirectoryPath"/>.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="sourceDirectoryPath"/> or <paramref name="destinationDirectoryPath"/> is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="sourceDirectoryPath"/> or <paramref name="destinationDirectoryPath"/> is an empty string (""), contains only white space, or contains one or more invalid characters.</exception>
		/// <exception cref="System.IO.FileNotFoundException">An attempt was made to move a directory with a file name as destination.</exception>
		/// <exception cref="System.IO.DirectoryNotFoundException"><paramref name="sourceDirectoryPath"/> does not specify an existing directory, or the destination directory is invalid. For example, it is on an unmapped drive.</exception>
		/// <exception cref="System.IO.IOException">The destination directory already exists -or- An attempt is made to move a directory to a different volume.</exception>
		/// <exception cref="System.IO.PathTooLongException">The combination of <paramref name="sourceDirectoryPath"/> and <paramref name="destinationDirectoryPath"/> or the resulting directory name exceeds the system-defined maximum length.</exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required permissions for a source or target directory.</exception>
		/// <exception cref="System.NotSupportedException">The directory refers to a non-file device, such as <c>LPT1:</c>, <c>LPT2:</c>, <c>CON:</c>, <c>AUX:</c>, <c>COM1:</c>, <c>COM2:</c>, <c>COM3:</c>, <c>PRN:</c>, or <c>NUL:</c>.</exception>
		/// <exception cref="System.UnauthorizedAccessException">Access was denied.</exception>
		public static void MoveDirectory(string sourceDirectoryPath, string destinationDirectoryPath)
		{
			try
			{
				System.IO.Directory.Move(PathHelper.ToLongPath(sourceDirectoryPath, false), PathHelper.ToLongPath(destinationDirectoryPath, false));
			}
			catch (IOException ex)
			{
				string message;
				// This comparison may itself throw, replacing the move failure with its own
				// exception.
				if (PathHelper.ArePathsEqualOrThrow(sourceDirectoryPath, destinationDirectoryPath))
				{
					// The message differs when source and destination are the same path. Both
					// cases keep the original IOException as the inner exception.
					message = Translator.TranslateFormat(Literals.StringResources.Resource35(), sourceDirectoryPath, ex);
				}
				else
				{
					message = Translator.TranslateFormat(Literals.StringResources.Resource36(), sourceDirectoryPath, ex);
				}

				throw new System.IO.IOException(message, ex);
			}
		}

		/// <summary>Deletes the directory <paramref name="directoryPath"/>, including sub-directories and files in this directory.</summary>
		/// <param name="directoryPath">The directory to delete <b>recursively</b>.</param>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.</exception>
		/// <exception cref="System.IO.PathTooLongException">The directory path is too long.</exception>
		public static void DeleteDirectoryTree(string directoryPath)
		{
			// A missing directory is a no-op rather than an error, so repeated deletes are
			// harmless.
			if (!DirectoryExists(directoryPath, handler: null))
			{
				return;
			}

			// If we are in the folder, go one level up
			if (PathHelper.ArePathsEqual(System.IO.Directory.GetCurrentDirectory(), directoryPath, StringComparison.CurrentCultureIgnoreCase))
			{
				var dir = System.IO.Path.GetDirectoryName(directoryPath);
				if (dir != null)
				{
					System.IO.Directory.SetCurrentDirectory(dir);
				}
			}

			// ToList snapshots the entries before deleting anything. Deleting while the lazy
			// enumeration is still running could skip or fail on entries.
			foreach (var fd in EnumerateEntriesMatching(directoryPath, Literals.StringResources.Resource37(), System.IO.SearchOption.TopDirectoryOnly).ToList())
			{
				// Subdirectories recurse depth-first, so each one is empty by the time
				// Directory.Delete runs on it. Files go through FileHelper.DeleteWithRetry.
				if (DirectoryExists(fd, handler: null))
				{
					DeleteDirectoryTree(fd);
				}
				else
				{
					FileHelper.DeleteWithRetry(fd);
				}
			}

			// Remove the now empty folder
			System.IO.Directory.Delete(directoryPath);
		}

		/// <summary>Parses the specified <paramref name="searchPattern"/> against the files of a <paramref name="directoryPath"/> directory, in the specified
		/// <paramref name="searchOption"/> (all subdirectories, or top directory only). The result is created by enumerating the directories, so it can be
		/// changed on the fly while enumerating.
		/// </summary>
		/// <param name="directoryPath">A <see cref="System.String"/> that contains the full path.</param>
		/// <param name="searchPattern">A <see cref="System.String"/> containing the search pattern to use to select files in the current directory. The
		/// pattern may be a literal path that specifies a particular file name, or it may contain wildcard characters (* and ?) or regular expressions.
		/// </param>
		/// <param name="searchOption">[Optional] A <see cref="System.IO.SearchOption"/> value that determines whether a search is conducted in all
		/// subdirectories.
		/// Default value is <see cref="System.IO.SearchOption.TopDirectoryOnly">TopDirectoryOnly</see>.
		/// </param>
		/// <returns>A collection of the full names (including paths) of the files found in <remarks>
		///   <paramref name="directoryPath" />
		/// </remarks>, that matches <remarks>
		///   <paramref name="searchPattern" />
		/// </remarks>, in the specified <remarks>
		///   <paramref name="searchOption" />
		/// </remarks>.</returns>
		public static IEnumerable<string> EnumerateFilesMatching(string directoryPath, string searchPattern, System.IO.SearchOption searchOption = System.IO.SearchOption.TopDirectoryOnly)
		{
			// The file system returns every entry for the Resource38 pattern, and the regex does
			// the real matching on the file name alone. Directory parts of the path never match or
			// fail the pattern.
			var regex = PatternHelper.BuildComparisonRegex(searchPattern, System.StringComparison.CurrentCultureIgnoreCase, true);
			// The enumeration is lazy. IO errors surface while the caller iterates, not at this
			// call.
			return System.IO.Directory.EnumerateFiles(directoryPath, Literals.StringResources.Resource38(), searchOption).Where(x => regex.IsMatch(System.IO.Path.GetFileName(x)));
		}

		/// <summary>Parses the specified <paramref name="searchPattern"/> against the files and the directories of a <paramref name="directoryPath"/> directory, in the specified
		/// <paramref name="searchOption"/> (all subdirectories, or top directory only). The result is created by enumerating the directories, so it can be
		/// changed on the fly while enumerating.
		/// </summary>
		/// <param name="directoryPath">A <see cref="System.String"/> that contains the full path.</param>
		/// <param name="searchPattern">A <see cref="System.String"/> containing the search pattern to use to select files and directories in the current
		/// directory. The pattern may be a literal path that specifies a particular file name, or it may contain wildcard characters (* and ?)
		/// or regular expressions.
		/// </param>
		/// <param name="searchOption">[Optional] A <see cref="System.IO.SearchOption"/> value that determines whether a search is conducted in all
		/// subdirectories.
		/// Default value is <see cref="System.IO.SearchOption.TopDirectoryOnly">TopDirectoryOnly</see>.
		/// </param>
		/// <returns>A collection of the full names (including paths) of the files and the directories found in <remarks>
		/// <paramref name="directoryPath"/>
		/// </remarks>, that matches <remarks>
		/// <paramref name="searchPattern"/>
		/// </remarks>, in the specified <remarks>
		/// <paramref name="searchOption"/>
		/// </remarks>.</returns>
		public static IEnumerable<string> EnumerateEntriesMatching(string directoryPath, string searchPattern, System.IO.SearchOption searchOption = System.IO.SearchOption.TopDirectoryOnly)
		{
			var regex = PatternHelper.BuildComparisonRegex(searchPattern, StringComparison.CurrentCultureIgnoreCase, true);
			// Same filtering as EnumerateFilesMatching, but directories are returned along with
			// files.
			return System.IO.Directory.EnumerateFileSystemEntries(directoryPath, Literals.StringResources.Resource38(), searchOption).Where(x => regex.IsMatch(System.IO.Path.GetFileName(x)));
		}

		/// <summary>Creates all directories and subdirectories in the specified <paramref name="path"/>.</summary>
		/// <param name="path">The directory path to create.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="path"/> is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="path"/> is an empty <see cref="System.String"/>, contains only white space, or
		/// contains one or more invalid characters; or, <paramref name="path"/> refers to a non-file device, such as <c>LPT1</c>, <c>LPT2</c>,
		/// <c>CON</c>, <c>AUX</c>, <c>COM1</c>, <c>COM2</c>, <c>COM3</c>, <c>PRN</c>, or <c>NULL</c>.
		/// </exception>
		/// <exception cref="System.IO.IOException"><paramref name="path"/> refers to a file that is not on a recognized drive.</exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required access.</exception>
		/// <exception cref="System.NotSupportedException"><paramref name="path"/> contains one or more a colon (:) within the string (e.g.
		/// <c>ceTe:st</c>; <c>C:\ceTest</c> is okay, <c>C:\ceTe:st</c> is not.
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed the system-defined maximum length.</exception>
		/// <exception cref="System.IO.DirectoryNotFoundException">The network is not accessible.</exception>
		/// <exception cref="GalvoNex.OnlineInstaller.ObjectExistsException"><paramref name="path"/> points to an existing
		/// <see cref="System.IO.Directory"/>.</exception>
		public static void CreateDirectoryStrict(string path)
		{
			if (DirectoryExists(path, handler: null))
			{
				throw new ObjectExistsException(Literals.StringResources.Resource34(), path);
			}

			// Unlike CreateDirectoryIfAbsent, this passes the path straight through without
			// long-path conversion.
			System.IO.Directory.CreateDirectory(path);
		}

		/// <summary>Copies all files and subdirectories found in the <paramref name="sourceDirectoryPath"/> to the
		/// <paramref name="destinationDirectoryPath"/>.
		/// </summary>
		/// <param name="sourceDirectoryPath">A <see cref="System.String"/> containing the path of the directory from whom to copy.</param>
		/// <param name="destinationDirectoryPath">A <see cref="System.String"/> containing the path of the directory to where copy to.</param>
		/// <param name="overwrite"><see langword="true"/> if the function can overwrite existing files in <paramref name="destinationDirectoryPath"/>,
		/// <see langword="false"/> otherwise.
		/// </param>
		/// <exception cref="GalvoNex.OnlineInstaller.ObjectExistsException"><paramref name="destinationDirectoryPath"/> exists and
		/// <paramref name="overwrite"/> is <see langword="false"/>.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="sourceDirectoryPath"/> or <paramref name="destinationDirectoryPath"/> is an empty
		/// <see cref="System.String"/>, contains only white space, or contains one or more invalid characters; or
		/// <paramref name="sourceDirectoryPath"/> or <paramref name="destinationDirectoryPath"/> refer to a non-file device, such as
		/// <c>LPT1</c>, <c>LPT2</c>, <c>CON</c>, <c>AUX</c>, <c>COM1</c>, <c>COM2</c>, <c>COM3</c>, <c>PRN</c>, or
		/// <c>NULL</c>.
		/// </exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="sourceDirectoryPath"/> or <paramref name="destinationDirectoryPath"/> is
		/// <see langword="null" />.
		/// </exception>
		/// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed the system-defined maximum length.</exception>
		/// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid, such as being on an unmapped drive.</exception>
		/// <exception cref="System.Security.SecurityException">The caller does not have the required Code Access Security (CAS) permission.</exception>
		/// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.</exception>
		public static void CopyDirectory(string sourceDirectoryPath, string destinationDirectoryPath, bool overwrite)
		{
			// With overwrite set, an existing destination is merged into rather than cleared.
			// Files already in the destination that are absent from the source remain.
			if (DirectoryExists(destinationDirectoryPath, handler: null))
			{
				if (!overwrite)
				{
					throw new ObjectExistsException(Literals.StringResources.Resource39(), destinationDirectoryPath,
						new Argument(Literals.StringResources.Resource40(), sourceDirectoryPath),
						new Argument(Literals.StringResources.Resource41(), overwrite));
				}
			}
			else
			{
				// The tree is created on demand at each level, so nested destinations need not
				// exist beforehand.
				System.IO.Directory.CreateDirectory(destinationDirectoryPath);
			}

			// Copy all files
			foreach (var path in System.IO.Directory.EnumerateFileSystemEntries(sourceDirectoryPath))
			{
				// Directories recurse with the same overwrite flag. With overwrite false,
				// File.Copy throws on the first name clash, and files copied before that point
				// stay in place.
				if (DirectoryExists(path, handler: null))
				{
					CopyDirectory(path, System.IO.Path.Combine(destinationDirectoryPath, System.IO.Path.GetFileName(path)), overwrite);
				}
				else
				{
					var target = System.IO.Path.Combine(destinationDirectoryPath, System.IO.Path.GetFileName(path));
					System.IO.File.Copy(path, target, overwrite);
				}
			}
		}

		/// <summary>Determines whether a <paramref name="directoryPath"/> directory's files and subdirectories could be modified;
		/// <para/>That is to ensure there is write rights to add and delete files and subdirectories.
		/// </summary>
		/// <param name="directoryPath">The full path of the directory to test.</param>
		/// <returns><see langword="true"/> if the <paramref name="directoryPath"/> could be modified, <see langword="false"/> otherwise.</returns>
		public static bool TestWriteAccess(string directoryPath)
		{
			// Records whether this method created the directory, so the outer finally removes only
			// what it made.
			var toDelete = false;

			try
			{
				if (!DirectoryExists(directoryPath, handler: null))
				{
					System.IO.Directory.CreateDirectory(directoryPath);
					toDelete = true;
				}

				// The tick suffix makes the probe file name unique enough not to clash with an
				// existing file.
				var probeFile = System.IO.Path.Combine(directoryPath, Literals.StringResources.Resource42() + System.DateTime.Now.Ticks.ToString());
				try
				{
					// Writing succeeds only with create rights. Any write failure maps to false
					// rather than an exception.
					System.IO.File.WriteAllText(probeFile, Literals.StringResources.Resource43());
					return true;
				}
				catch
				{
					return false;
				}
				finally
				{
					// The probe file is always deleted, even after a failed write. File.Delete on
					// a missing file does not throw, but a failed delete here reaches the outer
					// catch and turns the result into false.
					System.IO.File.Delete(probeFile);
				}
			}
			catch
			{
				return false;
			}
			finally
			{
				if (toDelete)
				{
					// The cleanup delete is best-effort. A failure must not override the access
					// result already returned.
					try
					{
						System.IO.Directory.Delete(directoryPath);
					}
					catch
					{
					}
				}
			}
		}

		public static void RemoveReadOnlyAttribute(string directory)
		{
			var directoryInfo = new System.IO.DirectoryInfo(directory);
			if (!directoryInfo.Exists)
			{
				// The path goes into Data as well as the message, so detailed reports can show it
				// as a separate field.
				var ex = new System.IO.DirectoryNotFoundException(string.Format(Literals.StringResources.Resource44(), directory));
				ex.AddDataEntry(Literals.StringResources.Resource45(), directory);
				throw ex;
			}

			if ((directoryInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
			{
				// Remove the read-only flag
				directoryInfo.Attributes ^= System.IO.FileAttributes.ReadOnly;
			}
		}

		#endregion Methods (12)
	}
}
