/*
 * Renders a preview of a picture-and-text message from posted form fields into the html field for
 * the markup.
 */
using System;
using System.Web;
using System.Data.SqlClient;

using BralaRia.ClassManager;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;

namespace WeiXinWeb.WeiXin
{
    public class ViewPIC : BralaRia.WebSite.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

		public string html="";
		public string goview="";
        protected void Page_Load(object sender, EventArgs e)
        {
            goview= GetRequestValue("goview");
            // Only a goview value of "yes" builds the preview; any other value shows a waiting
            // text instead.
            if(goview=="yes")
			{
				// The four fields are read as parallel arrays, one entry per article; GetValues
				// returns null for a field that was not posted.
				string[] title = Request.Form.GetValues("title"); 
				string[] description= Request.Form.GetValues("description");
				string[] picurl= Request.Form.GetValues("picurl");
				string[] url = Request.Form.GetValues("url");
				
				// Layout turns the arrays into a list object and then into markup, the same pair
				// of calls msglist uses for a single message.
				html=Layout.GetMsgLayout (Layout.GetPicMsgListVo(title,description,picurl,url));

			}else
			{
				html="正在生成预览，请稍等...";
			}
        }
    }
}
