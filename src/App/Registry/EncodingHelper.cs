using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace App.Registry
{
	/// <summary>
	/// Encoding lookup and conversion helpers. The OEM and ANSI encodings are resolved lazily and
	/// then cached.
	/// </summary>
	public static class EncodingHelper
	{
		#region Fields (3)

		private static System.Text.Encoding _DOS;
		public const string OemCodePageName = "ibm850";
		private static System.Text.Encoding _WINDOWS_1252;

		#endregion Fields (3)

		#region Methods (9)

		// Public Methods (9)

		/// <summary>Tries to retrieve an <paramref name="encodingDisplayName"/> encoding display name from its name.</summary>
		/// <param name="encodingDisplayName">A <see cref="System.String"/> containing the encoding display name from which to extract the encoding name.</param>
		/// <param name="throwOnInvalidArgs">[Optional] <see langword="true" /> to throw an exception if the contract requirements are not respected; 
		/// otherwise, <see langword="false" />.
		/// True if an exception should be thrown when the contract is not respected; otherwise, false. 
		/// Default value is <see langword="true" />.
		/// </param>
		/// <returns>The name of the encoding if one has been found (e.g. <c>for 'UTF-8 Unicode (UTF-8)'</c> it returns <c>'utf-8'</c>); otherwise
		/// <c>null</c>.
		/// </returns>
		/// <exception cref="GalvoNex.OnlineInstaller.InvalidArgumentException">Could not find an <see cref="System.Text.EncodingInfo"/> representing the
		/// <paramref name="encodingDisplayName"/>.
		/// </exception>
		public static string GetEncodingNameByDisplayName(string encodingDisplayName, bool throwOnInvalidArgs = true)
		{
			if (encodingDisplayName != null)
			{
				// The match is exact and case-sensitive on the display name. A null name skips the
				// lookup and goes to the throw-or-null path.
				var pi = System.Text.Encoding.GetEncodings().FirstOrDefault(x => x.DisplayName == encodingDisplayName);

				if (pi != null)
				{
					return pi.Name;
				}
			}

			if (throwOnInvalidArgs)
			{
				throw new GalvoNex.OnlineInstaller.InvalidArgumentException(Translator.TranslateText(Literals.StringResources.Resource46()), encodingDisplayName);
			}

			return null;
		}

		/// <summary>Tries to retrieve an <paramref name="encodingNameOrDisplayName"/> encoding display name from its name.</summary>
		/// <param name="encodingNameOrDisplayName">A <see cref="System.String"/> containing the encoding display name from which to extract the encoding
		/// name. This argument can be a name, such as 'us-ascii', or a display name, such as 'US-ASCII'.
		/// </param>
		/// <param name="throwOnInvalidArgs">[Optional] <see langword="true" /> to throw an exception if the contract requirements are not respected; 
		/// otherwise, <see langword="false" />.
		/// <para></para>True if an exception should be thrown when the contract is not respected; otherwise, false. 
		/// <para></para>Default value is <see langword="true" />.
		/// </param>
		/// <returns>An <see cref="System.Text.Encoding">Encoding</see> object; otherwise an exception may be thrown.</returns>
		/// <exception cref="GalvoNex.OnlineInstaller.InvalidArgumentException">Could not find an <see cref="System.Text.EncodingInfo">EncodingInfo</see>
		/// representing the <paramref name="encodingNameOrDisplayName"/>.
		/// </exception>
		public static System.Text.Encoding GetEncodingByName(string encodingNameOrDisplayName, bool throwOnInvalidArgs = true)
		{
			foreach (var eui in System.Text.Encoding.GetEncodings())
			{
				// Name and display name are both compared, ignoring case under the current
				// culture, so either form of a name resolves.
				if (string.Equals(eui.Name, encodingNameOrDisplayName, StringComparison.CurrentCultureIgnoreCase) ||
					string.Equals(eui.DisplayName, encodingNameOrDisplayName, StringComparison.CurrentCultureIgnoreCase))
				{
					// The encoding is rebuilt from eui.Name, so the returned Encoding uses default
					// fallbacks.
					return System.Text.Encoding.GetEncoding(eui.Name);
				}
			}
			if (throwOnInvalidArgs)
			{
				throw new GalvoNex.OnlineInstaller.InvalidArgumentException(Translator.TranslateFormat(Literals.StringResources.Resource47(), encodingNameOrDisplayName));
			}

			return null;
		}

		public static OrderedDictionary BuildEncodingOptions(bool includeAutomatic, bool includeStandard)
		{
			var dico = new OrderedDictionary();

			// The extra Resource52 entry is added only when at least one of the special options is
			// requested. It always follows them, before the system encodings.
			if (includeAutomatic || includeStandard)
			{
				if (includeAutomatic)
				{
					dico.Add(Literals.StringResources.Resource48(), Translator.TranslateText(Literals.StringResources.Resource49()));
				}

				if (includeStandard)
				{
					dico.Add(Literals.StringResources.Resource50(), Translator.TranslateText(Literals.StringResources.Resource51()));
				}
				dico.Add(Literals.StringResources.Resource52(), Literals.StringResources.Resource53());
			}

			// Sorted by display name for presentation. Names already present, including any
			// special key equal to a system name, are skipped, because OrderedDictionary.Add
			// throws on a duplicate key.
			foreach (var encoding in System.Text.Encoding.GetEncodings().OrderBy(x => x.DisplayName))
			{
				if (!dico.Contains(encoding.Name))
				{
					dico.Add(encoding.Name, encoding.DisplayName);
				}
			}

			return dico;
		}

		public static System.Text.Encoding OemEncoding()
		{
			// Lazy caching without a lock. Concurrent first calls may each create an instance, and
			// the last one written wins.
			if (_DOS == null)
			{
				_DOS = System.Text.Encoding.GetEncoding(Literals.StringResources.Resource54());
			}

			return _DOS;
		}

		/// <summary>Gets a character from a byte, using <see cref="OemEncoding"/>.</summary>
		public static char DecodeOemByte(int value)
		{
			// Only the low 8 bits of value are used, so 0x141 decodes the same as 0x41.
			return OemEncoding().GetChars(new[] { (byte)value })[0];
		}

		public static System.Text.Encoding AnsiEncoding()
		{
			if (_WINDOWS_1252 == null)
			{
				_WINDOWS_1252 = System.Text.Encoding.GetEncoding(Literals.StringResources.Resource55());
			}

			return _WINDOWS_1252;
		}

		/// <summary>Gets a character from a byte, using <see cref="AnsiEncoding"/>.</summary>
		public static char DecodeAnsiByte(int value)
		{
			// Same truncation as DecodeOemByte. Values above 255 wrap.
			return AnsiEncoding().GetChars(new[] { (byte)value })[0];
		}

		/// <summary>Converts the string into another encoding.
		/// <para></para>The destination encoding must be <see langword="Unicode" />, <see langword="UTF8" />, <see langword="ASCII" />.
		/// </summary>
		/// <param name="value">A <see cref="System.String"/> to convert.</param>
		/// <param name="fromEncoding">The source encoding. This must be the encoding of <paramref name="value"/></param>
		/// <param name="toEncoding">The destination encoding.</param>
		/// <returns>A <see cref="System.String"/> in its destination encoding.</returns>
		public static string ConvertText(string value, System.Text.Encoding fromEncoding, System.Text.Encoding toEncoding)
		{
			// This is a reference comparison. Equal but distinct Encoding instances still go
			// through a full byte round trip.
			if (toEncoding == fromEncoding)
			{
				return value;
			}

			var fromBytes = fromEncoding.GetBytes(value);
			// Characters the target cannot represent are replaced according to the target
			// encoding's fallback. Text can change silently.
			var toBytes = System.Text.Encoding.Convert(fromEncoding, toEncoding, fromBytes);
			return toEncoding.GetString(toBytes);
		}

		public static bool IsUnicodeEncoding(this System.Text.Encoding encoding)
		{
			// This is a reference comparison against the shared static instances. An Encoding
			// obtained with different settings, even for UTF-8, returns false.
			return encoding == System.Text.Encoding.Unicode ||
			       encoding == System.Text.Encoding.UTF8 ||
			       encoding == System.Text.Encoding.UTF7 ||
			       encoding == System.Text.Encoding.UTF32;
		}

		#endregion Methods (9)
	}
}
