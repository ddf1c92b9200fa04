using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Equation methods.  All methods in this class use the .NET interface to 
    /// call the DllImport on the unmanaged equation related methods inside of 
    /// the EzDNAApi
    /// </summary>
    public static class Equation
    {
        /// <summary>
        /// Calculates and extracts the value of an eDNA expression or string equation.  This
        /// equation could include calling other eDNA APIs (Averaging, Auditing,
        /// Digital Equality, or Compare Value), data comparisons 
        /// (>, <, =, !=, >=, <=), calculations (+, -, *, /) or logic (And, Or, Not)".
        /// </summary>
        /// <param name="szExp">The Equation expression to be dealt with</param>
        /// <param name="sbResult">String Builder Object pointer to be placed onto</param>
        /// <param name="count">Cannot be larger than 1024 characters</param>
        /// <returns>0 if the function succeded</returns>
        [DllImport("ezdnaapi.dll")]
        private static extern Int32 DnaGetStringExpression(String szExp, StringBuilder sbResult, Int32 count);

        /// <summary>
        /// Calculates and extracts the value of an eDNA expression or double equation.  This
        /// equation could include calling other eDNA APIs (Averaging, Auditing,
        /// Digital Equality, or Compare Value), data comparisons 
        /// (>, <, =, !=, >=, <=), calculations (+, -, *, /) or logic (And, Or, Not)".
        /// </summary>
        /// <param name="szExp">The Equation expression to be dealt with</param>
        /// <param name="dResult">Double passed in by reference</param>
        /// <returns>0 if the function succeded</returns>
        [DllImport("ezdnaapi.dll")]
        public static extern Int32 DnaGetDoubleExpression(String szExp, out Double dResult);

        /// <summary>
        /// Calculates and extracts the value of a eDNA string expression or double equation. This
        /// equation could include calling other eDNA APIs (Averaging, Auditing,
        /// Digital Equality, or Compare Value), data comparisons 
        /// (>, <, =, !=, >=, <=), calculations (+, -, *, /) or logic (And, Or, Not)".
        /// </summary>
        /// <param name="szCode">The equation expression to parse</param>
        /// <param name="dResult">Double passed in by reference</param>
        /// <param name="sbResult">String Builder Object Pointer to be placed onto</param>
        /// <param name="count">How many characters in the equation?</param>
        /// <returns>0 if the function succeded</returns>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetCodeExpression")]
        private static extern Int32 DnaGetCodeExpression(String szCode, out Double dResult, StringBuilder sbResult, Int32 count);

        /// <summary>
        /// Takes the absolute value of the current value for an eDNA service point
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <returns>The absolute value of the current value for a single service point</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaAbsPtVal(String strPointID);

        /// <summary>
        /// Returns the averge value of a list (or just a single) of eDNA service points
        /// </summary>
        /// <param name="strPointID">A string representing point ID for the first service.Point in the form: Service.PointName</param>
        /// <returns>The average value of the passed service.Points</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaAvg(String strPointID, String strPointID2 = null, String strPointID3 = null, String strPointID4 = null,
            String strPointID5 = null, String strPointID6 = null, String strPointID7 = null, String strPointID8 = null,
            String strPointID9 = null, String strPointID10 = null, String strPointID11 = null, String strPointID12 = null,
            String strPointID13 = null, String strPointID14 = null, String strPointID15 = null, String strPointID16 = null,
            String strPointID17 = null, String strPointID18 = null, String strPointID19 = null, String strPointID20 = null);

        /// <summary>
        /// Returns the maximum value of a list (or just a single) of eDNA service points
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <returns>The maximum value of the passed service.Points</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaMax(String strPointID, String strPointID2 = null, String strPointID3 = null, String strPointID4 = null,
            String strPointID5 = null, String strPointID6 = null, String strPointID7 = null, String strPointID8 = null,
            String strPointID9 = null, String strPointID10 = null, String strPointID11 = null, String strPointID12 = null,
            String strPointID13 = null, String strPointID14 = null, String strPointID15 = null, String strPointID16 = null,
            String strPointID17 = null, String strPointID18 = null, String strPointID19 = null, String strPointID20 = null);

        /// <summary>
        /// Returns the minimum value of a list (or just a single) of eDNA service points
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <returns>The minimum value of the passed service.Points</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaMin(String strPointID, String strPointID2 = null, String strPointID3 = null, String strPointID4 = null,
            String strPointID5 = null, String strPointID6 = null, String strPointID7 = null, String strPointID8 = null,
            String strPointID9 = null, String strPointID10 = null, String strPointID11 = null, String strPointID12 = null,
            String strPointID13 = null, String strPointID14 = null, String strPointID15 = null, String strPointID16 = null,
            String strPointID17 = null, String strPointID18 = null, String strPointID19 = null, String strPointID20 = null);

        /// <summary>
        /// Returns the standard deviation of the values of the eDNA service point between StartTime and EndTime
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="strStartTime">A string representing the start time</param>
        /// <param name="strEndTime">A string representing the end time</param>
        /// <param name="strPeriod">how long are we doing the calcs for</param>
        /// <param name="dPctGood">Percent considered good</param>
        /// <returns>The standard deviation of the passed service.Point between a StartTime and EndTime</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaStDev(String strPointID, String strStartTime, String strEndTime, String strPeriod = null, Double dPctGood = 0.0);

        /// <summary>
        /// returns the pctgood of the values of the eDNA service point between StartTime and EndTime
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="strStartTime">A string representing the start time</param>
        /// <param name="strEndTime">A string representing the end time</param>
        /// <param name="strPeriod">how long are we doing the calcs for</param>
        /// <returns>The PctGood of the passed service.Point between a StartTime and EndTime</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaPctGood(String strPointID, String strStartTime, String strEndTime, String strPeriod = null);

        /// <summary>
        /// Returns the averge value of a list (or just a single) of values
        /// </summary>
        /// <param name="nNumbersPassed">Number of values to calc from (cannot be more than 20) </param>
        /// <param name="dValue">The first number to be averaged with the others</param>
        /// <returns>The averge value of a list (or just a single) of values</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaAvgDbl(Int32 nNumbersPassed, Double dValue, Double dValue2 = 0, Double dValue3 = 0, Double dValue4 = 0, Double dValue5 = 0,
            Double dValue6 = 0, Double dValue7 = 0, Double dValue8 = 0, Double dValue9 = 0, Double dValue10 = 0,
            Double dValue11 = 0, Double dValue12 = 0, Double dValue13 = 0, Double dValue14 = 0, Double dValue15 = 0,
            Double dValue16 = 0, Double dValue17 = 0, Double dValue18 = 0, Double dValue19 = 0, Double dValue20 = 0);


        /// <summary>
        /// Returns the Maximum value of a list (or just a single) of values
        /// </summary>
        /// <param name="nNumbersPassed">Number of values to calc from (cannot be more than 20) </param>
        /// <param name="dValue">The first number to be averaged with the others</param>
        /// <returns>The Maximum value of a list (or just a single) of values</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaMaxDbl(Int32 nNumbersPassed, Double dValue, Double dValue2 = 0, Double dValue3 = 0, Double dValue4 = 0, Double dValue5 = 0,
            Double dValue6 = 0, Double dValue7 = 0, Double dValue8 = 0, Double dValue9 = 0, Double dValue10 = 0,
            Double dValue11 = 0, Double dValue12 = 0, Double dValue13 = 0, Double dValue14 = 0, Double dValue15 = 0,
            Double dValue16 = 0, Double dValue17 = 0, Double dValue18 = 0, Double dValue19 = 0, Double dValue20 = 0);

        /// <summary>
        /// Returns the Minimum value of a list (or just a single) of values
        /// </summary>
        /// <param name="nNumbersPassed">Number of values to calc from (cannot be more than 20) </param>
        /// <param name="dValue">The first number to be averaged with the others</param>
        /// <returns>The Minimum value of a list (or just a single) of values</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Double DnaMinDbl(Int32 nNumbersPassed, Double dValue, Double dValue2 = 0, Double dValue3 = 0, Double dValue4 = 0, Double dValue5 = 0,
            Double dValue6 = 0, Double dValue7 = 0, Double dValue8 = 0, Double dValue9 = 0, Double dValue10 = 0,
            Double dValue11 = 0, Double dValue12 = 0, Double dValue13 = 0, Double dValue14 = 0, Double dValue15 = 0,
            Double dValue16 = 0, Double dValue17 = 0, Double dValue18 = 0, Double dValue19 = 0, Double dValue20 = 0);

        /// <summary>
        /// Returns the qualaty of a point
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <returns>the qualaty</returns>
        [DllImport("ezdnaapi.dll")]
        public extern static Int32 DnaIsBadVal(String strPointID);

        /// <summary>
        /// Returns the digital text of a discrete eDNA point
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <returns>The digital text of a discrete eDNA point</returns>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaDigText")]
        private extern static IntPtr DnaDigTextAsIntPtr(String strPointID);

        /// <summary>
        /// Gets the event count of a service point between a start and end time
        /// </summary>
        /// <param name="strPoint">A string representing point ID in the form: Service.PointName</param>
        /// <param name="strStartTime">A string representing the start time</param>
        /// <param name="strEndTime">A string representing the end time</param>
        /// <param name="nPercent">Percent of which it must be good to count</param>
        /// <returns>The eent count of a service point between a start and end time</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaEventCount(String strPoint, String strStartTime, String strEndTime, Int32 nPercent = 0);

        /// <summary>
        /// Gets a DateTime of the first Service.Point that is Greater than or Equal (>=)
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>IntPtr Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaFindGE(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets a DateTime of the first Service.Point that is Greater than (>)
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>IntPtr Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaFindGT(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets a DateTime of the first Service.Point that is Less Than or Equal (<=)
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>IntPtr Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaFindLE(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets a DateTime of the first Service.Point that is Less Than (<)
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>IntPtr Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaFindLT(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets a DateTime of the first Service.Point that is <j>Not Equal (!=)</j>
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strDigText">Not Used in this method</param>
        /// <returns>IntPtr Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaFindNE(String strPoint, String strStartTime, String strEndTime, Double dSearchValue, String strDigText);

        /// <summary>
        /// Gets a DateTime of the first Service.Point that is <j>Equal (=)</j>
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strDigText">Not Used in this method</param>
        /// <returns>IntPtr Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaFindEQ(String strPoint, String strStartTime, String strEndTime, Double dSearchValue, String strDigText);

        /// <summary>
        /// Gets the previous Service.Point since a give time
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">start from this time</param>
        /// <param name="strEndTime">end at this time</param>
        /// <returns>A IntPtr: Back-to-Back-to-eDNAApi, need marshal</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static IntPtr DnaPrevEvent(String strPoint, String strStartTime, String strEndTime);

        /// <summary>
        /// Gets the average value of a tag between a start and end time.
        /// </summary>
        /// <param name="strPointID">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <returns>The average value of a tag between a start and end time</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaTagAvg(String strPointID, String strStartTime, String strEndTime);

        /// <summary>
        /// Gets the maximun value of a tag between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <returns>The maximun value of a tag between a start and end time</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaTagMax(String strPoint, String strStartTime, String strEndTime);

        /// <summary>
        /// Gets the minimum value of a tag between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <returns>The minimum value of a tag between a start and end time</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaTagMin(String strPoint, String strStartTime, String strEndTime);

        /// <summary>
        /// Gets a Tags Value at a certain time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strTime">If blank return a snapShot</param>
        /// <returns>Tags Value at a certain time</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Double DnaTagVal(String strPoint, String strTime = null);

        /// <summary>
        /// Gets the amount of time that a service point is equal to a value and/or a digital text 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strDigText">Can be null if looking for a non discreet value</param>
        /// <returns>amount of time that a service point is equal to a value </returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Int32 DnaTimeEq(String strPoint, String strStartTime, String strEndTime, Double dSearchValue, String strDigText = null);

        /// <summary>
        /// Gets the amount of time that a service point is greater than or equal to a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>Amount of time that a service point is greater than or equal to a value</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Int32 DnaTimeGE(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets the amount of time that a service point is greater than  a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>Get amount of time that a service point is greater than  a value being careful</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Int32 DnaTimeGT(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets the amount of time that a service point is less than or equal to a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>amount of time that a service point is less than or equal to a value</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Int32 DnaTimeLE(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        /// <summary>
        /// Gets the amount of time that a service point is less than  a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPoint">Service.Point Name</param>
        /// <param name="strStartTime">Start time of the search</param>
        /// <param name="strEndTime">End time of the Search</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>amount of time that a service point is less than  a value</returns>
        [DllImport("ezdnaapi.dll")]
        private extern static Int32 DnaTimeLT(String strPoint, String strStartTime, String strEndTime, Double dSearchValue);

        #region Equation.cs
        /// <summary>
        /// Calculates and extracts the value of a eDNA string expression.  This
        /// equation could include calling other eDNA APIs (Averaging, Auditing,
        /// Digital Equality, or Compare Value), data comparisons 
        /// (>, <, =, !=, >=, <=), calculations (+, -, *, /) or logic (And, Or, Not)".
        /// </summary>
        /// <param name="szExp">The equation expression to parse</param>
        /// <param name="strResult">The resultant value of the expression</param>
        /// <returns>0 if successfull</returns>
        public static Int32 DnaGetStringExpression(String szExp, out String strResult)
        {
            // The native call writes the expression result into this builder. A fresh builder has
            // a capacity of 1024 characters, which matches the 1024-character limit noted on the
            // native count parameter.
            var sbResult = new StringBuilder(1024);
            // The count handed to the native call is the builder's capacity plus one. With the
            // 1024 capacity above, that is 1025.
            Int32 nRetVal = DnaGetStringExpression(szExp, sbResult, sbResult.Capacity + 1);
            // A non-zero return code always yields an empty string, so the caller never sees
            // whatever the buffer held after a failed call. On success, trailing NUL characters
            // are stripped first and then surrounding whitespace. For example, "12.5\0\0" with a
            // leading space becomes "12.5".
            strResult = (nRetVal == 0 ? sbResult.ToString().TrimEnd('\0').Trim() : "");
            return nRetVal;
        }

        /// <summary>
        /// Calculates and extracts the value of a eDNA string expression or double equation. This
        /// equation could include calling other eDNA APIs (Averaging, Auditing,
        /// Digital Equality, or Compare Value), data comparisons 
        /// (>, <, =, !=, >=, <=), calculations (+, -, *, /) or logic (And, Or, Not)".
        /// </summary>
        /// <param name="szCode">The equation expression to parse</param>
        /// <param name="dResult">Double result of the equation</param>
        /// <param name="strResult">String result of the equation</param>
        /// <returns>0 if successfull</returns>
        public static Int32 DnaGetCodeExpression(String szCode, out Double dResult, out String strResult)
        {
            // This uses the same 1024-character buffer as the string-only overload, so the count
            // passed below is again 1025.
            var sbResult = new StringBuilder(1024);
            // The out value is first written into a local. This lets the method decide on the
            // return code before either out parameter is assigned.
            Double dblResult = 0;
            // The native DnaGetCodeExpression takes an out double before the buffer, so one call
            // yields both a numeric and a text result.
            Int32 nRetVal = DnaGetCodeExpression(szCode, out dblResult, sbResult, sbResult.Capacity + 1);
            // Both out parameters are taken from the native results only when the return code is
            // 0. Any other code resets them to an empty string and 0. The caller therefore gets
            // either both real values or neither.
            if (nRetVal == 0)
            {
                // Trailing NUL characters are trimmed before whitespace, the same as in the
                // string-only overload.
                strResult = sbResult.ToString().TrimEnd('\0').Trim();
                dResult = dblResult;
            }
            else
            {
                // These defaults hide whatever the native call left behind on failure. Callers
                // must check the return code to tell a real 0 result from a failure.
                strResult = "";
                dResult = 0;
            }
            return nRetVal;
        }
        #endregion

        #region Statistical.cs
        /// <summary>
        /// Returns the standard deviation of the values of the eDNA service point between StartTime and EndTime
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStartTime">A DateTime representing the start time</param>
        /// <param name="dtEndTime">A DateTime representing the end time</param>
        /// <param name="strPeriod">how long are we doing the calcs for</param>
        /// <param name="dPctGood">Percent considered good</param>
        /// <returns>The standard deviation of the passed service.Point between a StartTime and EndTime</returns>
        public static Double DnaStDev(String strPointID, DateTime dtStartTime, DateTime dtEndTime, String strPeriod = null, Double dPctGood = 0.0)
        {
            // The native statistics call takes times as text, so both DateTime values pass through
            // History.FormatTimeToString. A null period and a 0.0 percent-good are forwarded
            // unchanged as the native defaults.
            return DnaStDev(strPointID, History.FormatTimeToString(dtStartTime), History.FormatTimeToString(dtEndTime), strPeriod, dPctGood);
        }

        /// <summary>
        /// returns the pctgood of the values of the eDNA service point between StartTime and EndTime
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStartTime">A DateTime representing the start time</param>
        /// <param name="dtEndTime">A DateTime representing the end time</param>
        /// <param name="strPeriod">how long are we doing the calcs for</param>
        /// <returns>The PctGood of the passed service.Point between a StartTime and EndTime</returns>
        public static Double DnaPctGood(String strPointID, DateTime dtStartTime, DateTime dtEndTime, String strPeriod = null)
        {
            // As with the deviation call, both times become strings through
            // History.FormatTimeToString and a null period is forwarded as is.
            return DnaPctGood(strPointID, History.FormatTimeToString(dtStartTime), History.FormatTimeToString(dtEndTime), strPeriod);
        }
        #endregion

        #region Tag.cs
        /// <summary>
        /// Returns the digital text of a discrete eDNA point
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <returns>The digital text of a discrete eDNA point</returns>
        public static String DnaDigText(String strPointID)
        {
            // The native call returns a pointer to text held in unmanaged memory, not a managed
            // string. It has to be copied before that memory is released.
            IntPtr pstrPointID = DnaDigTextAsIntPtr(strPointID);
            // The copy must come before the free on the next line. After the free, the managed
            // string is the only surviving copy of the text.
            String tmp = Marshal.PtrToStringAnsi(pstrPointID);       // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            // Swapping this line with the copy above would read memory that has already been
            // released.
            Marshal.FreeBSTR(pstrPointID);                           // Free the unmanaged memory, it will take care of releasing it
            return tmp.Length <= 0 ? "" : tmp;
        }
        #endregion

        #region Time.cs

        /// <summary>
        /// Gets the event count of a service point between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="nPercent">Percent of which it must be good to count</param>
        /// <returns>The eent count of a service point between a start and end time</returns>
        public static Double DnaEventCount(String strPointID, DateTime dtStart, DateTime dtEnd, Int32 nPercent = 0)
        {
            // The percent value is passed straight through. Its default of 0 matches the default
            // on the native declaration.
            return DnaEventCount(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), nPercent);
        }

        /// <summary>
        /// Gets a DateTime of the first eDNA service point that is <j>Greater Than or Equal
        /// (>=)</j> to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strError">Any returned error from api</param>
        /// <returns>A DateTime of the first eDNA service point that is >= to a SearchValue between a start and end time</returns>
        public static DateTime DnaFindGE(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, out String strError)
        {
            // The native search returns a pointer to text. That text holds either a time stamp on
            // success or a message on failure.
            IntPtr pstrReturned = DnaFindGE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Success is decided only by whether the returned text contains a colon. Text with a
            // colon is taken as a time stamp and parsed. Any text without one is treated as an
            // error message.
            if (tmp.Contains(":") == true)          // Is Successful
            {
                strError = "";
                // Parsing is left to History.FormatTimeToDateTime, so the returned text must be in
                // the form that method accepts.
                return History.FormatTimeToDateTime(tmp);
            }
            else
            {
                // The native text is handed back unchanged as the error. The return value is
                // DateTime.MinValue, which serves as the "not found or failed" marker.
                strError = tmp;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets a DateTime of the first eDNA service point that is <j>Greater Than
        /// (>)</j> to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strError">Any returned error from api</param>
        /// <returns>A DateTime of the first eDNA service point that is > to a SearchValue between a start and end time</returns>
        public static DateTime DnaFindGT(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, out String strError)
        {
            // This follows the same pointer, copy, free and colon-check sequence as the
            // greater-or-equal search.
            IntPtr pstrReturned = DnaFindGT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Only a colon in the text marks success. Text without one goes to strError, and
            // DateTime.MinValue is returned.
            if (tmp.Contains(":") == true)          // Is Successful
            {
                strError = "";
                return History.FormatTimeToDateTime(tmp);
            }
            else
            {
                strError = tmp;
                // DateTime.MinValue marks a failed search, so callers should check strError or
                // compare against it.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets a DateTime of the first eDNA service point that is <j>Less Than or
        /// equal to (<=)</j> to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strError">Any returned error from api</param>
        /// <returns>A DateTime of the first eDNA service point that is <= to a SearchValue between a start and end time</returns>
        public static DateTime DnaFindLE(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, out String strError)
        {
            // This follows the same sequence as the other find methods. The copy must happen
            // before the free.
            IntPtr pstrReturned = DnaFindLE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Text without a colon is reported as an error, not parsed.
            if (tmp.Contains(":") == true)          // Is Successful
            {
                strError = "";
                return History.FormatTimeToDateTime(tmp);
            }
            else
            {
                strError = tmp;
                // DateTime.MinValue is the failure marker, as in the other find methods.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets a DateTime of the first eDNA service point that is <j>Less Than
        /// (<)</j> to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strError">Any returned error from api</param>
        /// <returns>A DateTime of the first eDNA service point that is < to a SearchValue between a start and end time</returns>
        public static DateTime DnaFindLT(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, out String strError)
        {
            // This follows the same sequence as the other find methods. The copy must happen
            // before the free.
            IntPtr pstrReturned = DnaFindLT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Text without a colon is reported as an error, not parsed.
            if (tmp.Contains(":") == true)          // Is Successful
            {
                strError = "";
                return History.FormatTimeToDateTime(tmp);
            }
            else
            {
                strError = tmp;
                // DateTime.MinValue is the failure marker, as in the other find methods.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets a DateTime of the first eDNA service point that is <j>Not Equal (!=)</j>
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strDigText">A sting representing digital text</param>
        /// <param name="strError">Any returned error from api</param>
        /// <returns>A DateTime of the first eDNA service point that is != to a SearchValue between a start and end time</returns>
        public static DateTime DnaFindNE(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, String strDigText, out String strError)
        {
            // strDigText is forwarded unchanged to the native call, along with the numeric search
            // value.
            IntPtr pstrReturned = DnaFindNE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue, strDigText);
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Success again depends only on a colon in the returned text.
            if (tmp.Contains(":") == true)          // Is Successful
            {
                strError = "";
                return History.FormatTimeToDateTime(tmp);
            }
            else
            {
                strError = tmp;
                // DateTime.MinValue is the failure marker, and the native text goes out through
                // strError.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets a DateTime of the first eDNA service point that is <j>Equal (=)</j>
        /// to a SearchValue between a start and end time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strDigText">A sting representing digital text</param>
        /// <param name="strError">Any returned error from api</param>
        /// <returns>A DateTime of the first eDNA service point that is = to a SearchValue between a start and end time</returns>
        public static DateTime DnaFindEQ(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, String strDigText, out String strError)
        {
            // strDigText is forwarded unchanged to the native call, along with the numeric search
            // value.
            IntPtr pstrReturned = DnaFindEQ(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue, strDigText);
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Success again depends only on a colon in the returned text.
            if (tmp.Contains(":") == true)          // Is Successful
            {
                strError = "";
                return History.FormatTimeToDateTime(tmp);
            }
            else
            {
                strError = tmp;
                // DateTime.MinValue is the failure marker, and the native text goes out through
                // strError.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the previous eDNA service point since a give time
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <returns>A DateTime of the previous eDNA service point since a give time</returns>
        public static DateTime DnaPrevEvent(String strPointID, DateTime dtEnd, DateTime dtStart)
        {
            // This method takes dtEnd before dtStart. dtEnd is formatted into the native
            // start-time argument and dtStart into the native end-time argument. Any reordering
            // here changes which time goes where.
            IntPtr pstrReturned = DnaPrevEvent(strPointID, History.FormatTimeToString(dtEnd), History.FormatTimeToString(dtStart));
            String tmp = Marshal.PtrToStringAnsi(pstrReturned);     // Will be a reference pointer to unmanaged memory, so convert into a class for .NET
            Marshal.FreeBSTR(pstrReturned);                         // Free the unmanaged memory, it will take care of releasing it

            // Unlike the find methods, there is no colon check and no error text. Only empty text
            // maps to DateTime.MinValue, and any non-empty text is sent to the parser.
            return tmp.Length <= 0 ? DateTime.MinValue : History.FormatTimeToDateTime(tmp);
        }
        #endregion

        #region Tag.cs
        /// <summary>
        /// Gets the average value of a tag between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <returns>The average value of a tag between a start and end time</returns>
        public static Double DnaTagAvg(String strPointID, DateTime dtStart, DateTime dtEnd) 
        {
            // The tag statistics calls take times as text, so both DateTime values are formatted
            // before the call.
            return DnaTagAvg(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd));
        }

        /// <summary>
        /// Gets the maximun value of a tag between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <returns>The maximun value of a tag between a start and end time</returns>
        public static Double DnaTagMax(String strPointID, DateTime dtStart, DateTime dtEnd)
        {
            // Both times are formatted through History.FormatTimeToString before the native call.
            return DnaTagMax(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd));
        }

        /// <summary>
        /// Gets the minimum value of a tag between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <returns>The minimum value of a tag between a start and end time</returns>
        public static Double DnaTagMin(String strPointID, DateTime dtStart, DateTime dtEnd)
        {
            // Both times are formatted through History.FormatTimeToString before the native call.
            return DnaTagMin(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd));
        }

        /// <summary>
        /// Gets a Tags Value at a certain time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtTime">If null return a snapShot</param>
        /// <returns>Tags Value at a certain time</returns>
        public static Double DnaTagVal(String strPointID, DateTime? dtTime = null)
        {
            // A null time requests a snapshot. It is sent as an empty string rather than null,
            // which matches the "if blank return a snapshot" rule on the native declaration.
            if (dtTime == null)
                return DnaTagVal(strPointID, "");
            else
                return DnaTagVal(strPointID, History.FormatTimeToString((DateTime)dtTime));
        }
        #endregion

        #region Time.cs
        /// <summary>
        /// Gets the amount of time that a service point is equal to a value and/or a digital text 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <param name="strDigText">Can be null if looking for a non discreet value</param>
        /// <returns>amount of time that a service point is equal to a value </returns>
        public static Int64 DnaTimeEq(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue, String strDigText = null)
        {
            // The native call returns Int32, which widens implicitly to Int64 here. The result
            // therefore always lies within the Int32 range. A null strDigText is passed through
            // for non-discrete points.
            return DnaTimeEq(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue, strDigText);
        }

        /// <summary>
        /// Gets the amount of time that a service point is greater than or equal to a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>amount of time that a service point is greater than or equal to a value</returns>
        public static Int64 DnaTimeGE(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue)
        {
            // The native Int32 result is widened to Int64, so the value range stays that of Int32.
            return DnaTimeGE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        /// <summary>
        /// Gets the amount of time that a service point is greater than  a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>amount of time that a service point is greater than  a value</returns>
        public static Int64 DnaTimeGT(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue)
        {
            // The native Int32 result is widened to Int64, so the value range stays that of Int32.
            return DnaTimeGT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        /// <summary>
        /// Gets the amount of time that a service point is less than or equal to a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>amount of time that a service point is less than or equal to a value</returns>
        public static Int64 DnaTimeLE(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue)
        {
            // The native Int32 result is widened to Int64, so the value range stays that of Int32.
            return DnaTimeLE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        /// <summary>
        /// Gets the amount of time that a service point is less than  a value 
        /// between a start and end time.
        /// </summary>
        /// <param name="strPointID">A string representing point ID in the form: Service.PointName</param>
        /// <param name="dtStart">A DateTime representing the start time</param>
        /// <param name="dtEnd">A DateTime representing the end time</param>
        /// <param name="dSearchValue">Value to search for</param>
        /// <returns>amount of time that a service point is less than  a value</returns>
        public static Int64 DnaTimeLT(String strPointID, DateTime dtStart, DateTime dtEnd, Double dSearchValue)
        {
            // The native Int32 result is widened to Int64, so the value range stays that of Int32.
            return DnaTimeLT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        #endregion
    }
}
