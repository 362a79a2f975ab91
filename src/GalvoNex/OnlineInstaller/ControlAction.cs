/*
 * Lists, as a serializable enum, the kinds of action the online installer can name, covering
 * downloads, file and directory operations, registry changes, processes, waits and messages.
 */
using System;
using System.IO.Pipes;
using System.Security.Cryptography;
using System.Windows;
using System.Xml.Serialization;

namespace GalvoNex.OnlineInstaller
{
    [Serializable]
    public enum ControlAction
    {
        /// <summary>
        /// None is the first member, so it equals zero and is the default value of any unset
        /// ControlAction.
        /// </summary>
        None,
        CreateTempFile,
        DownloadReplacing,
        DownloadToTempFile,
        DownloadIfNotExists,
        CopyFile,
        CopyDir,
        CopyDirMerging,
        DeleteFile,
        DeleteDir,
        MoveFile,
        MoveDir,
        Sleep,
        RegPut,
        RegDelete,
        Assign,
        Start,
        StartUsingCmd,
        PSExecute,
        KillProcess,
        WaitForInputIdle,
        WaitForExit,
        Message,
        Hide,
        Show,
        AddTranslation
    }
}
