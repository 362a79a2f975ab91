/*
 * Sorts Argument objects by Name, ignoring case under the current culture, so the order can differ
 * between cultures.
 */
using GalvoNex.OnlineInstaller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace App.Registry
{
    public class ArgumentNameComparer : IComparer<Argument>
    {
        public int Compare(Argument left, Argument right)
        {
            return string.Compare(left.Name, right.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
