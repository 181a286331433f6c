/*
 * Reads the application's config file through ConfigurationManager and hashes passwords with MD5.
 * App settings and connection strings are looked up by name.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace BralaRia.ClassManager
{
    public class PubConstant
    {
        /// <summary>
        /// 取得 appSettings 的值，没有时为空
        /// </summary>
        public static string GetAppString(string key)
        {
            // A missing key gives "" instead of null, so callers can compare the result with ""
            // directly.
            return ConfigurationManager.AppSettings[key] ?? "";
        }

        /// <summary>
        /// 取得连接字符串
        /// </summary>
        public static string GetConnectionString(string name)
        {
            // An unknown name makes the indexer return null, so reading ConnectionString then
            // throws NullReferenceException.
            return ConfigurationManager.ConnectionStrings[name].ConnectionString;
        }

        /// <summary>
        /// 密码加密（MD5，大写十六进制）
        /// </summary>
        public static string md5(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Hashes the UTF-8 bytes. BitConverter writes pairs such as "0A-1B", and removing
                // the dashes leaves 32 uppercase hex characters.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "");
            }
        }
    }
}
