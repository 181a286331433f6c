/*
 * String helpers for the pages, plus a shortcut that runs SQL on the database named by the
 * InstanceName app setting.
 */
using System.Text.RegularExpressions;
using BralaRia.ClassManager.DBUtility;

namespace BralaRia.ClassManager.Tool
{
    public class WapTool
    {
        /// <summary>
        /// 取分隔后的第 index 段，没有时为空
        /// </summary>
        public static string getArryString(string str, char separator, int index)
        {
            // A null string counts as "", so getArryString("a╁b", '╁', 1) gives "b" and index 2
            // gives "". A negative index passes the check and throws.
            string[] arr = (str ?? "").Split(separator);
            return index < arr.Length ? arr[index] : "";
        }

        public static bool IsNumeric(string str)
        {
            // Only ASCII digits count, so "", signs, decimal points and spaces give false. A digit
            // run too long for long still passes.
            return str != null && Regex.IsMatch(str, "^[0-9]+$");
        }

        public static string left(string str, int length)
        {
            if (str == null) return "";
            // e.g. left("abcdef", 3) gives "abc", and a string shorter than length is returned
            // whole.
            return str.Length > length ? str.Substring(0, length) : str;
        }

        public static string right(string str, int length)
        {
            if (str == null) return "";
            // e.g. right("abcdef", 2) gives "ef".
            return str.Length > length ? str.Substring(str.Length - length) : str;
        }

        /// <summary>
        /// 在 InstanceName 的数据库执行 SQL
        /// </summary>
        public static int UpdateSQL(string sql)
        {
            // If InstanceName is not set, the name is "", and the connection string lookup then
            // throws.
            return DbHelperSQL.ExecuteSql(PubConstant.GetAppString("InstanceName"), sql);
        }
    }
}
