/*
 * Stateless string helpers that normalize single fields of a split cadastral line before they are
 * concatenated into SQL. They fill in zeros, map blanks to "0" or "null", reorder dates and
 * compute an area in square units. GetSuperficie is the only one that writes to the error log.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;

namespace ImportCatasto2
{
    [System.Runtime.InteropServices.ComVisible(false)]
    class Utils
    {
        /// <summary>
        /// Only the exact empty string becomes "0"; a whitespace-only value is returned as it is,
        /// unlike GetNullInt, which trims first.
        /// </summary>
        public static string NoEmpty(string from)
        {
            if (from == "")
                return "0";
            return from;
        }

        /// <summary>
        /// Only a trimmed 8-character value becomes a date. If characters 3–4 are at most 12, the
        /// order is kept ("15032010" becomes "15/03/2010"); otherwise the first two pairs are
        /// swapped ("03152010" becomes "15/03/2010"). The literal 01010001 and any other length
        /// yield "". Non-numeric characters 3–4 make Convert.ToInt16 throw.
        /// </summary>
        public static string FormatDate(string from)
        {
            from = from.Trim();

            string tmpString;
            if (from.Length == 8)
            {
                if (from == "01010001")
                {
                    tmpString = "";
                }
                else if (Convert.ToInt16(from.Substring(2, 2)) <= 12)
                {
                    tmpString = from.Substring(0, 2) + "/" + from.Substring(2, 2) + "/" + from.Substring(4);
                }
                else
                {
                    tmpString = from.Substring(2, 2) + "/" + from.Substring(0, 2) + "/" + from.Substring(4);
                }
            }
            else
            {
                tmpString = "";
            }

            return tmpString;
        }

        /// <summary>
        /// Counts the leading '0' characters and removes them, so an all-zero or empty input
        /// returns "".
        /// </summary>
        public static string TrimInitialZeros(string from)
        {
            Char[] charArray = from.ToCharArray();

            int count = 0;

            for (int i = 0; i < charArray.Length; i++)
            {
                if (charArray[i] != '0') break;
                count++;
            }
            return from.Remove(0, count);

        }

        /// <summary>
        /// Blank parts count as 0; for example, "1", "25" and "30" give 1*10000 + 25*100 + 30 =
        /// 12530. A parse failure, or an overflow caught by checked, is logged and returns "0".
        /// </summary>
        public static string GetSuperficie(string ha, string a, string ca, string DBPath)
        {
            ha = ha.Trim();
            a = a.Trim();
            ca = ca.Trim();

            int intha, inta, intca;
            int sup = 0;
            try
            {
                if (ha == "")
                {
                    intha = 0;
                }
                else
                {
                    intha = int.Parse(ha);
                }
                if (a == "")
                {
                    inta = 0;
                }
                else
                {
                    inta = int.Parse(a);
                }

                if (ca == "")
                {
                    intca = 0;
                }
                else
                {
                    intca = int.Parse(ca);
                }
                sup = checked(intha * 10000 + inta * 100 + intca);
            }
            catch (Exception exc)
            {
                DBUtils.LogError(DBPath, "File Terreni: Errore nel calcolo della superficie" + exc.Message);
                return "0";
            }
            return sup.ToString();
        }

        /// <summary>
        /// Returns "" for an empty string.
        /// </summary>
        public static string FirstChar(string fromString)
        {
            if (fromString.Length > 0)
            {
                return fromString[0].ToString();
            }
            return "";
        }

        /// <summary>
        /// Zeros are stripped first and then padded back to numberOfDigits, so "0012" with 5 digits
        /// becomes "00012". Values that are already long enough come back unpadded and are never
        /// truncated.
        /// </summary>
        public static string formatWithNDigits(string from, int numberOfDigits)
        {
            from = TrimInitialZeros(from.Trim());
            if (from.Length >= numberOfDigits)
            {
                return from;
            }
            string newFrom = "";
            for (int i = 0; i < (numberOfDigits - from.Length); i++)
            {
                newFrom += "0";
            }
            newFrom += from.Trim();
            return newFrom;
        }

        /// <summary>
        /// Action 1 keeps the value, 2 strips leading zeros and 3 pads to UpDownValue digits; any
        /// other action returns "".
        /// </summary>
        public static string formatOK(string from, int action, int UpDownValue )
        {
            if (action == 1)
            {
                return from;
            }
            if (action == 2)
            {
                return TrimInitialZeros(from);
            }
            if (action == 3)
            {
                return formatWithNDigits(from, UpDownValue);
            }
            return "";
        }

        /// <summary>
        /// Pads without trimming or stripping zeros first; when the value is already longer than
        /// UpDownValue, numZeri is negative and the value is returned unchanged.
        /// </summary>
        public static string FormatZeriFoglio(string param, decimal UpDownValue)
        {
            int numZeri = Convert.ToInt16(UpDownValue) - param.Length;
            string zeri = "";

            for (int i = 0; i < numZeri; i++)
                zeri += "0";

            return zeri + param;
        }

        /// <summary>
        /// A blank or whitespace-only value becomes the text "null", which callers write unquoted;
        /// any other value is returned untrimmed.
        /// </summary>
        public static string GetNullInt(string param)
        {
            if (param.Trim() == "")
                return "null";

            return param;
        }

 

    }
}
