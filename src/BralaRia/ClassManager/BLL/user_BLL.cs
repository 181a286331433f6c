/*
 * Looks up members in the [user] table of the database named by the instance given to the
 * constructor, and runs a caller's SQL statement there. Every call opens its own connection
 * through DbHelperSQL.
 */
using System.Data.SqlClient;
using BralaRia.ClassManager.DBUtility;

namespace BralaRia.ClassManager.BLL
{
    public class user_BLL
    {
        private readonly string InstanceName;

        public user_BLL(string instanceName)
        {
            InstanceName = instanceName;
        }

        /// <summary>
        /// 用户名对应的会员ID，没有时为空
        /// </summary>
        public string isHasExistUserName(string username)
        {
            object o = DbHelperSQL.GetSingle(InstanceName, "select userid from [user] where username=@username", new SqlParameter("@username", username));
            // GetSingle returns null both when no row matches and when userid is NULL, so both
            // cases give "".
            return o == null ? "" : o.ToString();
        }

        public bool isHasExistUsername(string username)
        {
            return isHasExistUserName(username) != "";
        }

        public int UpdateSQL(string sql)
        {
            return DbHelperSQL.ExecuteSql(InstanceName, sql);
        }
    }
}
