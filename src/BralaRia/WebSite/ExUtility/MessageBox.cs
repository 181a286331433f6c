/*
 * Queues a JavaScript alert that runs when the page loads in the browser.
 */
using System.Web;
using System.Web.UI;

namespace BralaRia.WebSite.ExUtility
{
    public class MessageBox
    {
        /// <summary>
        /// 页面载入时弹出提示
        /// </summary>
        public static void Show(Page page, string msg)
        {
            // The key comes from the message's hash, so the same text registered twice on one page
            // shows once. JavaScriptStringEncode escapes quotes and line breaks.
            page.ClientScript.RegisterStartupScript(page.GetType(), "msg" + msg.GetHashCode(),
                "<script type=\"text/javascript\">alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
        }
    }
}
