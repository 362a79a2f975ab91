/*
 * Passes each logical child of a dependency object to a callback and stops the whole walk as soon
 * as the callback returns false. When recursion is requested, all of a node's children are visited
 * before any of their descendants.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace App.Registry
{
    internal class VisualTreeWalker
    {
        #region Methods

        public static bool VisitChildren(DependencyObject rqDO, 
                             Func<DependencyObject, bool> 
                                              rqDelegate,
                             bool recurse = false)
        {
            var collEnum = new List<DependencyObject>();
            
            // We collect to a list so we can do modifications during
            // enumeration.
            foreach (var rqO in LogicalTreeHelper.GetChildren(rqDO))
            {
                // Children that are not dependency objects are skipped.
                if (rqO is DependencyObject rqDobj)
                {
                    collEnum.Add(rqDobj);
                }
            }

            foreach (var rqVisual in collEnum)
            {
                if (rqDelegate(rqVisual) == false)
                {
                    return false;
                }
            }

            if (recurse)
            {
                foreach (var rqVisual in collEnum)
                {
                    // A false result from anywhere in a subtree ends the walk for every level
                    // above it.
                    if (VisitChildren(rqVisual, rqDelegate, recurse) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
