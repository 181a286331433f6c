/*
 * Base class for the management pages. It reads the logged-in member's row from the session,
 * derives site and user IDs from it, reads request values, and stops the request when the member's
 * managerlvl is not allowed. SiteId and UserID are "0" until someone logs in.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

namespace BralaRia.WebSite
{
    /// <summary>
    /// 管理页面基类：登录的会员（waplogin.aspx 放入 Session["user"]）、请求参数与分页设置
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// 登录会员的 [user] 行，未登录时为 null
        /// </summary>
        public DataRow LoginUser
        {
            // The result is null both when nothing is stored and when the session holds something
            // other than a DataRow.
            get { return Session["user"] as DataRow; }
        }

        public string SiteId
        {
            // The value comes from the row stored at login and is not read from the database
            // again.
            get { return LoginUser == null ? "0" : LoginUser["siteid"].ToString(); }
        }

        public string UserID
        {
            get { return LoginUser == null ? "0" : LoginUser["userid"].ToString(); }
        }

        public string Domain
        {
            // The Host header as the client sent it, including any port.
            get { return Request.ServerVariables["HTTP_HOST"]; }
        }

        public string http_start
        {
            get { return "http://" + Domain + "/"; }
        }

        /// <summary>
        /// 每页条数，本次会话内保留
        /// </summary>
        public string PageSize
        {
            // A stored value that is not a string also falls back to "10".
            get { return (Session["PageSize"] as string) ?? "10"; }
            set { Session["PageSize"] = value; }
        }

        /// <summary>
        /// 先查 QueryString，再查 Form，没有时为空
        /// </summary>
        public string GetRequestValue(string name)
        {
            // Only null falls through, so an empty query-string value such as "?x=" wins over the
            // form.
            return Request.QueryString[name] ?? Request.Form[name] ?? "";
        }

        public string ToHtm(string str)
        {
            return HttpUtility.HtmlEncode(str);
        }

        /// <summary>
        /// 未登录转到登录页；管理级别不在 lvls（如 "|00|01|"）中时提示并结束
        /// </summary>
        public void IsCheckManagerLvl(string lvls, string backurl, string tip)
        {
            if (LoginUser == null)
            {
                // Redirect with true ends the request, so the level check below never runs without
                // a member.
                Response.Redirect("/waplogin.aspx?backurl=" + HttpUtility.UrlEncode(Request.RawUrl), true);
            }
            // The bars around each level stop "0" from matching inside "|00|"; e.g. managerlvl 01
            // passes with "|00|01|".
            if (!lvls.Contains("|" + LoginUser["managerlvl"] + "|"))
            {
                Response.Write("<html><body>您的管理权限不足，无权访问此页面！</body></html>");
                // End stops the page here, so nothing after this call runs.
                Response.End();
            }
        }
    }
}
