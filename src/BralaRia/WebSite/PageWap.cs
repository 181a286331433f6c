/*
 * Base class for visitor pages. The site comes from the siteid request value, not from a logged-in
 * member, and a page can stop with a plain tip.
 */
using System.Web;
using BralaRia.ClassManager.Tool;

namespace BralaRia.WebSite
{
    /// <summary>
    /// 访客页面基类：网站ID取自请求
    /// </summary>
    public class PageWap : BasePage
    {
        /// <summary>
        /// 请求的网站ID，不是数字时为 0
        /// </summary>
        public string siteid
        {
            // Missing, empty or non-digit input gives "0"; otherwise the request value is
            // returned.
            get { return WapTool.IsNumeric(GetRequestValue("siteid")) ? GetRequestValue("siteid") : "0"; }
        }

        /// <summary>
        /// 显示提示并结束
        /// </summary>
        public void ShowTipInfo(string tip, string backurl)
        {
            // backurl is attribute-encoded, and the link is left out when backurl is "". End then
            // stops the request.
            Response.Write("<html><head><meta charset=\"utf-8\"/></head><body><div class=\"tip\">" + tip + "</div>"
                + (backurl == "" ? "" : "<a href=\"" + HttpUtility.HtmlAttributeEncode(backurl) + "\">返回</a>") + "</body></html>");
            Response.End();
        }
    }
}
