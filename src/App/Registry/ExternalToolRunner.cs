/*
 * Launches one external program through ProcessLauncher and turns the outcome into a true or false
 * result instead of an exception. All three runners follow the same path: an optional log line
 * when InstallerSupport.IsInstalled is set, then a registry check through IsToolInstalled, then a
 * hidden launch whose exit code decides the result. Whenever the tool is absent, the exit code is
 * nonzero or an exception is thrown, the run is logged and returns false. The first two runners
 * build their arguments from a service name, while the async runner passes its text through
 * unchanged.
 */
using GalvoNex.OnlineInstaller;
using Literals;
using System;
using System.Threading.Tasks;
using System.Diagnostics;

namespace App.Registry
{
   /// <summary>
    /// Runs an external command-line tool
    /// </summary>
    internal static class ExternalToolRunner
    {
        /// <summary>
        /// Runs the tool for the given name
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        internal static bool RunExternalTool(string service)
        {
            // The announcement is logged only when InstallerSupport.IsInstalled is true; otherwise
            // the run goes ahead without it.
            if (InstallerSupport.IsInstalled)
            {
               DiagnosticLog.Write(StringResources.Resource193() + StringExtensions.ToQuoted(service) + StringResources.Resource194());
            }
            // The registry is read again on every call because nothing is cached, so a change made
            // during the process is seen.
            if (IsToolInstalled())
            {
                try
                {
                    // The service is substituted into a format template, and the shared prefix is
                    // then put in front; a FormatException from the template lands in the catch
                    // below.
                    string arg2 = string.Format(StringResources.Resource195(), service);
                    string arguments = StringResources.Resource196() + arg2;
                    // Both output values are discarded, so only the returned exit code decides
                    // success.
                    int result = ProcessLauncher.RunCommand(StringResources.Resource197(), arguments, out _, out _, default(TimeSpan), true, ProcessWindowStyle.Hidden, false, null, false, null, false, null, ProcessPriorityClass.Normal);
                    // Any nonzero code, negative ones included, counts as failure; for example, an
                    // exit code of 1 is logged after the quoted service and the method returns
                    // false.
                    if (result != 0)
                    {
                        DiagnosticLog.Write(StringResources.Resource198() + StringExtensions.ToQuoted(service) + StringResources.Resource199() + result.ToString());
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from formatting or launching are logged and turned into false, so
                    // callers only ever see the boolean.
                    DiagnosticLog.Write(StringResources.Resource200());
                    DiagnosticLog.WriteException(ex);
                    return false;
                }
            }
            else
            {
                // Nothing is launched when the registry check fails.
                DiagnosticLog.Write(StringResources.Resource201());
                return false;
            }
            // Only reached after a launch that exited with 0.
            return true;
        }

        /// <summary>
        /// Runs the second tool command for the given name
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        internal static bool RunSecondaryTool(string service)
        {
            if (InstallerSupport.IsInstalled)
            {
                DiagnosticLog.Write(StringResources.Resource202() + StringExtensions.ToQuoted(service) + StringResources.Resource203());
            }
            if (IsToolInstalled())
            {
                try
                {
                    // Only this template and the log messages differ from RunExternalTool; the
                    // prefix and the program are the same.
                    string arg2 = string.Format(StringResources.Resource204(), service);
                    string arguments = StringResources.Resource196() + arg2;
                    int result = ProcessLauncher.RunCommand(StringResources.Resource197(), arguments, out _, out _, default(TimeSpan), true, ProcessWindowStyle.Hidden, false, null, false, null, false, null, ProcessPriorityClass.Normal);
                    if (result != 0)
                    {
                        DiagnosticLog.Write(StringResources.Resource205() + StringExtensions.ToQuoted(service) + StringResources.Resource199() + result.ToString());
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLog.Write(StringResources.Resource206());
                    DiagnosticLog.WriteException(ex);
                    return false;
                }
            }
            else
            {
                DiagnosticLog.Write(StringResources.Resource201());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the tool is installed according to the registry
        /// </summary>
        /// <returns></returns>
        internal static bool IsToolInstalled()
        {
            // Convert.ToString turns a null registry result into text, so the comparison runs
            // without a null check.
            return Convert.ToString(Microsoft.Win32.Registry.GetValue(StringResources.Resource207(), StringResources.Resource208(), null)) == StringResources.Resource209();
        }

        /// <summary>
        /// Runs the tool with the given arguments
        /// </summary>
        /// <param name="batch"></param>
        /// <returns></returns>
        internal static async Task<bool> RunExternalToolAsync(string batch)
        {
            if (InstallerSupport.IsInstalled)
            {
                DiagnosticLog.Write(StringResources.Resource471() + StringExtensions.ToQuoted(batch) + StringResources.Resource472());
            }
            if (IsToolInstalled())
            {
                try
                {
                    // The batch text is the whole argument string, with no template or prefix
                    // added.
                    int result = ProcessLauncher.RunCommand(StringResources.Resource197(), batch, out _, out _, default(TimeSpan), true, ProcessWindowStyle.Hidden, false, null, false, null, false, null, ProcessPriorityClass.Normal);
                    if (result != 0)
                    {
                        // Unlike the other runners, failures here go through WriteError with a
                        // null exception.
                        DiagnosticLog.WriteError(StringResources.Resource473() + StringExtensions.ToQuoted(batch) + StringResources.Resource199() + result.ToString(), null);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // The caught exception is passed along with the message in one WriteError
                    // call.
                    DiagnosticLog.WriteError(StringResources.Resource474(), ex);
                    return false;
                }
            }
            else
            {
                DiagnosticLog.WriteError(StringResources.Resource475(), null);
                return false;
            }
            return true;
        }

    }
}
