using GalvoNex.OnlineInstaller;
using System;
namespace App.Registry
{
	/// <summary>
	/// Argument guard methods. Each returns its input on success so checks can be used inline, and
	/// builds translated messages on failure.
	/// </summary>
	public static class ArgumentGuard
	{
		#region Methods (18)

		// Public Methods (18)

		/// <summary>Throws an exception if the specified condition is not true.</summary>
		/// <param name="condition"><c>true</c> to not throw an exception; <c>false</c> to throw an exception.</param>
		/// <param name="message">A message that describes the assertion error.</param>
		/// <param name="arguments">Information that may be useful when focusing about why the exception was thrown.</param>
		/// <exception cref="ArgumentedException">Throws an exception if the specified condition is <c>false</c>.</exception>
		public static void Require(bool condition, string message, params Argument[] arguments)
		{
			if (!condition)
			{
				throw new ArgumentedException(Translator.TranslateFormat(Literals.StringResources.Resource64(), message), arguments);
			}
		}

		public static void NotNull(string varName, object value, string message = null)
		{
			if (value == null)
			{
				throw new ArgumentedException(StringExtensions.JoinNonBlank(Literals.StringResources.Resource13(), Translator.TranslateFormat(Literals.StringResources.Resource65(), varName), message), new Argument(varName, value));
			}
		}

		public static void IsNull(string varName, object value)
		{
			if (value != null)
			{
				throw new ArgumentedException(Translator.TranslateFormat(Literals.StringResources.Resource66(), varName), new Argument(varName, value));
			}
		}

		public static void OfType(string varName, object value, System.Type type)
		{
			NotNull(varName, value);

			// An exact type match is required. A subclass of type fails the check.
			if (!value.GetType().Equals(type))
			{
				throw new InvalidDataTypeException(varName, value, type);
			}
		}

		/// <summary>Ensures that an integer value is greater than or equal to another value.</summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="num">The first value to compare.</param>
		/// <param name="minRange">The second value to compare.</param>
		/// <returns>The input <paramref name="num"/> value.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="num"/> is smaller than <paramref name="minRange"/>. </exception>
		public static int AtLeast(string name, int num, int minRange)
		{
			if (num < minRange)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource67(), num, name, minRange));
			}

			return num;
		}

		/// <summary>Ensures that an integer value is less than or equal to another value.</summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="num">The first value to compare.</param>
		/// <param name="maxRange">The second value to compare.</param>
		/// <returns>The input <paramref name="num"/> value.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="num"/> is greater than <paramref name="maxRange"/>. </exception>
		public static int AtMost(string name, int num, int maxRange)
		{
			if (num > maxRange)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource68(), num, name, maxRange));
			}

			return num;
		}

		/// <summary>Ensures that a value is less than or equal to another value.</summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="num">The first value to compare.</param>
		/// <param name="maxRange">The second value to compare.</param>
		/// <returns>The input <paramref name="num"/> value.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="num"/> is greater than <paramref name="maxRange"/>. </exception>
		public static long AtMostLong(string name, long num, long maxRange)
		{
			if (num > maxRange)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource68(), num, name, maxRange));
			}

			return num;
		}

		/// <summary>Ensures that an integer value is within the specified range.</summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="num">The value to compare.</param>
		/// <param name="min">The minimum.</param>
		/// <param name="max">The maximum.</param>
		/// <param name="message">A formatted Message to convey to the caller. Optional: a default message is used when it is empty.</param>
		/// <returns>The input <paramref name="num"/> value.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">A out of range exception is thrown in any or both of this two possible cases:<list type="number"><item>A given number is less than the specified min.</item>
		/// <item>A given number is greater than the specified max.</item></list></exception>
		public static int InRange(string name, int num, int min, int max, string message = null)
		{
			// Both bounds are inclusive: with min 1 and max 10, the values 1 and 10 pass and 11
			// throws.
			if (num >= min && num <= max)
			{
				return num;
			}

			if (StringExtensions.IsBlank(message))
			{
				message = Translator.TranslateFormat(Literals.StringResources.Resource69(), num, name, min, max);
			}

			throw new ArgumentOutOfRangeException(name, message);
		}

		/// <summary>Throws an exception if the passed value is not defined for its enumeration type.</summary>
		public static Enum DefinedEnum(string name, Enum enumValue)
		{
			if (!Enum.IsDefined(enumValue.GetType(), enumValue))
			{
				throw new InvalidEnumValueException(name, enumValue);
			}

			return enumValue;
		}

		/// <summary>Throws an exception if the passed <paramref name="enum"/> value is not equal to <paramref name="compare"/>.</summary>
		public static Enum EnumEquals(string name, Enum @enum, Enum compare)
		{
			if (!@enum.Equals(compare))
			{
				throw new InvalidEnumValueException(name, @enum, compare);
			}

			return @enum;
		}

		/// <summary>Throws an exception if the passed <paramref name="num"/> value is not equal to <paramref name="compare"/>.</summary>
		public static int IntEquals(string name, int num, int compare)
		{
			if (num != compare)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource70(), num, name, compare));
			}

			return num;
		}

		/// <summary>Throws an exception if the passed <paramref name="text"/> value is not equal to <paramref name="compare"/>.</summary>
		public static string StringEquals(string name, string text, string compare)
		{
			if (text != compare)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource71(), text, name, compare));
			}

			return text;
		}

		/// <summary>Throws an exception if 'value' is not the same object as 'compare'.</summary>
		public static object ObjectEquals(string name, object value, object compare)
		{
			// These use reference equality on object. Two boxed copies of the same number count as
			// different.
			if (value != compare)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource72(), ValueFormatter.Format(value, int.MaxValue), name, ValueFormatter.Format(compare, int.MaxValue)));
			}

			return value;
		}

		public static object ObjectNotEquals(string name, object value, object compare)
		{
			if (value == compare)
			{
				throw new ArgumentOutOfRangeException(name, Translator.TranslateFormat(Literals.StringResources.Resource73(), ValueFormatter.Format(value, int.MaxValue), name, ValueFormatter.Format(compare, int.MaxValue)));
			}

			return value;
		}

		public static string MaxLength(string name, string text, int maxLen)
		{
			// A null text throws NullReferenceException here rather than a guard exception.
			if (text.Length > maxLen)
			{
				throw new StringTooLongException(name, text, maxLen);
			}

			return text;
		}

		public static object[] ArrayLength(string name, object[] items, int minLen)
		{
			// Null counts as length 0.
			var len = items == null ? 0 : items.Length;
			if (len < minLen)
			{
				throw new ArgumentedException(Translator.TranslateFormat(Literals.StringResources.Resource74(), len, name, minLen), new Argument(Literals.StringResources.Resource75(), len), new Argument(name, items), new Argument(Literals.StringResources.Resource76(), minLen));
			}

			return items;
		}

		/// <summary>Validates a string value for required values: Not <c>null</c> or an empty string.</summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="value">The string value to validate.</param>
		/// <returns>The input <paramref name="value"/>.</returns>
		/// <exception cref="ArgumentedException"><paramref name="value"/> is <c>null</c> or empty.</exception>
		public static string NotNullOrEmpty(string name, string value)
		{
			if (StringExtensions.IsBlank(value))
			{
				throw new ArgumentedException(Translator.TranslateFormat(Literals.StringResources.Resource77(), name), new Argument(name, value));
			}
			return value;
		}

		/// <summary>Validates that a string value holds text: not <c>null</c>, empty or white space.</summary>
		/// <param name="name">The parameter name.</param>
		/// <param name="value">The string value to validate.</param>
		/// <returns>The input <paramref name="value"/>.</returns>
		/// <exception cref="ArgumentedException"><paramref name="value"/> is <c>null</c>, empty or white space.</exception>
		public static string NotBlank(string name, string value)
		{
			if (!StringExtensions.HasText(value))
			{
				throw new ArgumentedException(Translator.TranslateFormat(Literals.StringResources.Resource78(), name), new Argument(name, value));
			}
			return value;
		}

		#endregion Methods (18)
	}
}

namespace GalvoNex.OnlineInstaller
{
	#region Types (1)

	/// <summary>
	/// Exception for a drive that cannot be found. Constructors that take fieldName also record it
	/// in Data under its own name.
	/// </summary>
	[Serializable]
	public class DriveNotFoundArgException : ArgumentedException
	{
		#region Constructors (6)

		public DriveNotFoundArgException(params Argument[] arguments)
			: base(global::App.Registry.Translator.TranslateText(Literals.StringResources.Resource379()), arguments)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="DriveNotFoundArgException">DriveNotFoundArgException</see> class.</summary>
		/// <param name="fieldName">The name of the field that caused the exception, if known. If unknown, use <see langword="null" />. If known, make
		/// sure to use nameof(field). If this field is a property, make sure to add a `get_' or 'set_' prefix, respectively (e.g. nameof("get_" + this.Prop)).
		/// </param>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see>s containing information about the exception.</param>
		public DriveNotFoundArgException(string fieldName, params Argument[] arguments)
			: base(global::App.Registry.Translator.TranslateFormat(Literals.StringResources.Resource380(), fieldName), arguments)
		{
			// With a null fieldName, AddDataEntry would build its key from null plus a number.
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, fieldName, fieldName);
		}

		/// <summary>Initializes a new instance of the <see cref="DriveNotFoundArgException">DriveNotFoundArgException</see> class.</summary>
		/// <param name="fieldName">The name of the field that caused the exception, if known. If unknown, use <see langword="null" />. If known, make
		/// sure to use nameof(field). If this field is a property, make sure to add a `get_' or 'set_' prefix, respectively (e.g. nameof("get_" + this.Prop)).
		/// </param>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see>s containing information about the exception.</param>
		public DriveNotFoundArgException(string fieldName, Exception innerException, params Argument[] arguments)
			: base(global::App.Registry.Translator.TranslateFormat(Literals.StringResources.Resource380(), fieldName), innerException, arguments)
		{
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, fieldName, fieldName);
		}

		/// <summary>Initializes a new instance of the <see cref="DriveNotFoundArgException">DriveNotFoundArgException</see> class.</summary>
		/// <param name="fieldName">The name of the field that caused the exception, if known. If unknown, use <see langword="null" />. If known, make
		/// sure to use nameof(field). If this field is a property, make sure to add a `get_' or 'set_' prefix, respectively (e.g. nameof("get_" + this.Prop)).
		/// </param>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see>s containing information about the exception.</param>
		public DriveNotFoundArgException(string fieldName, string message, params Argument[] arguments)
			: base(global::App.Registry.Translator.TranslateFormat(message, fieldName), arguments)
		{
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, fieldName, fieldName);
		}

		/// <summary>Initializes a new instance of the <see cref="DriveNotFoundArgException">DriveNotFoundArgException</see> class.</summary>
		/// <param name="fieldName">The name of the field that caused the exception, if known. If unknown, use <see langword="null" />. If known, make
		/// sure to use nameof(field). If this field is a property, make sure to add a `get_' or 'set_' prefix, respectively (e.g. nameof("get_" + this.Prop)).
		/// </param>
		/// <param name="innerException">The <see cref="Exception">Exception</see> instance that caused the current exception. If unknown, use
		/// <see langword="null" />.
		/// </param>
		/// <param name="arguments">An array of <see cref="Argument"/> objects containing information about the exception.</param>
		public DriveNotFoundArgException(string fieldName, Exception innerException, string message, params Argument[] arguments)
			: base(global::App.Registry.Translator.TranslateFormat(Literals.StringResources.Resource381(), fieldName, message), innerException, arguments)
		{
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, fieldName, fieldName);
		}

		/// <summary>Initializes a new instance of the <see cref="DriveNotFoundArgException">DriveNotFoundArgException</see> class with serialized data.
		/// <para></para>For information on serialization seeing: <see href="https://msdn.microsoft.com/en-us/library/ms229064%28v=vs.110%29.aspx?f=255&amp;MSPPError=-2147217396">
		/// MSDN - Designing Serializable Types</see>.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected DriveNotFoundArgException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Constructors (6)
	}

	#endregion Types (1)
}
