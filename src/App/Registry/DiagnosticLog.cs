/*
 * Appends timestamped lines to a log file whose path is worked out on the first write. WriteError
 * and WriteException format their text and pass it through Write, so every entry shares one file
 * and one line format.
 */
using System;
using System.IO;

namespace App.Registry
{
    internal static class DiagnosticLog
    {
        #region Fields
        
        /// <summary>
        /// Stays null until the first Write fills it in, so a caller that sets it beforehand
        /// redirects all output.
        /// </summary>
        internal static string LogFilePath;

        #endregion
        #region Methods

        internal static void Write(string rsLine)
        {
            if (LogFilePath == null)
            {
                LogFilePath = Path.Combine(
                    InstallerSupport.GetDataFolder(false),
                    Literals.StringResources.Resource138());
            }

            // Each call opens, appends and closes the file, so no handle stays open between
            // entries.
            File.AppendAllText(
                LogFilePath, 
                DateTime.Now.ToString() + Literals.StringResources.Resource97() + rsLine 
                    + Environment.NewLine);
        }



        internal static void WriteError(string rsHeader, Exception rqE = null)
        {
            var rsMessage = Literals.StringResources.Resource139() + rsHeader;

            // Without an exception, only the prefixed header is logged.
            if (rqE != null)
            {
                rsMessage = rsMessage + Environment.NewLine + 
                    ExceptionExtensions.ToDetailedText(rqE, true, true, 0);
            }

            Write(rsMessage);
        }
        


        internal static void WriteException(Exception rqE)
        {
            Write(
                ExceptionExtensions.ToDetailedText(
                    rqE, 
                    true, 
                    true, 
                    0));
        }

        #endregion
    }
}
