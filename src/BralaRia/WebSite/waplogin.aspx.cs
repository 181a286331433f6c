/*
 * Signs a member in. It finds the [user] row of the requested site whose username or userid equals
 * logname and compares its password column with the MD5 of logpass. On a match it stores the row
 * in the session, then redirects to a local backurl or reports success in INFO. A missing logname
 * or a non-numeric siteid leaves the page as it is, with INFO empty.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BralaRia.ClassManager;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Tool;

namespace BralaRia.WebSite
{
    /// <summary>
    /// 会员登录：logname 为本网站的会员ID或用户名，成功后会员放入 Session["user"]
    /// </summary>
    public class waplogin : BasePage
    {
        /// <summary>
        /// Read once per page instance from the InstanceName app setting.
        /// </summary>
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string siteid = "", logname = "", backurl = "", INFO = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            siteid = GetRequestValue("siteid");
            logname = GetRequestValue("logname");
            backurl = GetRequestValue("backurl");
            string logpass = GetRequestValue("logpass");
            if (logname == "" || !WapTool.IsNumeric(siteid))
            {
                return;
            }
            DataTable users = DbHelperSQL.Query(InstanceName, "select * from [user] where siteid=@siteid and (username=@logname or userid=@userid)",
                new SqlParameter("@siteid", long.Parse(siteid)), new SqlParameter("@logname", logname),
                new SqlParameter("@userid", WapTool.IsNumeric(logname) && logname.Length < 19 ? long.Parse(logname) : -1)).Tables[0];
            // When more than one row matches, e.g. one member's username and another's userid,
            // only the first row returned is checked.
            if (users.Rows.Count == 0 || users.Rows[0]["password"].ToString() != PubConstant.md5(logpass))
            {
                INFO = "会员ID、用户名或密码错误！";
                return;
            }
            // The whole DataRow goes into the session, and BasePage reads siteid, userid and
            // managerlvl from it.
            Session["user"] = users.Rows[0];
            // Only a path on this host is followed. A leading / is required, and // or /\ are
            // refused because browsers read them as another host.
            if (backurl.StartsWith("/") && !backurl.StartsWith("//") && !backurl.StartsWith("/\\"))
            {
                // Redirect with true ends the request, so INFO is set only when no redirect
                // happens.
                Response.Redirect(backurl, true);
            }
            INFO = "登录成功！" + users.Rows[0]["nickname"] + "（会员ID：" + users.Rows[0]["userid"] + "）";
        }
    }
}
