using GalvoNex.OnlineInstaller;
using System;
using System.Runtime.Serialization;

namespace GalvoNex.OnlineInstaller
{
	#region Types (1)

	/// <summary>
	/// Exception for a feature failure. The message is always copied into Data under Resource383,
	/// except in the parameterless constructor and the serialization constructor.
	/// </summary>
	[Serializable]
	public class FeatureException : ArgumentedException
	{
		#region Constructors (5)

		/// <summary>Initializes a new instance of the <see cref="FeatureException"/> class.</summary>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see> objects containing information about the exception.</param>
		public FeatureException(params Argument[] arguments)
			: base(global::App.Registry.Translator.TranslateText(Literals.StringResources.Resource382()), arguments)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="FeatureException"/> class.</summary>
		/// <param name="message">A formatted Message to convey to the caller.</param>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see> objects containing information about the exception.</param>
		public FeatureException(string message, params Argument[] arguments)
			: base(message, arguments)
		{
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, Literals.StringResources.Resource383(), message);
		}

		/// <summary>Initializes a new instance of the <see cref="FeatureException"/> class.</summary>
		/// <param name="message">A formatted Message to convey to the caller.</param>
		/// <param name="fileName">The file name that caused the exception, if known (a full path may also be used); if unknown, <see langword="null" />.</param>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see> objects containing information about the exception.</param>
		public FeatureException(string message, string fileName, params Argument[] arguments)
			: base(message, arguments)
		{
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, Literals.StringResources.Resource383(), message);
			// A null fileName is still recorded, as a null value under the Resource384 key.
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, Literals.StringResources.Resource384(), fileName);
		}

		/// <summary>Initializes a new instance of the <see cref="FeatureException"/> class.</summary>
		/// <param name="message">A formatted Message to convey to the caller.</param>
		/// <param name="innerException">The <see cref="System.Exception"/> instance that caused the current exception. If unknown, use <see langword="null" />.</param>
		/// <param name="arguments">An array of <see cref="GalvoNex.OnlineInstaller.Argument">Argument</see> objects containing information about the exception.</param>
		public FeatureException(string message, Exception innerException, params Argument[] arguments)
			: base(message, innerException, arguments)
		{
			global::App.Registry.ExceptionExtensions.AddDataEntry(this, Literals.StringResources.Resource383(), message);
		}

		/// <summary>Initializes a new instance of the <see cref="FeatureException"/> class with serialized data.</summary>
		/// <remarks>
		/// <para>For information on serialization seeing: <see href="https://msdn.microsoft.com/en-us/library/ms229064%28v=vs.110%29.aspx?f=255&amp;MSPPError=-2147217396">MSDN - Designing Serializable Types</see>.</para>
		/// </remarks>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		public FeatureException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion Constructors (5)
	}

	#endregion Types (1)
}
