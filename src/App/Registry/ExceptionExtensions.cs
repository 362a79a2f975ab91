using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using GalvoNex.OnlineInstaller;

namespace App.Registry
{
	public static class ExceptionExtensions
	{
		#region Methods (7)

		// Public Methods (6)

		public static void AddDataEntry(this Exception exception, string name, object value)
		{
			// Duplicate keys get a numeric suffix: if "Path" exists, the next entry becomes
			// "Path1", then "Path2". Nothing is overwritten.
			var i = 0;
			IDictionary data = exception.Data;

			string adjustedName;
			do
			{
				var number = i == 0 ? string.Empty : i.ToString();
				adjustedName = name + number;
				i++;
			} while (data.Contains(adjustedName));

			if (value == null)
			{
				exception.Data.Add(adjustedName, value);
			}
			else
			{
				try
				{
					// Exception.Data rejects values that are not serializable. When Add throws,
					// the string form plus a translated note is stored under the same key instead.
					exception.Data.Add(adjustedName, value);
				}
				catch
				{
					exception.Data.Add(adjustedName, Convert.ToString(value) + Translator.TranslateText(Literals.StringResources.Resource79()));
				}
			}
		}

		public static void AddArguments(this Exception exception, params Argument[] arguments)
		{
			foreach (var a in arguments)
			{
				AddDataEntry(exception, a.Name, a.Value);
			}
		}

		/// <summary>Returns a formatted message containing information about the entire exception tree (starting at the specified node) including: its type, its
		/// message, its data dictionary, its stack trace, its `InnerException', all of its `InnerExceptions' (if any), etc.
		/// </summary>
		/// <param name="exception">The <see cref="System.Exception"/> to convert.</param>
		/// <param name="includeMessage">[Optional] <see langword="true"/> to include the exception's message; otherwise, <see langword="false"/>.
		/// <para></para>Default value is <see langword="true"/>.
		/// </param>
		/// <param name="includeData">[Optional] <see langword="true"/> to include the exception's data; otherwise, <see langword="false"/>.
		/// <para></para>Default value is <see langword="true"/>.
		/// </param>
		/// <param name="startAtLevel">[Optional] An <see langword="int"/> between 0 (newest node) and int.MaxValue (oldest node in `InnerException')
		/// to start including stack frames from. Stack frames, starting at 0, that are less than the specified value are ignored.
		/// <para></para>Default value is <c>0</c>.
		/// </param>
		/// <returns>A <see cref="System.String"/> containing a formatted message containing the entire exception tree.</returns>
		public static string ToDetailedText(this Exception exception, bool includeMessage = true, bool includeData = true, int startAtLevel = 0)
		{
			// sb collects type, properties and data for every node in visit order. sbUnawareData
			// collects the type-and-stack block per node and is appended only when includeMessage
			// is set.
			var sb = new StringBuilder();

			// Sequencing: In a tree-data-structured output mode, we can not wait until the end of the process (when all exceptions have been processed) to
			//	determine the stack trace; indeed, each inner exception of an aggregate exception will have a different stack trace, and it can not be
			//	ensured, even with StackTrace.GetFrame(full_depth - i_actual_level) that the stack trace is not modified in the middle of the process. For
			//	this reason, we need to obtain the stack trace as soon as we process the exception, and simply append the data to the output stream later.
			var sbUnawareData = new StringBuilder();
			var keysToExclude = new StringList(new[] { Literals.StringResources.Resource80(), Literals.StringResources.Resource81(), Literals.StringResources.Resource82(), Literals.StringResources.Resource83() });

			ToFormattedStringCore(exception, includeMessage, includeData, sb, sbUnawareData, keysToExclude, startAtLevel);

			if (includeMessage)
			{
				sb.AppendLine();
				sb.AppendLine(Literals.StringResources.Resource84());
				sb.AppendLine();
				sb.Append(sbUnawareData.ToString());
			}

			return sb.ToString();
		}

		/// <summary>
		/// This walks the exception tree depth-first: the node, then its loader exceptions, then
		/// InnerException, then the remaining aggregate children.
		/// </summary>
		private static void ToFormattedStringCore(Exception exception, bool includeMessage, bool includeData, StringBuilder sb, StringBuilder sbUnawareData, StringList keysToExclude, int startAtLevel = 0)
		{
			// A separator line goes between nodes only, never before the first.
			if (sb.Length > 0)
			{
				sb.AppendLine(Literals.StringResources.Resource85());
			}

			sb.AppendLine(Literals.StringResources.Resource86() + exception.GetType().Name);
			var exAsString = ValueFormatter.FormatProperties(exception, keysToExclude, false, 0);
			sb.AppendLine(StringExtensions.Reindent(exAsString, 4, 2, 2, ' '));
			if (includeData)
			{
				if (exception.Data.Count > 0)
				{
					sb.AppendLine(Literals.StringResources.Resource87());
					foreach (DictionaryEntry item in exception.Data)
					{
						string dataAsStr;
						string valueAppendum = null;
						try
						{
							// The data value is formatted defensively. If formatting throws, a
							// translated placeholder replaces it, so one bad entry cannot abort
							// the whole report.
							dataAsStr = ValueFormatter.Format(item.Value, int.MaxValue);
							if (item.Value != null)
							{
								valueAppendum = Literals.StringResources.Resource88() + item.Value.GetType().Name + Literals.StringResources.Resource89();
							}
						}
						catch (Exception)
						{
							dataAsStr = Translator.TranslateText(Literals.StringResources.Resource90());
						}

						var s = StringExtensions.SafeFormat(Literals.StringResources.Resource91(), item.Key, dataAsStr, valueAppendum);
						sb.AppendLine(s);
					}
				}

				var exAsEx = exception as Win32Exception;
				if (exAsEx != null)
				{
					if (exAsEx.NativeErrorCode != 0)
					{
						sb.AppendLine();
						sb.Append(Literals.StringResources.Resource92());
						sb.AppendLine(Literals.StringResources.Resource93() + exAsEx.NativeErrorCode);
					}
				}

				if (exception is IOException)
				{
					var ex = (IOException)exception;
					sb.AppendLine(Literals.StringResources.Resource94() + ex.HResult);
				}

				if (exception is WebException)
				{
					var ex = (WebException)exception;
					if (ex.Response != null)
					{
						sb.AppendLine();
						sb.AppendLine(Literals.StringResources.Resource95());
						var r = ex.Response;
						var toStr = ValueFormatter.FormatProperties(r, new StringList(new[] { Literals.StringResources.Resource96() }), false, 0);
						sb.AppendLine(StringExtensions.Reindent(toStr, 4, 2, 2, ' '));
						try
						{
							// Reading headers may throw on a disposed response. The failure is
							// written into the report instead.
							if (r.SupportsHeaders && r.Headers != null && r.Headers.AllKeys.Length != 0)
							{
								foreach (var key in r.Headers.AllKeys)
								{
									var headerValue = r.Headers[key];
									sb.AppendLine(Literals.StringResources.Resource97() + key + Literals.StringResources.Resource98() + ValueFormatter.Format(headerValue, int.MaxValue));
								}

								sb.AppendLine();
							}
						}
						catch (Exception headersEx)
						{
							sb.AppendLine(Translator.TranslateFormat(Literals.StringResources.Resource99(), headersEx));
						}

						try
						{
							// The body is read only for a positive length and a content type
							// starting with the Resource100 prefix. A null ContentType throws here
							// and lands in the catch.
							if (r.ContentLength > 0 && r.ContentType.StartsWith(Literals.StringResources.Resource100()))
							{
								var s = ex.Response.GetResponseStream();
								if (s != null)
								{
									string content = null;
									// A readable stream is consumed here, so the response body
									// cannot be read again afterwards.
									if (s.CanRead)
									{
										using (var sr = new StreamReader(s))
										{
											content = sr.ReadToEnd();
										}
									}
									else if (s is MemoryStream)
									{
										var ms = (MemoryStream)s;
										var bytes = ms.ToArray();

										string charset = null;
										if (r is HttpWebResponse)
										{
											charset = ((HttpWebResponse)r).CharacterSet;
										}

										if (charset != null)
										{
											try
											{
												content = Encoding.GetEncoding(charset).GetString(bytes, 0, bytes.Length);
											}
											catch
											{
											}
										}

										// The content-charset was not of much help...
										if (content == null)
										{
											try
											{
												content = Encoding.GetEncoding(Literals.StringResources.Resource101()).GetString(bytes, 0, bytes.Length);
											}
											catch
											{
											}
										}

										if (content == null)
										{
											try
											{
												content = Encoding.GetEncoding(Literals.StringResources.Resource102()).GetString(bytes, 0, bytes.Length);
											}
											catch
											{
											}
										}

										if (content == null)
										{
											content = EnumerableExtensions.JoinFormatted(bytes, Literals.StringResources.Resource103(), Literals.StringResources.Resource27(), Literals.StringResources.Resource15(), Literals.StringResources.Resource104(), false, null);
										}
									}

									if (content != null)
									{
										sb.AppendLine(Literals.StringResources.Resource105());
										sb.AppendLine(StringExtensions.Reindent(content, 4, 4, 2, ' '));
									}
								}
							}
						}

						catch (Exception contentEx)
						{
							sb.AppendLine(Translator.TranslateFormat(Literals.StringResources.Resource106(), contentEx));
						}
					}
				}

				#region e.g.: < ReflectionTypeLoadException >

				var exAsRefEx = exception as ReflectionTypeLoadException;
				if (exAsRefEx != null)
				{
					if (exAsRefEx.LoaderExceptions != null)
					{
						for (var i = 0; i < exAsRefEx.LoaderExceptions.Length; i++)
						{
							sb.AppendLine();
							sb.AppendLine(Literals.StringResources.Resource107() + i + Literals.StringResources.Resource89());
							// Loader exceptions are rendered without the message and stack part,
							// and with data forced on, so they add only detail lines.
							ToFormattedStringCore(exAsRefEx.LoaderExceptions[i], false, true, sb, sbUnawareData, keysToExclude);
						}
					}
				}

				#endregion e.g.: < ReflectionTypeLoadException >
			}

			if (includeMessage)
			{
				// Insert at 0 prepends, so the last node processed ends up first. The five inserts
				// run in reverse so the block reads: Resource108 text, type name, newline, stack,
				// newline.
				sbUnawareData.Insert(0, Environment.NewLine);
				sbUnawareData.Insert(0, StackTraceWithOffsets(exception, startAtLevel));
				sbUnawareData.Insert(0, Environment.NewLine);
				sbUnawareData.Insert(0, exception.GetType().Name);
				sbUnawareData.Insert(0, Literals.StringResources.Resource108());
			}

			if (exception.InnerException != null)
			{
				ToFormattedStringCore(exception.InnerException, includeMessage, includeData, sb, sbUnawareData, keysToExclude);
			}

			var exAsAggregateEx = exception as AggregateException;
			if (exAsAggregateEx != null)
			{
				if (exAsAggregateEx.InnerExceptions != null)
				{
					foreach (var innerException in exAsAggregateEx.InnerExceptions)
					{
						// An aggregate's first inner exception is usually also its InnerException.
						// Skipping it avoids printing that node twice.
						if (innerException != exception.InnerException)
						{
							ToFormattedStringCore(innerException, includeMessage, includeData, sb, sbUnawareData, keysToExclude);
						}
					}
				}
			}
		}

		public static Exception UnwrapAggregate(this Exception exception)
		{
			var exAsAggregateEx = exception as AggregateException;
			if (exAsAggregateEx != null)
			{
				// Only a single-child aggregate is unwrapped. Aggregates with zero or several
				// children are returned unchanged.
				if (exAsAggregateEx.InnerExceptions.Count == 1)
				{
					return exAsAggregateEx.InnerExceptions[0];
				}
			}

			return exception;
		}

		/// <summary>Converts an exception <see langword="StackTrace" /> for display, appending the native offset of each stack frame.</summary>
		/// <param name="exception">The <see cref="System.Exception"/> used to generate the `StackTrace'.</param>
		/// <param name="startAtLevel">[Optional] An <see langword="Int32"/>, that determines the index to start from the stack frames of the
		/// `<paramref name="exception"/>'.
		/// <para></para>Frames before this index get no offset.
		/// <para></para>Default value is <c>0</c>.
		/// </param>
		/// <returns>A <see cref="System.String"/> containing the exception stack trace.</returns>
		public static string StackTraceWithOffsets(this Exception exception, int startAtLevel = 0)
		{
			if (exception == null)
			{
				return Literals.StringResources.Resource15();
			}

			string stackTrace;
			try
			{
				stackTrace = exception.StackTrace;
			}
			catch (Exception ex)
			{
				return Literals.StringResources.Resource109() + ex.Message;
			}

			if (StringExtensions.IsBlank(stackTrace))
			{
				return Literals.StringResources.Resource110();
			}
			var frames = stackTrace.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
			// The text trace and the StackTrace frames are assumed to line up one for one, by
			// index.
			var exStackTrace = new System.Diagnostics.StackTrace(exception);
			var i = 0;
			foreach (var frame in exStackTrace.GetFrames())
			{
				if (i >= startAtLevel)
				{
					// This stops once the text holds fewer lines than there are frames, so
					// indexing cannot go out of range.
					if (i >= frames.Length)
					{
						break;
					}
					frames[i] += Literals.StringResources.Resource111() + frame.GetNativeOffset().ToString(Literals.StringResources.Resource112());
				}
				++i;
			}

			// JoinNonBlank drops empty lines, such as the one a trailing newline leaves behind.
			return StringExtensions.JoinNonBlank(Environment.NewLine, (object[])frames);
		}

		/// <summary>Returns an educated error message; e.g. converts a typed exception into an undecorated message, tries to use built-in messages,
		/// ignore redudancies, etc.
		/// </summary>
		/// <param name="exception">The <see cref="System.Exception"/>.</param>
		/// <returns>A <see cref="System.String"/> containing the message of the specified <paramref name="exception"/>.</returns>
		public static string FormatMessage(this Exception exception)
		{
			var exceptionToUse = UnwrapAggregate(exception);
			var sb = new StringBuilder();
			// The three fixed suffixes are removed in order from the type name before it is split
			// into words. Each one is stripped only when it ends the name at that point.
			var exceptionName = StringExtensions.TrimSuffix(StringExtensions.TrimSuffix(StringExtensions.TrimSuffix(exceptionToUse.GetType().Name,
								Literals.StringResources.Resource113(), StringComparison.CurrentCulture), Literals.StringResources.Resource114(), StringComparison.CurrentCulture),
								Literals.StringResources.Resource115(), StringComparison.CurrentCulture);

			var exceptionNameAsMessage = Literals.StringResources.Resource15();
			if (StringExtensions.HasText(exceptionName))
			{
				exceptionNameAsMessage = Translator.TranslateText(StringExtensions.SplitCamelCase(exceptionName));
				sb.Append(exceptionNameAsMessage + Literals.StringResources.Resource14());
			}

			if (StringExtensions.HasText(exceptionToUse.Message))
			{
				var msg = exceptionToUse.Message.Trim().Replace(Literals.StringResources.Resource116(), Literals.StringResources.Resource15());
				// The message is skipped when it only repeats the humanised type name.
				if (msg != exceptionNameAsMessage)
				{
					sb.Append(msg);
				}
			}

			if (exceptionToUse is Win32Exception)
			{
				var ex = (Win32Exception)exceptionToUse;
				if (ex.NativeErrorCode != 0)
				{
					sb.Append(Translator.TranslateFormat(Literals.StringResources.Resource117(), ex.NativeErrorCode));
				}
			}
			else if (exceptionToUse is IOException)
			{
				var ex = (IOException)exceptionToUse;
				sb.Append(Translator.TranslateFormat(Literals.StringResources.Resource118(), ex.HResult));
			}

			string filePath = null;
			// The path is read from the original exception's Data, first under key Resource119 and
			// then under Resource120. It is appended only when the text does not already contain
			// it.
			if (exception.Data.Contains(Literals.StringResources.Resource119()))
			{
				filePath = exception.Data[Literals.StringResources.Resource119()] as string;
			}
			else if (exception.Data.Contains(Literals.StringResources.Resource120()))
			{
				filePath = exception.Data[Literals.StringResources.Resource120()] as string;
			}

			if (StringExtensions.HasText(filePath))
			{
				if (!StringBuilderExtensions.ContainsText(sb, filePath, StringComparison.CurrentCulture))
				{
					sb.Append(Translator.TranslateFormat(Literals.StringResources.Resource121(), PathHelper.StripLongPathPrefix(filePath)));
				}
			}

			if (exceptionToUse.InnerException != null)
			{
				var innerExceptionMessage = FormatMessage(exceptionToUse.InnerException);
				// The inner message is added only when its text is not already included, which
				// keeps nested repeats out.
				if (!StringBuilderExtensions.ContainsText(sb, innerExceptionMessage, StringComparison.CurrentCulture))
				{
					sb.AppendLine();
					sb.Append(innerExceptionMessage);
				}
			}

			var exAsAggregateEx = exceptionToUse as AggregateException;
			if (exAsAggregateEx != null)
			{
				sb.AppendLine();
				foreach (var innerException in exAsAggregateEx.InnerExceptions)
				{
					if (innerException != exceptionToUse.InnerException)
					{
						sb.AppendLine(Literals.StringResources.Resource122());
						var innerExceptionMessage = FormatMessage(innerException);
						sb.AppendLine(innerExceptionMessage);
						sb.AppendLine(Literals.StringResources.Resource122());
					}
				}
			}

			return sb.ToString();
		}

		#endregion Methods (7)
	}
}
