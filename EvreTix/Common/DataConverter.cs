/*
 * Each method writes the value as invariant-culture text, trims it and parses it with TryParse
 * under the invariant culture, so the result does not depend on the server's culture settings.
 */
using System;
using System.Globalization;

namespace EvreTix.Common
{
    /// <summary>
    /// 数据类型转换：空值、DBNull 或无法识别的值转为 0
    /// </summary>
    public static class DataConverter
    {
        public static int CLng(object value)
        {
            int result;
            // NumberStyles.Integer allows no decimal point, so "12.5" gives 0 here, while CDouble
            // and CDecimal give 12.5.
            return int.TryParse(Text(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static double CDouble(object value)
        {
            double result;
            return double.TryParse(Text(value), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static decimal CDecimal(object value)
        {
            decimal result;
            return decimal.TryParse(Text(value), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// 日期：空的或无法识别的日期为 null，与任何日期比较都不成立，所以不会落在任何时段之内
        /// </summary>
        public static DateTime? CDate(object value)
        {
            DateTime result;
            return DateTime.TryParse(Text(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : (DateTime?)null;
        }

        private static string Text(object value)
        {
            // Convert.ToString gives empty text for null and DBNull, and no parse accepts empty
            // text.
            return Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
        }
    }
}
