/*
 * Formats an integer with a comma every three digits, and can prefix '+' to positive values.
 */
using UnityEngine;
using System;

namespace Util
{
    public class String
    {
        /// <summary>
        /// remove 0 , - 3 string separating comma
        /// </summary>
        public static string SeparatComma(int number, bool displayPlusMinus = false)
        {
            string outputText = string.Empty;
            string numberText = number.ToString();
            int textSize = numberText.Length;
            int signSize = number < 0 ? 1 : 0;

            // Walks back from the end in steps of three and stops before the leading group and the
            // minus sign. For -1234567 (length 8, sign 1), i = 5 and then 2 add ',567' and ',234',
            // and the leading group gives '-1'.
            for (int i = textSize - 3; i >= 1 + signSize; i -= 3)
            {
                outputText = "," + numberText.Substring(i, 3) + outputText;
            }
            // mod is the digit count of the leading group. When the digit count divides by three,
            // the leading group is a full three digits, so 123456 gives '123' + ',456'. Zero gives
            // '0'.
            int mod = (textSize - signSize) % 3;

            if (mod == 0 && textSize - signSize >= 3)
            {
                mod = 3;
            }
            outputText = numberText.Substring(0, mod + signSize) + outputText;

            if (displayPlusMinus && number > 0)
            {
                outputText = "+" + outputText;
            }

            return outputText;
        }
    }
}
