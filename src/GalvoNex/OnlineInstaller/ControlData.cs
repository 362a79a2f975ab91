/*
 * Serializable data for a control document: a required version, a setup URL and a list of
 * operations. Each operation is an action with optional text and integer parameters.
 */
using Literals;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalvoNex.OnlineInstaller
{
    [Serializable]
    public class ControlData
    {
        public const int CurrentVersion = 0;

        /// <summary>
        /// With DefaultValue set, XmlSerializer leaves a property out when it holds that value. The
        /// attribute does not initialize anything, so an unset string property is null, not empty.
        /// </summary>
        [DefaultValue(0)]
        public int RequiredVersion { get; set; }

        [DefaultValue("")]
        public string SetupUrl { get; set; }

        /// <summary>
        /// Stays null until assigned, because no constructor creates the list.
        /// </summary>
        public List<ControlOp> ControlOps { get; set; }
    }

    [Serializable]
    public class ControlOp
    {
        public ControlAction Action { get; set; }

        [DefaultValue("")]
        public string Url { get; set; }

        [DefaultValue("")]
        public string Path { get; set; }

        [DefaultValue("")]
        public string Value { get; set; }

        [DefaultValue("")]
        public string ArgumentName { get; set; }

        [DefaultValue("")]
        public string Status { get; set; }

        [DefaultValue("")]
        public string StatusDescription { get; set; }

        [DefaultValue("")]
        public string Cmd { get; set; }

        [DefaultValue(0)]
        public int IntValue { get; set; }

        [DefaultValue("")]
        public string LanguageName { get; set; }

        /// <summary>
        /// Renders the action name followed by a resource string; the other properties are not
        /// included.
        /// </summary>
        public override string ToString()
        {
            return Action.ToString() + StringResources.Resource27();
        }
    }
}
