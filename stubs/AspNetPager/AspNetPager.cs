// Stand-in for the Wuqi.Webdiyer.AspNetPager control: renders a link per page that posts back,
// raises PageChanged with the page clicked, and keeps its values in view state.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class PageChangedEventArgs : EventArgs
    {
        public int NewPageIndex { get; private set; }

        public PageChangedEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }
    }

    public delegate void PageChangedEventHandler(object src, PageChangedEventArgs e);

    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event PageChangedEventHandler PageChanged;

        public int RecordCount
        {
            get { return (int)(ViewState["RecordCount"] ?? 0); }
            set { ViewState["RecordCount"] = value; }
        }

        public int PageSize
        {
            get { return (int)(ViewState["PageSize"] ?? 10); }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrentPageIndex
        {
            get { return (int)(ViewState["CurrentPageIndex"] ?? 1); }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int PageCount
        {
            get { return PageSize > 0 ? Math.Max(1, (RecordCount + PageSize - 1) / PageSize) : 1; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (PageChanged != null)
            {
                PageChanged(this, new PageChangedEventArgs(int.Parse(eventArgument)));
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("共" + RecordCount + "条 第" + CurrentPageIndex + "/" + PageCount + "页 ");
            // Every page gets its own link here, with no first, previous, next or last links and
            // no cap on the numbers shown, unlike AspNetPager, which shows such navigation by
            // default.
            for (int i = 1; i <= PageCount; i++)
            {
                if (i == CurrentPageIndex)
                {
                    writer.Write("<b>" + i + "</b> ");
                }
                else
                {
                    writer.Write("<a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()) + "\">" + i + "</a> ");
                }
            }
        }
    }
}
