/*
 * Checks whether a string parses as a 32-bit integer in an inclusive range; a null string converts
 * to 0, and any parse failure or overflow gives false instead of throwing.
 */
using System;

namespace MyLib2018.BasicClass
{
    public class CheckValue
    {
        public static bool CheckIntStringValue(string val, int minVal, int maxVal)
        {
            bool resFlag = false;
            try
            {
                int value = Convert.ToInt32(val);
                if (value >= minVal && value <= maxVal)
                    resFlag = true;
                else
                    resFlag = false;
            }
            catch
            {
                resFlag = false;
            }

            return resFlag;
        }
    }
}
