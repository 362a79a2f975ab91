using System;
using GalvoNex.OnlineInstaller;

namespace App.Registry
{
	public static class EnumHelper
	{
		#region Methods (3)

		// Public Methods (3)

		/// <summary>Indicates whether any of their values is equal to the <paramref name="values"/> list.</summary>
		/// <param name="enumValue">The first <see cref="System.Enum"/>.</param>
		/// <param name="values">The second <see cref="System.Enum"/> that constitute a list of values.</param>
		/// <returns><see langword="true"/> if <c><paramref name="enumValue"/> == <paramref name="values"/></c> is <see langword="true" />;
		/// otherwise, <see langword="false"/>.
		/// </returns>
		public static bool IsAnyOf(this System.Enum enumValue, params System.Enum[] values)
		{
			// Equals boxes and compares both type and value. The same number in a different enum
			// type does not match.
			foreach (var value in values)
			{
				if (Equals(enumValue, value))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>Converts the string representation of the name or numeric value of one or more enumerated constants to an equivalent enumerated
		/// object.
		/// </summary>
		/// <typeparam name="TEnum">The enumeration type to which to convert value.</typeparam>
		/// <param name="value">The string representation of the enumeration name or underlying value to convert.</param>
		/// <param name="ignoreCase">[Optional] <see langword="true" /> to ignore case; <see langword="false" /> to consider case.
		/// Default value is <see langword="false" />.
		/// </param>
		/// <returns>An enumeration object of type <typeparamref name="TEnum"/> whose value is represented by `<paramref name="value"/>'.</returns>
		/// <exception cref="GalvoNex.OnlineInstaller.InvalidEnumValueException"><typeparamref name="TEnum"/> is not an
		/// enumeration type, - or - `<paramref name="value"/>' is either an empty string or only contains white space, - or - it is
		/// out of range.
		/// </exception>
		public static TEnum ParseEnum<TEnum>(string value, bool ignoreCase = false)
		{
			if (value == null)
			{
				// Null maps to a fixed resource string, so parsing proceeds and fails or succeeds
				// like any other text instead of throwing ArgumentNullException.
				value = Literals.StringResources.Resource56();
			}

			try
			{
				return (TEnum)System.Enum.Parse(typeof(TEnum), value, ignoreCase);
			}
			catch (Exception ex)
			{
				// Every parse failure, including a TEnum that is not an enum, is wrapped with the
				// offending value and the target type recorded as arguments.
				throw new InvalidEnumValueException(Translator.TranslateFormat(Literals.StringResources.Resource57(), value, typeof(TEnum).Name), ex, new Argument(Literals.StringResources.Resource58(), value), new Argument(Literals.StringResources.Resource59(), typeof(TEnum)));
			}
		}

		/// <summary>Tries to convert the string representation of an enumerated constant; the return value indicates whether the conversion succeeded.</summary>
		public static bool TryParseEnum<TEnum>(string value, ref TEnum enumValue, bool ignoreCase = false)
		{
			if (value == null)
			{
				value = Literals.StringResources.Resource56();
			}

			try
			{
				// On failure enumValue keeps whatever the caller passed in, because it is a ref
				// parameter.
				enumValue = (TEnum)System.Enum.Parse(typeof(TEnum), value, ignoreCase);
				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion Methods (3)
	}
}
