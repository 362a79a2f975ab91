using System;
using System.Runtime.Serialization;

namespace GalvoNex.OnlineInstaller
{
	#region Types (1)

	/// <summary>
	/// Exception base whose Argument values are merged into the message and stored in Data.
	/// </summary>
	[Serializable]
	public class ArgumentedException : Exception
	{
		#region Constructors (6)

		/// <summary>Initializes a new instance of the <see cref="ArgumentedException"/> class.</summary>
		/// <param name="message">A message to convey to the caller.</param>
		public ArgumentedException(string message)
			: base(message)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="ArgumentedException"/> class.</summary>
		/// <param name="message">A formatted message to convey to the caller.</param>
		/// <param name="arguments">An array of <see cref="Argument"/> objects containing information about the exception.</param>
		public ArgumentedException(string message, params Argument[] arguments)
			: this(message, (Exception)null, arguments)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="ArgumentedException"/> class.</summary>
		/// <param name="message">A formatted message to convey to the caller.</param>
		/// <param name="innerException">The <see cref="Exception"/> instance that caused the current exception. If unknown, use <see langword="null" />.</param>
		/// <param name="arguments">An array of <see cref="Argument"/> objects containing information about the exception.</param>
		public ArgumentedException(string message, Exception innerException, params Argument[] arguments)
			: base(global::App.Registry.StringExtensions.ApplyArguments(message, arguments), innerException)
		{
			// Runs after base construction, so Data is available. The constructors without
			// arguments skip recording.
			RecordArguments(arguments);
		}

		/// <summary>Initializes a new instance of the <see cref="ArgumentedException"/> class.</summary>
		public ArgumentedException()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="ArgumentedException"/> class.</summary>
		/// <param name="message">A message to convey to the caller.</param>
		/// <param name="innerException">The <see cref="Exception"/> instance that caused the current exception.</param>
		public ArgumentedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="ArgumentedException"/> class with serialized data.</summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected ArgumentedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Constructors (6)

		#region Methods (1)

		// Public Methods (1)

		/// <summary>Stores the <paramref name="arguments"/> in the exception's data dictionary.</summary>
		/// <param name="arguments">An array of <see cref="Argument"/> objects containing information about the exception.</param>
		public void RecordArguments(params Argument[] arguments)
		{
			foreach (var argument in arguments)
			{
				// Null values are stored as a resource placeholder, and values that are not
				// serializable as their string plus type name. Data then keeps only serializable
				// entries.
				if (argument.Value == null)
				{
					global::App.Registry.ExceptionExtensions.AddDataEntry(this, argument.Name, Literals.StringResources.Resource61());
				}
				else if (argument.Value.GetType().IsSerializable)
				{
					global::App.Registry.ExceptionExtensions.AddDataEntry(this, argument.Name, argument.Value);
				}
				else
				{
					global::App.Registry.ExceptionExtensions.AddDataEntry(this, argument.Name, argument.Value.ToString() + Literals.StringResources.Resource62() + argument.Value.GetType().Name + Literals.StringResources.Resource63());
				}
			}
		}

		#endregion Methods (1)
	}

	#endregion Types (1)
}
