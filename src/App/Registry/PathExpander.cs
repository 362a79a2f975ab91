/*
 * Expands environment variables in a string only when it holds the Resource60 marker; null and
 * other text come back unchanged.
 */
namespace App.Registry
{
	public static class PathExpander
	{
		#region Methods (1)

		// Public Methods (1)

		public static string ExpandEnvironmentVariables(string text)
		{
			// Null returns null instead of throwing.
			if (text == null)
			{
				return null;
			}

			if (text.Contains(Literals.StringResources.Resource60()))
			{
				// is an environment variable
				return System.Environment.ExpandEnvironmentVariables(text);
			}

			return text;
		}

		#endregion Methods (1)
	}
}
