using System.Windows;



namespace App.Registry
{   
    /// <summary>
    /// Extends signed 32 bit integers in .Net Framework.
    /// </summary>
    public static class IntExtensions
    {
        #region Methods

        /// <summary>
        /// Indicates if the value is between a pair of boundaries. It is boundary
        /// inclusive, in other words, testing numbers on the boundaries
        /// will return true.
        /// </summary>
        /// <param name="rqThis"></param>
        /// <param name="riLower">A lower boundary value.</param>
        /// <param name="riUpper">A larger boundary value.</param>
        /// <returns>True if the value is between the bounds.</returns>
        public static bool IsBetween(this int rqThis, int riLower, int riUpper)
        {
            // Both bounds are included; if riLower is above riUpper the result is always false.
            return ((rqThis >= riLower) && (rqThis <= riUpper));
        }



        /// <summary>
        /// If the value is outside of the bounds, it is modified until it
        /// is inside of the bounds.
        ///
        /// If the value is equal to or  larger than the given lower bounds
        /// and is also equal to or smaller than the given upper bounds, then
        /// the value is not modified.
        ///
        /// If the value is less than the lower bounds, it will be set to the
        /// lower bounds.
        ///
        /// If the value is greater than the upper bounds, it will be set to the
        /// upper bounds.
        /// </summary>
        /// <param name="rqThis"></param>
        /// <param name="lower">A lower boundary value.</param>
        /// <param name="upper">A higher boundary value.</param>
        /// <returns>The value, modified to be inside of the boundaries.</returns>
        public static int Clamp(this int rqThis, int lower, int upper)
        {
            // The lower bound is tested first, so when lower is above upper, values below lower
            // return lower and all others return upper.
            if (rqThis < lower)
            {
                return lower;
            }
            if (rqThis > upper)
            {
                return upper;
            }

            return rqThis;
        }

        #endregion
    }
}
