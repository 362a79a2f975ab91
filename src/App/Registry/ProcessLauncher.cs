using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Literals;
using static System.Environment;
using Path = System.IO.Path;

namespace App.Registry;

/// <summary>
///     Extensions for <see cref="T:System.Diagnostics.Process" />.
/// </summary>
public static class ProcessLauncher
{
  /// <summary>
  ///     Starts a process specified by a process start information that includes the name of the application or document
  ///     that is to be started, and any command-line arguments.
  /// </summary>
  /// <param name="fileName">
  ///     The fileName of the application to start, or the fileName or URL of the document to open with the default operating
  ///     system verb. Environment variables in it are expanded.
  /// </param>
  /// <param name="arguments">
  ///     The optional command-line arguments to use when starting the application.
  /// </param>
  /// <param name="verb">The verb to use when opening the filename.</param>
  /// <param name="createNoWindow">
  ///     Defaults to <see langword="false" />.
  ///     <see langword="true" /> if the process should be started without creating a new window to contain it;
  ///     otherwise <see langword="false" />.
  /// </param>
  /// <param name="windowStyle">
  ///     Defaults to <see cref="F:System.Diagnostics.ProcessWindowStyle.Normal" />.
  /// </param>
  /// <param name="useShellExecute">Defaults to <see langword="true" />.</param>
  /// <param name="workingDirectory">Defaults to <see langword="null" />; a blank value is treated as <see langword="null" />.</param>
  /// <returns>A new <see cref="T:System.Diagnostics.Process" />, or <see langword="null" />
  ///   if the process could not be started.
  /// </returns>
  /// See also: <seealso cref="M:System.Diagnostics.Process.Start(string, string)" /> for <paramref name="fileName" />
  public static Process? OpenFile( string fileName, string? arguments = null, string? verb = null,
    bool createNoWindow = false, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal,
    bool useShellExecute = true, string? workingDirectory = null )
  {
    // fileName is checked for null before anything else, because the environment expansion and
    // Trim below would otherwise fail with a less helpful error.
    ArgumentGuard.NotNull(StringResources.Resource119(), fileName, null);
    // Expansion happens before trimming, so a variable whose value has leading or trailing spaces
    // is trimmed as well.
    fileName = PathExpander.ExpandEnvironmentVariables(fileName).Trim();
    // A blank working directory becomes null, so the process starts in the default directory
    // instead of failing on an empty path.
    workingDirectory = StringExtensions.NullIfBlank(workingDirectory);
    try
    {
      bool hasColonPastDrive = false;
      if(fileName.IndexOf(':') > 1)
      {
        hasColonPastDrive = true;
      }
      if(hasColonPastDrive)
      {
        return Process.Start( new ProcessStartInfo
        {
          FileName = fileName,
          Arguments = arguments,
          Verb = verb,
          CreateNoWindow = createNoWindow,
          WindowStyle = windowStyle,
          UseShellExecute = useShellExecute,
          WorkingDirectory = workingDirectory,
        } );
      }
      else
      {
        // Both branches build the same start information, so the extension read here changes
        // nothing about how the process starts.
        string extension = Path.GetExtension(fileName);
        return Process.Start( new ProcessStartInfo
        {
          FileName = fileName,
          Arguments = arguments,
          WorkingDirectory = workingDirectory,
          Verb = verb,
          CreateNoWindow = createNoWindow,
          WindowStyle = windowStyle,
          UseShellExecute = useShellExecute,
        } );
      }
    }
    catch(Exception ex)
    {
      // Any failure to start is logged and turned into a null return, so callers must check for
      // null rather than catch.
      string exceptionMessage;

      // The message names the verb only when one was given, since a blank verb means the default
      // action.
      if(StringExtensions.HasText(verb))
      {
        exceptionMessage = Translator.TranslateFormat(StringResources.Resource210(), fileName, verb);
      }
      else
      {
        exceptionMessage = Translator.TranslateFormat(StringResources.Resource211(), fileName);
      }
      DiagnosticLog.WriteError(exceptionMessage, ex);
      return null;
    }
  }

  /// <summary>
  ///     Starts a process like <see cref="OpenFile" /> and immediately releases the
  ///     <see cref="T:System.Diagnostics.Process" /> instance.
  /// </summary>
  /// <param name="fileName">
  ///     The fileName of the application to start, or the fileName or URL of the document to open with the default operating
  ///     system verb.
  /// </param>
  /// <param name="arguments">
  ///     The optional command-line arguments to use when starting the application.
  /// </param>
  /// <param name="verb">The verb to use when opening the filename.</param>
  /// <param name="createNoWindow">
  ///     Defaults to <see langword="false" />.
  ///     <see langword="true" /> if the process should be started without creating a new window to contain it;
  ///     otherwise <see langword="false" />.
  /// </param>
  /// <param name="windowStyle">
  ///     Defaults to <see cref="F:System.Diagnostics.ProcessWindowStyle.Normal" />.
  /// </param>
  /// <param name="useShellExecute">Defaults to <see langword="true" />.</param>
  /// See also: <seealso cref="M:System.Diagnostics.Process.Start(string, string)" /> for <paramref name="fileName" />
  public static void OpenFileAndClose( string fileName, string? arguments = null, string? verb = null,
    bool createNoWindow = false, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal,
    bool useShellExecute = true )
  {
    // Close runs in finally, so the handle is released even when OpenFile throws; OpenFile itself
    // returns null on a start failure.
    Process? process = null;
    try
    {
      process = OpenFile( fileName, arguments, verb, createNoWindow, windowStyle, useShellExecute );
    }
    finally
    {
      process?.Close();
    }
  }

  /// <summary>
  ///     Starts or reuses the process resource that is specified by the <paramref name="processStartInfo" /> parameter of
  ///     this <see cref="T:System.Diagnostics.Process" /> component and immediately disposes the
  ///     <see cref="T:System.Diagnostics.Process" /> instance.
  /// </summary>
  /// <param name="processStartInfo">
  ///     The information that is used to start or reuse a process.
  ///     Sets the properties of the Process used to start the executable
  ///     (see: https://docs.microsoft.com/en-us/dotnet/api/system.diagnostics.process.start?view=netframework-4.8#System_Diagnostics_Process_Start_System_Diagnostics_ProcessStartInfo_
  /// </param>
  public static void StartAndDispose( ProcessStartInfo processStartInfo )
  {
    // Process.Start can return null when the shell reuses an existing process; the using statement
    // accepts a null resource, so nothing is disposed in that case.
    using(Process.Start( processStartInfo ))
    {
      // Just start the process, the using will auto-dispose
    }
  }

  /// <summary>
  ///     Writes a script that runs <paramref name="fileName" /> with <paramref name="arguments" /> and starts that
  ///     script through the shell.
  /// </summary>
  /// <param name="fileName">The path to the executable file that is to be started.</param>
  /// <param name="arguments">
  ///     The arguments to the parameter of the executable, usually submitted within double quotes.
  /// </param>
  /// <returns>
  ///     Returns the started process.
  /// </returns>
  public static Process RunScriptText( string fileName, string arguments )
  {
    // Only fileName is checked; a null arguments value is simply joined as empty text.
    ArgumentGuard.NotNull(StringResources.Resource119(), fileName, null);

    // The script holds the command, a separator, the arguments, a line break and a trailing line,
    // then is written to a temporary path and launched with the shell verb.
    string script = StringResources.Resource212() + fileName + StringResources.Resource27() + arguments + NewLine +
                    StringResources.Resource213();
    // Each call gets a script name of its own in the temporary folder.
    string scriptPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + StringResources.Resource214());
    File.WriteAllText(PathHelper.ToLongPath(scriptPath, false), script);

    ProcessStartInfo processStartInfo = new ProcessStartInfo
    {
      FileName = scriptPath,
      UseShellExecute = true,
      Verb = StringResources.Resource215(),
    };

    // The returned process is never closed here; the caller owns it and must close or dispose it.
    return Process.Start( processStartInfo )!;
  }

  /// <summary>
  ///     Starts the process that is specified by the <paramref name="fileName" /> and
  ///     <paramref name="arguments" /> parameters and blocks the current thread until it exits or the time-out elapses.
  /// </summary>
  /// <param name="fileName">The path to the executable file that is to be started. Environment variables are expanded.</param>
  /// <param name="arguments">
  ///     The arguments to the parameter of the executable, usually submitted within double quotes.
  /// </param>
  /// <param name="standardOutput">
  ///     Returns the value that the executable file wrote to the stdout stream.
  /// </param>
  /// <param name="standardError">
  ///     Returns the value that the executable file wrote to the stderr stream.
  /// </param>
  /// <param name="timeout">
  ///     Defaults to zero meaning 'wait until it finishes'.
  /// </param>
  /// <param name="createNoWindow">
  ///     Defaults to <see langword="true" />.
  ///     When <paramref name="useShellExecute" /> is <see langword="true" /> as well, the command is run through a
  ///     temporary script whose output is redirected to temporary files.
  /// </param>
  /// <param name="windowStyle">
  ///     Defaults to <see cref="F:System.Diagnostics.ProcessWindowStyle.Hidden" />.
  /// </param>
  /// <param name="useShellExecute">
  ///     Defaults to <see langword="false" />.
  ///     When <see langword="false" /> the output streams are captured directly.
  /// </param>
  /// <param name="standardOutputEncoding">
  ///     Defaults to <see cref="P:System.Text.Encoding.UTF8" />. Used for both output streams.
  /// </param>
  /// <param name="combineOutput">
  ///     Defaults to <see langword="false" />.
  ///     When <see langword="true" /> the error output is added to <paramref name="standardOutput" />.
  /// </param>
  /// <param name="stdinText">
  ///     Defaults to <see langword="null" />.
  ///     Text that is passed to the command in the temporary script.
  /// </param>
  /// <param name="andCanCancelWithEscape">
  ///     Defaults to <see langword="false" />.
  ///     When <see langword="true" /> the process is killed if the cancel key is held while output arrives.
  /// </param>
  /// <param name="verb">The verb to use when starting the process.</param>
  /// <param name="priorityClass">The priority class the process is given after it starts.</param>
  /// <returns>
  ///     Returns the exit code of the process.
  /// </returns>
  /// <exception cref="T:System.InvalidOperationException">
  ///     The process could not be started, timed out, was cancelled or failed otherwise.
  /// </exception>
  public static int RunCommand( string fileName, string arguments, out string standardOutput,
    out string standardError, TimeSpan timeout = default, bool createNoWindow = true,
    ProcessWindowStyle windowStyle = ProcessWindowStyle.Hidden, bool useShellExecute = false,
    Encoding? standardOutputEncoding = null, bool combineOutput = false, string? stdinText = null,
    bool andCanCancelWithEscape = false, string? verb = null,
    ProcessPriorityClass priorityClass = ProcessPriorityClass.Normal )
  {
    // When set, stderr lines are appended to the stdout text, and in the script route both streams
    // go to one file.
    bool isPassedOutputReferences = combineOutput;
    string commandFileName = PathExpander.ExpandEnvironmentVariables(fileName);

    // A default timeout means wait without limit; int.MaxValue stands in for that, and larger
    // TimeSpans overflow the cast.
    int waitForExitTimeout = timeout != default(TimeSpan) ? (int)timeout.TotalMilliseconds : int.MaxValue;

    Process? process = null;
    // The outputs get a value up front so they are assigned even on paths that throw.
    standardOutput = StringResources.Resource15();
    standardError = StringResources.Resource15();

    try
    {
      process = new Process();
      process.StartInfo.CreateNoWindow = createNoWindow;
      process.StartInfo.WindowStyle = windowStyle;
      process.StartInfo.UseShellExecute = useShellExecute;
      process.StartInfo.Verb = verb;
      // A shell-started process cannot redirect its streams, so output is only captured through
      // temporary files written by a generated script.
      if(useShellExecute)
      {
        // With UseShellExecute == true, it starts the exe like the user double-clicked it.
        string? temporaryStandardOutputPath = null;
        string? temporaryStandardErrorPath = null;
        string? temporaryScriptPath = null;
        try
        {
          // Output is captured only when no window is wanted; with a window the user sees the
          // output and both strings stay at their initial value.
          if(createNoWindow)
          {
            // Capture this processes output by launching a hidden command prompt process to execute it and redirect its output streams.
            temporaryStandardOutputPath = Path.GetTempFileName();
            temporaryStandardErrorPath = Path.GetTempFileName();

            // stdin text is passed to the command inside the script, quoted, instead of through a
            // redirected input stream.
            if(StringExtensions.HasText(stdinText))
            {
              arguments += StringResources.Resource216() + StringExtensions.ToQuoted(stdinText);
            }
            // In combined mode the redirection suffix merges stderr into the stdout file, so the
            // stderr temp file stays empty but is still read and deleted.
            if(isPassedOutputReferences)
            {
              arguments += StringResources.Resource217() + StringExtensions.ToQuoted(temporaryStandardOutputPath) + StringResources.Resource218();
            }
            else
            {
              arguments += StringResources.Resource217() + StringExtensions.ToQuoted(temporaryStandardOutputPath) + StringResources.Resource219() + StringExtensions.ToQuoted(temporaryStandardErrorPath);
            }

            // The script path is built the same way as in RunScriptText: a name of its own in the
            // temporary folder.
            temporaryScriptPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + StringResources.Resource214());
            string scriptFullText = StringResources.Resource212() + StringExtensions.ToQuoted(commandFileName) + StringResources.Resource27() + arguments;
            File.WriteAllText( PathHelper.ToLongPath(temporaryScriptPath, false), scriptFullText );
            process.StartInfo.FileName = temporaryScriptPath;
          }
          else
          {
            // We don't capture the standard output at all.  The user should be seeing the program output window(s).
            process.StartInfo.FileName = commandFileName;
            process.StartInfo.Arguments = arguments;
          }
          process.Start();
          // The priority can only be set after Start, once the process exists; Normal is skipped
          // to avoid an extra call that could throw.
          if(priorityClass != ProcessPriorityClass.Normal)
          {
            process.PriorityClass = priorityClass;
          }
          // On timeout the process is left running and the temporary files are deleted from under
          // it in finally.
          if(!process.WaitForExit(waitForExitTimeout))
          {
            throw new TimeoutException();
          }
          // The exit code is read before the output files, because reading them does not depend on
          // it, and both files are complete only once the process has exited.
          int exitCode = process.ExitCode;
          if(temporaryStandardOutputPath != null)
          {
            standardOutput = FileHelper.ReadAllText(temporaryStandardOutputPath, standardOutputEncoding ?? Encoding.UTF8);
            standardError = FileHelper.ReadAllText(temporaryStandardErrorPath!, standardOutputEncoding ?? Encoding.UTF8);
          }
          return exitCode;
        }
        finally
        {
          // Delete the temp process output files
          if(temporaryStandardOutputPath != null)
          {
            // Deletion uses retries because the exited script host may briefly keep the files
            // locked.
            FileHelper.DeleteWithRetry(temporaryStandardOutputPath);
            FileHelper.DeleteWithRetry(temporaryStandardErrorPath!);
          }
          if(temporaryScriptPath != null)
          {
            FileHelper.DeleteWithRetry(temporaryScriptPath);
          }
        }
      }

      // We are capturing the streams, so the file name is started directly without the shell.
      process.StartInfo.FileName = commandFileName;
      process.StartInfo.Arguments = arguments;
      process.StartInfo.RedirectStandardOutput = true;
      process.StartInfo.RedirectStandardError = true;
      // One encoding serves both streams; UTF-8 is the default when none is given.
      process.StartInfo.StandardOutputEncoding = standardOutputEncoding ?? Encoding.UTF8;
      process.StartInfo.StandardErrorEncoding = standardOutputEncoding ?? Encoding.UTF8;

      StringBuilder standardOutputBuilder = new StringBuilder();
      StringBuilder standardErrorBuilder = new StringBuilder();
      bool isCancelPressed = false;

      // The two events signal the null line that marks the end of each stream, so the method waits
      // for buffered output and not just for process exit.
      using(AutoResetEvent standardOutputCloseEvent = new AutoResetEvent(false))
      {
        using(AutoResetEvent waitForOutputFlushedToCaptureFile = new AutoResetEvent(false))
        {
          // Handlers are attached before Start so no early output line is missed.
          process.OutputDataReceived += OnProcessOutput;
          process.ErrorDataReceived += OnProcessError;

          process.Start();
          if(priorityClass != ProcessPriorityClass.Normal)
          {
            process.PriorityClass = priorityClass;
          }
          // BeginOutputReadLine can throw InvalidOperationException if reading was already
          // started; that is ignored so that it does not abort the run.
          try
          {
            process.BeginOutputReadLine();
          }
          catch(InvalidOperationException)
          {
          }
          try
          {
            process.BeginErrorReadLine();
          }
          catch(InvalidOperationException)
          {
          }

          // The timeout is applied to each of the three waits, so the worst-case wait can reach
          // three times the timeout.
          if(process.WaitForExit(waitForExitTimeout)
            && standardOutputCloseEvent.WaitOne(waitForExitTimeout)
            && waitForOutputFlushedToCaptureFile.WaitOne(waitForExitTimeout))
          {
            // A cancel detected in either handler is reported only after both streams have ended,
            // as OperationCanceledException wrapped by the catch below.
            if(isCancelPressed)
            {
              throw new OperationCanceledException();
            }
            int exitCode = process.ExitCode;
            standardOutput = standardOutputBuilder.ToString();
            standardError = standardErrorBuilder.ToString();

            // Sub process exitted with code exitCode
            try
            {
              // Stopping the asynchronous reads can throw once the streams are closed; those
              // failures do not change the result, so they are ignored.
              process.CancelOutputRead();
            }
            catch
            {
            }
            try
            {
              process.CancelErrorRead();
            }
            catch
            {
            }

            return exitCode;
          }
          // Reached when the process does not exit, or a stream does not close, within the
          // timeout; the process is not killed here.
          throw new TimeoutException();

          void OnProcessOutput( object sender, DataReceivedEventArgs e )
          {
            try
            {
              // Holding the key is checked only when a line arrives, so a process that produces no
              // output cannot be cancelled this way.
              if(andCanCancelWithEscape
                && Keyboard.IsKeyDown( Key.Escape ))
              {
                if(!process.HasExited)
                {
                  process.Kill();
                }
                isCancelPressed = true;
              }
              // A null Data marks the end of the stream, not an empty line.
              if(e.Data == null)
              {
                // ReSharper disable once AccessToDisposedClosure
                standardOutputCloseEvent.Set();
              }
              else
              {
                // Each line is cleaned of one resource string before it is stored, and AppendLine
                // adds a line break after every line, including the last.
                string dataText = e.Data.Replace(StringResources.Resource476(), StringResources.Resource15());
                // In combined mode the error handler appends to this builder from its own thread.
                lock(standardOutputBuilder) standardOutputBuilder.AppendLine( dataText );
              }
            }
            catch(ObjectDisposedException)
            {
              // The call to WaitForExit could return since we subscribe to this event and the
              // OuputDataRecieved event gor fired after we returned from that call.
            }
            catch(Exception ex)
            {
              DiagnosticLog.WriteException(ex);
              throw;
            }
          }

          void OnProcessError( object sender, DataReceivedEventArgs e )
          {
            try
            {
              if(andCanCancelWithEscape
                && Keyboard.IsKeyDown( Key.Escape ))
              {
                if(!process.HasExited)
                {
                  process.Kill();
                }
                isCancelPressed = true;
              }
              if(e.Data == null)
              {
                // ReSharper disable once AccessToDisposedClosure
                waitForOutputFlushedToCaptureFile.Set();
              }
              else
              {
                string dataText = e.Data.Replace(StringResources.Resource476(), StringResources.Resource15());

                // In combined mode stderr lines are added to the stdout builder, interleaved in
                // arrival order.
                if(isPassedOutputReferences)
                {
                  lock(standardOutputBuilder) standardOutputBuilder.AppendLine( dataText );
                }
                else
                {
                  standardErrorBuilder.AppendLine( dataText );
                }
              }
            }
            catch(ObjectDisposedException)
            {
              // The call to WaitForExit could return since we subscribe to this event and the
              // OuputDataRecieved event gor fired after we returned from that call.
            }
            catch(Exception ex)
            {
              DiagnosticLog.WriteException(ex);
              throw;
            }
          }
        }
      }
    }
    catch(Exception ex)
    {
      // Every failure, including timeout and cancel, reaches the caller as
      // InvalidOperationException with the original as the inner exception.
      throw new InvalidOperationException( Translator.TranslateFormat(StringResources.Resource220(), fileName), ex );
    }
    finally
    {
      // Close runs on every path, releasing the handle without killing the process.
      process?.Close();
    }
  }

  /// <summary>
  ///     Gets an app path and any arguments from the given command line string.
  /// </summary>
  /// <param name="commandLine">
  ///     The command line string.
  ///     Command began with a double-quote and had some later. e.g.:
  ///     <code>"foo bar.exe" /baz</code>.
  ///     will have an app path of <c>foo bar.exe</c> and an argument of <c>/baz</c>.
  /// </param>
  /// <param name="appPath">The app path.</param>
  /// <param name="appArgs">The any arguments.</param>
  /// <exception cref="T:System.ArgumentException">Command began with a double-quote but had no termination.</exception>
  public static void SplitCommandLine( string commandLine, out string appPath, out string appArgs )
  {
    int indexOfDoubleQuote, indexOfTerminatingDoubleQuote;

    // The input is converted and trimmed first, so leading spaces do not hide an opening quote.
    commandLine = ValueFormatter.ToText(commandLine).Trim();

    // Does the commandLine begin with a double quote.
    if(commandLine.StartsWith( StringResources.Resource221() ))
    {
      // Get everything within the double-quotes.
      indexOfDoubleQuote = 1;
      indexOfTerminatingDoubleQuote = -1;
      bool isFoundEnd = false;
      // A pair of adjacent quotes inside the quoted part is skipped as an escaped quote, so the
      // scan resumes two characters later; for "a""b" c the path ends at the quote before " c".
      while(indexOfDoubleQuote < commandLine.Length)
      {
        // Use the second occurrence of a double-quote
        indexOfTerminatingDoubleQuote = commandLine.IndexOf( '"', indexOfDoubleQuote );
        if(indexOfTerminatingDoubleQuote == -1)
        {
          break;
        }
        // A quote ends the path when it is the last character or is not followed by another quote.
        if(indexOfTerminatingDoubleQuote + 1 == commandLine.Length
          || commandLine[indexOfTerminatingDoubleQuote+1] != '"')
        {
          isFoundEnd = true;
          break;
        }
        indexOfDoubleQuote = indexOfTerminatingDoubleQuote + 2;
      }
      // Reaching the end with no closing quote throws ArgumentException instead of guessing a
      // split.
      ArgumentGuard.Require( isFoundEnd, Translator.TranslateText( StringResources.Resource222() ) );
      // The escaped quote pairs inside the path are turned back into single quotes.
      appPath = commandLine.Substring( 1, indexOfTerminatingDoubleQuote-1 ).
        Replace( StringResources.Resource223(), StringResources.Resource221() ).Trim();
      appArgs = StringExtensions.SkipFirst( commandLine, indexOfTerminatingDoubleQuote + 1 ).Trim();
      return;
    }

    // An unquoted line that names an existing file as a whole is returned as the path, so paths
    // containing spaces are not split.
    if(!commandLine.Contains( StringResources.Resource11() )
      && !PathHelper.HasInvalidPathChars(commandLine))
    {
      // A colon at index 1 is a drive letter; a later colon rules out the whole line as one path,
      // so it is split on a space instead.
      if(commandLine.Length <= 2 || commandLine[1] != ':' || commandLine.IndexOf( ':', 2 ) == -1)
      {
        // No process token specified, nothing to split, but we need to "out" some data.
        if(FileHelper.Exists( commandLine, null ))
        {
          appPath = commandLine;
          appArgs = StringResources.Resource15();
          return;
        }
      }
    }

    // We assume that we are given a single executable followed by any arguments,
    // so split on the first space.
    int indexOfFirstSpace = StringExtensions.IndexOrLength( commandLine, StringResources.Resource27(), 0 );
    appPath = StringExtensions.TakeLeft( commandLine, indexOfFirstSpace );
    appArgs = StringExtensions.SkipFirst( commandLine, indexOfFirstSpace+1 ).Trim();
  }

  /// <summary>
  ///     Determines whether the process has exited, refreshing its cached state once if needed.
  /// </summary>
  /// <param name="process">
  ///     The one of our children processes.
  /// </param>
  /// <returns>
  ///     <see langword="true" /> if the process has exited.
  /// </returns>
  public static bool IsFinished( this Process process )
  {
    // The process is checked for null before HasExited is touched.
    ArgumentGuard.NotNull( StringResources.Resource224(), process, null );
    try
    {
      // For some reason, the HasExited is cached.
      if(process.HasExited)
      {
        return true;
      }
      process.Refresh();
      return process.HasExited;
    }
    catch(ArgumentException)
    {
      // Process has started and stopped too quickly, it was no longer running, so it had exited.
      return true;
    }
    catch(InvalidOperationException ex)
    {
      // This HResult from InvalidOperationException is treated as exited; any other one is
      // rethrown.
      if(ex.HResult == unchecked((int)0x80131509))
      {
        return true;
      }
      throw;
    }
    catch(Win32Exception ex)
    {
      // This Win32 error code is treated as still running, for example when the process cannot be
      // queried; other codes are rethrown.
      if(ex.ErrorCode == unchecked((int)0x80004005))
      {
        return false;
      }
      throw;
    }
  }

  /// <summary>
  ///     Gets the process with the given id.
  /// </summary>
  /// <param name="processId">
  ///     The process id of some process that might be a child of ours.
  /// </param>
  /// <returns>
  ///     Null if the input process no longer exists.
  ///     Otherwise, return the process object so you can check whether is running or whatever.
  /// </returns>
  public static Process? FindProcessById( int processId )
  {
    Process? previousProcess = null;
    try
    {
      // GetProcessById throws ArgumentException when no process has that id, which becomes a null
      // return.
      previousProcess = Process.GetProcessById( processId );
    }
    catch(ArgumentException)
    {
      // Process is gone already.
    }
    return previousProcess;
  }

  /// <summary>
  ///     Waits until the process is idle, ignoring any failure.
  /// </summary>
  /// <param name="process">
  ///     The one process we are asking about.
  /// </param>
  public static void WaitUntilIdle( this Process process )
  {
    try
    {
      // Every failure is swallowed, so the method may return before the process is idle.
      process.WaitForInputIdle();
    }
    catch(InvalidOperationException)
    {
      // No associated window exists.
    }
    catch(Win32Exception)
    {
      // This exception is thrown for a failed call to a native API
    }
    catch
    {
    }
  }

  /// <summary>
  ///     Runs the given script hidden and waits until it exits.
  /// </summary>
  /// <param name="path">The path.</param>
  public static void RunHiddenScript( string path )
  {
    // The extension is added only when missing, compared without regard to case.
    if(!path.EndsWith( StringResources.Resource225(), StringComparison.CurrentCultureIgnoreCase))
    {
      path += StringResources.Resource225();
    }

    ProcessStartInfo zipProcessInfo = new ProcessStartInfo
    {
      FileName = StringResources.Resource226(),
      Arguments = StringResources.Resource227() + StringExtensions.ToQuoted(path),
      WindowStyle = ProcessWindowStyle.Hidden,
    };

    Process theProcess = Process.Start( zipProcessInfo )!;
    // This waits with no timeout, so a script that never ends blocks the caller.
    theProcess.WaitForExit();
    theProcess.Close();
  }
}
