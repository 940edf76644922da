/*
 * Static helpers for a data layer: a reversible character shift, quote wrappers, a small store of
 * name=value entries kept in one separator-delimited string, conversions of database field values
 * that fall back to a default instead of throwing, and builders of SQL literal text for SQL Server
 * or Access/Jet. GetItem and DeleteItem find entries through FindItemPos, and PutItem calls
 * DeleteItem before appending, so a put replaces the first existing entry of that name. The item
 * routines catch their own exceptions, show them through ErrorMessageUi and return a fallback.
 * SqlDateStrWithNull and RowItemToSqlString pass dates to SqlIsoDate, which quotes through sq.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace GARDENOR.Library
{
    public class Common
    {
        /// <summary>
        /// Picks the literal syntax that SqlDateString and Quotes produce.
        /// </summary>
        public enum DatabaseTypes
        {
            SlqServer = 0,
            AccessJet = 1
        }

        /// <summary>
        /// Same value as DateTime.MinValue, which SqlDateStrWithNull writes as Null and
        /// NullSafeDate returns by default.
        /// </summary>
        public static readonly DateTime NoDate = default(DateTime);

        public static string SimpleCrypt(string Text)
        {
            int charCode = 0;
            // Strings.Len gives 0 for null, so null or empty text skips the loop and comes back
            // unchanged.
            int length = Strings.Len(Text);

            for (int I = 1; I <= length; I++)
            {
                // Codes below 128 move up by 128 and codes from 128 up move down, so applying this
                // twice gives back the text: 65 becomes 193 and 193 becomes 65.
                if (Strings.Asc(Strings.Mid(Text, I, 1)) < 128)
                {
                    charCode = Strings.Asc(Strings.Mid(Text, I, 1)) + 128;
                }
                else if (Strings.Asc(Strings.Mid(Text, I, 1)) >= 128)
                {
                    charCode = Strings.Asc(Strings.Mid(Text, I, 1)) - 128;
                }
                // Rebuilds the string around position I, replacing one character per pass; the
                // length never changes.
                Text = Strings.Left(Text, I - 1) + Strings.Chr(charCode) + Strings.Mid(Text, I + 1);
            }

            return Text;
        }

        // <NAME>
        // sq: Puts single quote characters around the input.
        // <RETURN>
        // Returns the string with single quotes.
        // <PARAMETERS>        No.   Name        Description of Parameter
        //                      1.   StringIn    String to be placed in quotes.
        public static string sq(string StringIn)
        {
            return ("'" + StringIn + "'");
        }

        public static string dquote(string StringIn)
        {
            return ("\"" + StringIn + "\"");
        }

        /// <summary>
        /// Shows a modal critical box that joins the caller's message, the exception source and its
        /// text; the item routines call this and then return their fallback value.
        /// </summary>
        public static void ErrorMessageUi(string Message, Exception ex)
        {
            Interaction.MsgBox(Message + " " + ex.Source + "  " + ex.Message, MsgBoxStyle.Critical, "Error");
        }

        public static string GetItem(string strInfo, string strItemName, string strSeperator = ";", string strPredicate = "=")
        {
            string tempValue = null;
            try
            {
                int pos, posValue;

                // Gets the 1-based start of the name inside strInfo, or 0 when absent.
                posValue = (int)FindItemPos(strInfo, strItemName, strSeperator, strPredicate);

                if (posValue > 0)
                {
                    // Skips past name and predicate to the first value character: for "a=1;b=2"
                    // and "b", 5 + 1 + 1 = 7.
                    posValue = posValue + Strings.Len(strItemName) + Strings.Len(strPredicate);
                    pos = Strings.InStr(posValue, strInfo, strSeperator, CompareMethod.Binary);
                    // A separator right at the value start means an empty value, as in "a=;b=2"
                    // giving "".
                    if (pos == posValue)
                    {
                        tempValue = "";
                    }
                    else if (pos == 0)
                    {
                        // No separator follows, so the last entry's value runs to the end: 7 in
                        // "a=1;b=2" yields "2".
                        tempValue = Strings.Mid(strInfo, posValue);
                    }
                    else
                    {
                        tempValue = Strings.Mid(strInfo, posValue, pos - posValue);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorMessageUi("GetItem Error:", e);
            }
            // Stays null when the name is not found or strInfo is empty, which callers can tell
            // apart from an empty value.
            return tempValue;
        }

        public static string PutItem(string strInfo, string strItemName, string strItemValue, string strSeperator = ";", string strPredicate = "=")
        {
            // Removing first keeps one entry per put; an empty or null value therefore just
            // deletes the name.
            strInfo = DeleteItem(strInfo, strItemName, strSeperator, strPredicate);
            if (Strings.Len(strItemValue + "") > 0)
            {
                // An info that does not end in the separator gets one first, so the new entry is
                // not glued onto the last value.
                if (Strings.Len(strInfo + "") > 0 && Strings.Right(strInfo, Strings.Len(strSeperator)) != strSeperator)
                {
                    strInfo = strInfo + strSeperator;
                }
                // Each new entry ends with the separator. Putting "b" = "5" into "a=1;b=2" deletes
                // to "a=1;", then appends "b=5;", giving "a=1;b=5;".
                strInfo = strInfo + strItemName + strPredicate + strItemValue + strSeperator;
            }
            return strInfo;
        }

        public static string DeleteItem(string strInfo, string strItemName, string strSeperator = ";", string strPredicate = "=")
        {
            try
            {
                int pos, posValue;

                posValue = (int)FindItemPos(strInfo, strItemName, strSeperator, strPredicate);
                if (posValue > 0)
                {
                    // Removes "name=value" together with its separator. Deleting "b" from
                    // "a=1;b=2;c=3" keeps "a=1;" and "c=3", giving "a=1;c=3". A last entry with no
                    // separator after it runs to the end of strInfo.
                    pos = Strings.InStr(posValue + 1, strInfo, strSeperator, CompareMethod.Binary);
                    string strFirst = Strings.Left(strInfo, posValue - 1);
                    if (pos > 0)
                    {
                        // Drops the entry and the separator that closes it, keeping the text
                        // after.
                        strInfo = strFirst + Strings.Mid(strInfo, pos + Strings.Len(strSeperator));
                    }
                    else
                    {
                        strInfo = strFirst;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorMessageUi("DeleteItem Error:", e);
            }
            // On an error the input is returned as it stood.
            return strInfo;
        }

        public static long FindItemPos(string strInfo, string strItemName, string strSeperator = ";", string strPredicate = "=")
        {
            try
            {
                long pos = 0;

                // Empty or null info or name gives 0 without searching.
                if (Strings.Len(strInfo + "") > 0 & Strings.Len(strItemName + "") > 0)
                {
                    // Prepending the separator to both sides means a match only at an entry start,
                    // so "b" is not found inside "ab=1". The extra leading character makes the
                    // found position equal the name's position in strInfo: ";b=" in ";a=1;b=2" is
                    // at 5, where "b" sits in "a=1;b=2". The search is case-sensitive.
                    pos = Strings.InStr(strSeperator + strInfo, strSeperator + strItemName + strPredicate, CompareMethod.Binary);
                }

                return pos;
            }
            catch (Exception e)
            {
                ErrorMessageUi("FindItemPos Error:", e);
            }
            return 0;
        }

        public static void WriteTrace(StreamWriter objLog, string Message)
        {
            objLog.WriteLine(Message);
            // Flushing after each line keeps everything written so far in the file even if the
            // writer is never closed.
            objLog.Flush(); // flush to file
        }

        /// <summary>
        /// Maps 0 to DBNull.Value so a zero is stored as a database null; any other value returns
        /// as a boxed double.
        /// </summary>
        public static object ZeroDblToDbNull(double dbl)
        {
            if (dbl == 0)
            {
                return DBNull.Value;
            }
            return dbl;
        }

        public string GetUserName()
        {
            // The name of the user the current thread runs as.
            return Environment.UserName;
        }

        // <NAME>
        // SqlIsoDate:  Converts a VB Date format to an ISO format
        // <PARAMETERS>        No.   Name        Description of Parameter
        //                      1.   DateIn      VB Date
        // <PARAMETERS - RETURNS>         Description of Return Value
        //                    Returns ISO Date Format With Quotes
        public static string SqlIsoDate(object DateIn)
        {
            if (Information.IsDate(DateIn))
            {
                // Builds year padded to four digits, month and day to two, with no separators, and
                // wraps the result in single quotes; the time of day is dropped.
                return sq(Strings.Format(DateAndTime.Year(Conversions.ToDate(DateIn)), "0000") + Strings.Format(DateAndTime.Month(Conversions.ToDate(DateIn)), "00") + Strings.Format(DateAndTime.Day(Conversions.ToDate(DateIn)), "00"));
            }
            else
            {
                // A value that is not a date gives an empty string, not "Null".
                return "";
            }
        }

        public static DateTime NullSafeDate(object arg, DateTime returnIfEmpty = default(DateTime))
        {
            if (arg == DBNull.Value || arg == null)
            {
                return returnIfEmpty;
            }
            else
            {
                try
                {
                    // Null, DBNull and unconvertible values all yield returnIfEmpty, which
                    // defaults to DateTime.MinValue.
                    return Conversions.ToDate(arg);
                }
                catch (Exception)
                {
                    return returnIfEmpty;
                }
            }
        }

        public static string NullSafeString(object arg, string returnIfEmpty = "")
        {
            if (arg == DBNull.Value || arg == null || arg == (object)string.Empty)
            {
                return returnIfEmpty;
            }
            else
            {
                try
                {
                    // Trimmed, so a whitespace-only value returns "" rather than returnIfEmpty.
                    return Conversions.ToString(arg).Trim();
                }
                catch (Exception)
                {
                    return returnIfEmpty;
                }
            }
        }

        public static int NullSafeInteger(object arg, int returnIfEmpty = -1)
        {
            if (arg == DBNull.Value || arg == null || arg == (object)string.Empty)
            {
                return returnIfEmpty;
            }
            else
            {
                try
                {
                    // Overflow or unparsable text throws into the catch and returns returnIfEmpty,
                    // -1 unless given.
                    return Conversions.ToInteger(arg);
                }
                catch (Exception)
                {
                    return returnIfEmpty;
                }
            }
        }

        public static double NullSafeDouble(object arg, double returnIfEmpty = -1)
        {
            if (arg == DBNull.Value || arg == null || arg == (object)string.Empty)
            {
                return returnIfEmpty;
            }
            else
            {
                try
                {
                    return Conversions.ToDouble(arg);
                }
                catch (Exception)
                {
                    return returnIfEmpty;
                }
            }
        }

        public static bool NullSafeBoolean(object arg)
        {
            if (arg == DBNull.Value || arg == null || arg == (object)string.Empty)
            {
                return false;
            }
            else
            {
                try
                {
                    // Non-zero numbers and the text "True" give true; anything that cannot convert
                    // gives false.
                    return Conversions.ToBoolean(arg);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        // <NAME>
        // SqlDateStrWithNull:    Adds SQL Quotes to a Date Time If not an empty DateTime
        // <PARAMETERS>        No.   Name        Description of Parameter
        //                      1.   pvarDate    Date
        // <RETURNS>   Null or the ISO date string with single quotes.
        public static string SqlDateStrWithNull(DateTime pvarDate)
        {
            // DateTime.MinValue, the default for an unset date here, is written as an unquoted SQL
            // Null.
            if (DateTime.Compare(pvarDate, DateTime.MinValue) == 0)
            {
                return "Null";
            }
            else
            {
                return SqlIsoDate(pvarDate);
            }
        }

        public static string RowItemToSqlString(object pvarValue)
        {
            if (Information.IsDBNull(pvarValue))
            {
                return "Null";
            }
            else if (Information.IsDate(pvarValue))
            {
                return SqlIsoDate(pvarValue);
            }
            else if (pvarValue is string)
            {
                // Single quotes are doubled for SQL, so it's becomes 'it''s'.
                return sq(pvarValue.ToString().Replace("'", "''"));
            }
            else
            {
                return pvarValue.ToString();
            }
        }

        public static string SqlDateString(DateTime dateIn, DatabaseTypes databaseType)
        {
            switch (databaseType)
            {
                case DatabaseTypes.AccessJet:
                    // Access/Jet form #M/D/YYYY# with no zero padding: month 3, day 5 gives #3/5/
                    // followed by the year and #.
                    return "#" + DateAndTime.Month(dateIn) + "/" + DateAndTime.Day(dateIn) + "/" + DateAndTime.Year(dateIn) + "#";
                case DatabaseTypes.SlqServer:
                    // SQL Server form 'YYYY-M-D', also unpadded; the time of day is dropped in
                    // both forms.
                    return "'" + DateAndTime.Year(dateIn) + "-" + DateAndTime.Month(dateIn) + "-" + DateAndTime.Day(dateIn) + "'";
                default:
                    return "";
            }
        }

        public static string Quotes(string stringIn, DatabaseTypes dbType)
        {
            switch (dbType)
            {
                case DatabaseTypes.AccessJet:
                    // Access/Jet strings take double quotes, SQL Server strings single quotes;
                    // other values come back unquoted.
                    return "\"" + stringIn + "\"";
                case DatabaseTypes.SlqServer:
                    return "'" + stringIn + "'";
                default:
                    return stringIn;
            }
        }
    }
}
