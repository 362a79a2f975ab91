using System;
using System.Collections;
using System.Text;

using GalvoNex.OnlineInstaller;



namespace App.Registry
{
    /// <summary>
    /// Various helper functions for enumerable objects (those which can be
    /// used with foreach)
    /// </summary>
    public static class EnumerableExtensions
    {
        #region Methods

        /// <summary>
        /// Converts a enumerable object into a string using the given
        /// parameters.
        /// </summary>
        /// <param name="rqList">Enumerable instance to convert to string.</param>
        /// <param name="rsPrefix">Added to the start of the string.</param>
        /// <param name="rsExtraItemDelimiter">Usually a comma, but omitted
        /// for the first item.</param>
        /// <param name="rsPostfix">Added to the end of the string after all items
        /// are added.</param>
        /// <param name="rsItemFormat">A composite format where the item is the
        /// {0} parameter. For instance,
        /// '{0}' which simply puts the ToString() of the object
        /// into the string without changing the format, or
        /// something like 'Item #{0}' for enumerable instances made up
        /// of numbers.</param>
        /// <param name="rbOmitNulls">Indicates if entries that are null should
        /// be omitted or not.</param>
        /// <param name="rqFormat">An optional processing function to call on
        /// each item.</param>
        /// <returns>The formatted string.</returns>
        public static string JoinFormatted(this IEnumerable rqList,
                                 string              rsPrefix,
                                 string              rsExtraItemDelimiter,
                                 string              rsPostfix,
                                 string              rsItemFormat  = "{0}",
                                 bool                rbOmitNulls = false,
                                 System.Func<string, string> rqFormat = null)
        {
            // A null list gives the empty value, without prefix or postfix.
            if (rqList == null)
            {
                return Literals.StringResources.Resource15();
            }



            StringBuilder rqBuilder = new StringBuilder(rsPrefix);
            int               iIndex   = 0;



            foreach (var rqItem in rqList)
            {
                // Nulls are dropped only when rbOmitNulls is set; a dropped item does not advance
                // iIndex, so no stray delimiter appears.
                if ((rbOmitNulls == false) || (rqItem != null))
                {
                    var rsText = StringExtensions.SafeFormat(rsItemFormat, new object[] { rqItem });

                    if (rqFormat != null)
                    {
                        rsText = rqFormat(rsText);
                    }

                    // The delimiter goes only before the second and later items, e.g. "a", "b",
                    // "c" with ", " gives "a, b, c".
                    if (iIndex > 0)
                    {
                        rqBuilder.Append(rsExtraItemDelimiter);
                    }

                    rqBuilder.Append(rsText);
                    iIndex++;
                }
            }



            rqBuilder.Append(rsPostfix);
            return rqBuilder.ToString();
        }



        /// <summary>
        /// Joins the items in an array of strings using a given delimiter and
        /// omitting a closing delimiter. This method does not place the
        /// delimiter in front of the first item.
        /// </summary>
        /// <param name="rqList">List of things to join.</param>
        /// <param name="rsDelimiter">Delimiter to join items in the list.</param>
        /// <returns>Joined string.</returns>
        public static string Join(this IEnumerable rqList,
                               string              rsDelimiter,
                               string              rsItemFormat  = "{0}",
                               bool                rbOmitNulls   = false,
                               System.Func<string, string> rqFormat     = null)
        {
            return JoinFormatted(
                rqList:              rqList,
                rsPrefix:            Literals.StringResources.Resource15(),
                rsExtraItemDelimiter: rsDelimiter,
                rsPostfix:           Literals.StringResources.Resource15(),
                rsItemFormat:        rsItemFormat,
                rbOmitNulls:         rbOmitNulls,
                rqFormat:            rqFormat);
        }



        /// <summary>
        /// Converts a enumerable object into a string using the given
        /// parameters, with a newline after every item.
        /// </summary>
        /// <param name="rqList">Enumerable instance to convert to string.</param>
        /// <param name="rsItemFormat">A composite format where the item is the
        /// {0} parameter. For instance,
        /// '{0}' which simply puts the ToString() of the object
        /// into the string without changing the format, or
        /// something like 'Item #{0}' for enumerable instances made up
        /// of numbers.</param>
        /// <param name="rqFormat">An optional processing function to call on
        /// each item.</param>
        /// <returns>The formatted string.</returns>
        public static string ToLines(this IEnumerable rqList,
                                string              rsItemFormat = "{0}",
                                System.Func<string, string> rqFormat = null)
        {
            if (rqList == null)
            {
                return Literals.StringResources.Resource15();
            }



            StringBuilder rqBuilder = new StringBuilder();



            foreach (var rqItem in rqList)
            {
                var rsText = StringExtensions.SafeFormat(rsItemFormat, new object[] { rqItem });

                if (rqFormat != null)
                {
                    rsText = rqFormat(rsText);
                }

                // Every item, the last one included, is followed by a newline.
                rqBuilder.AppendLine(rsText);
            }



            return rqBuilder.ToString();
        }



        /// <summary>
        /// Converts an enumerable into string form which is intended only
        /// for dumping the contents of a enumerable to the console or
        /// to a log file. The output appears similar to the way Visual
        /// Studio normally displays the dump of the contents of an array.
        /// </summary>
        /// <param name="rqList">Enumerable instance.</param>
        /// <returns>The formatted string.</returns>
        public static string ToNumberedDump(this IEnumerable rqList)
        {
            if (rqList == null)
            {
                return Literals.StringResources.Resource133();
            }



            StringBuilder rqBuilder = new StringBuilder();
            int               iCount   = 0;



            foreach (var rqItem in rqList)
            {
                rqBuilder.AppendLine(
                    ValueFormatter.Format(rqItem, int.MaxValue));

                ++iCount;
            }

            // The count is known only after the loop, so the header line is inserted at the front
            // afterwards.
            rqBuilder.Insert(0, 
                             Literals.StringResources.Resource134() + iCount.ToString() + 
                             Environment.NewLine);



            return rqBuilder.ToString();
        }



        /// <summary>
        /// Converts an enumerable into string form which is intended to
        /// put an generic string interpretation of the collection
        /// into a single line.
        /// </summary>
        /// <param name="rqList">Enumerable instance.</param>
        /// <returns>The formatted string.</returns>
        public static string ToInlineDump(this IEnumerable rqList)
        {
            if (rqList == null)
            {
                return Literals.StringResources.Resource133();
            }



            StringBuilder rqBuilder = new StringBuilder(Literals.StringResources.Resource135());
            int                iIndex   = 0;



            foreach (var rqItem in rqList)
            {
                // The separator goes only between items.
                if (iIndex > 0)
                {
                    rqBuilder.Append(Literals.StringResources.Resource136());
                }

                rqBuilder.Append(
                    ValueFormatter.Format(rqItem, int.MaxValue));

                ++iIndex;
            }

            rqBuilder.Append(Literals.StringResources.Resource137());



            return rqBuilder.ToString();
        }



        /// <summary>
        /// Simplifies iteration of an enumerable object.
        /// </summary>
        /// <param name="rqList">Anything that can be foreach'd without worrying about damaging
        /// anything Microsoft based.</param>
        /// <param name="rqDo">Action to call on each item.</param>
        public static void ForEach(
            this  IEnumerable rqList, 
                  System.Action<object>  rqDo)
        {
            foreach (object rqItem in rqList)
            {
                rqDo(rqItem);
            }
        }



        /// <summary>
        /// Simplifies iteration of an enumerable object.
        /// </summary>
        /// <param name="rqList">Anything that can be foreach'd without worrying about damaging
        /// anything Microsoft based.</param>
        /// <param name="rqDo">Action to call on each item.</param>
        public static void ForEach<T>(
            this  System.Collections.Generic.IEnumerable<T> rqList, 
            System.Action<T>                     rqDo)
        {
            foreach (var rqItem in rqList)
            {
                rqDo(rqItem);
            }
        }



        /// <summary>
        /// Determines if this enumerable object is the same as another
        /// enumerable object.
        /// </summary>
        /// <param name="rqThis"></param>
        /// <param name="rqEnumerable"></param>
        /// <returns>True if this object is equal to the given argument.</returns>
        public static bool SequenceEquals(
            this IEnumerable rqThis, object rqEnumerable)
        {
            // False for any non-enumerable argument, null included.
            if ((rqEnumerable is IEnumerable) == false)
            {
                return false;
            }

            IEnumerator qAA = ((IEnumerable)rqEnumerable).GetEnumerator();
            IEnumerator qBB = rqThis.GetEnumerator();

            while (true)
            {
                // Both enumerators are advanced on every pass, so sequences of different length
                // differ as soon as one of them ends first.
                bool bAA = qAA.MoveNext();
                bool bBB = qBB.MoveNext();

                // Neither should have more, we assume they are the same
                // length at this point.
                if (bAA != bBB) return false;

                // If either has more, then we make sure they are the same,
                // otherwise exit.
                if (bAA == true)
                {
                    // object.Equals treats two nulls as equal and calls the first item's Equals
                    // otherwise.
                    if (object.Equals(qAA.Current, qBB.Current) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    break;
                }
            }

            return true;
        }



        /// <summary>
        /// Gets the hash code of this instance, calculated by xoring the hash
        /// codes of each item.
        /// </summary>
        /// <param name="rqThis"></param>
        /// <returns>Lame-ass examination of the data inside this
        /// object instance, with no regard to which direction the comparison
        /// runs.</returns>
        public static int GetSequenceHash(this IEnumerable rqThis)
        {
            // XOR ignores order, so sequences with the same items in any order hash the same, and
            // two equal items cancel each other out.
            int iHash = 0;



            foreach (var rqItem in rqThis)
            {
                if (rqItem != null)
                {
                    iHash ^= rqItem.GetHashCode();
                }
                else
                {
                    // Nulls add a fixed constant, so a null item still changes the hash.
                    iHash ^= 7838593;
                }
            }
            

            return iHash;
        }

        #endregion
    }
}
