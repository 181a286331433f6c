/*
 * Lists received WeChat messages for managers in a paged, sortable grid, filtered by message type,
 * content keyword and site id, and deletes selected rows. Page_Load checks the manager level,
 * binds the grid on the first request and then runs any command named by the CommandType request
 * value. bindData rebuilds the WHERE clause from the filter controls on every call and reads the
 * sort column and direction from ViewState. The search, sort, paging and go-to handlers therefore
 * only change that state and then call bindData again. GetDefault, GetShowPic and GetHeadImg turn
 * column values into markup for the grid template.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using BralaRia.ClassManager;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;


namespace BralaRia.WebSite.WeiXin
{
    public class MsgReceivelist00 : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox tositeid;
        protected System.Web.UI.WebControls.DropDownList DropDownList1;
        protected System.Web.UI.WebControls.TextBox keyword;
        protected System.Web.UI.WebControls.Button bt_DoSearch;
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        protected Wuqi.Webdiyer.AspNetPager AspNetPager1;
        protected System.Web.UI.WebControls.TextBox tb_page;
        protected System.Web.UI.WebControls.TextBox tb_pagecount;
        protected System.Web.UI.WebControls.Button bt_go;

        /// <summary>
        /// Names the database instance passed to the BLL and to the connection string lookup, so
        /// every query on this page goes to the same database.
        /// </summary>
        private string InstanceName = PubConstant.GetAppString("InstanceName");

        /// <summary>
        /// 操作
        /// </summary>
        public string strCommandType = "";
        public string strCommandResult = "";
        public string strHangBiaoShi = "";
        public string domain = "";

        /// <summary>
        /// 加载时间
        /// </summary>
        public string loadpagetime = "";

        public string classid = "";

        /// <summary>
        /// Kept public after bindData so the page markup can read the last filter that was applied.
        /// </summary>
        public string strWhere = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime d1 = System.DateTime.Now;
            // Runs before any binding or deletion, so the level check covers both.
            this.IsCheckManagerLvl("|00|", "", "");
            if (!this.Page.IsPostBack)
            {


                // Only the first request binds here; on postbacks the grid comes back from view
                // state, and the event handlers rebind after they change filters, sort or page.
                bindData();
            }

            classid = GetRequestValue("classid");

            strCommandType = GetRequestValue("CommandType");
            switch (strCommandType.ToLower())
            {
                case "edit":
                    strCommandResult = "";
                    break;
                // Deletion removes the rows and then rebinds the grid itself; its error text, or
                // an empty string on success, is kept in strCommandResult.
                case "del":
                    strCommandResult = DelRecords();
                    break;
                default:
                    break;
            }

            domain = Domain;


            DateTime d2 = System.DateTime.Now;
            TimeSpan ts = d2 - d1;
            // Time spent in Page_Load, in milliseconds, exposed for display.
            loadpagetime = ts.TotalMilliseconds.ToString();
        }
        private void bindData()
        {
            // Starting from 1=1 lets every later filter be appended with a leading "and", whether
            // or not an earlier filter was added.
            strWhere = " 1=1 ";//显示全部
            if (DropDownList1.SelectedValue.Trim() != "")
            {
                strWhere += " and msgType = " + int.Parse(DropDownList1.SelectedValue.Trim());
            }
            if (keyword.Text.Trim() != "")
            {
                // The keyword goes through ToHtm and then has each single quote doubled, so a
                // search for O'Neil becomes like '%O''Neil%'.
                strWhere = strWhere + " and content like '%" + QuoteLiteral(ToHtm(keyword.Text.Trim())) + "%' ";
            }
            if (tositeid.Text.Trim() != "")
            {
                long tosite;
                if (!long.TryParse(tositeid.Text.Trim(), out tosite))
                {
                    // A non-numeric site id stops the bind here, so the grid and pager keep
                    // whatever they showed before.
                    MessageBox.Show(this, "请在网站ID处输入数值！");
                    return;
                }
                strWhere+= " and siteid =" + tosite;
            }


            string OrderCommand;
            string OrderType;
            OrderCommand = "id";
            OrderType = "1";
            // The default order is by id with OrderType "1"; a column chosen through
            // DataGrid1_SortCommand replaces it.
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                OrderCommand = this.ViewState["OrderColunmName"].ToString();
            }
            if (this.ViewState["OrderType"] != null && this.ViewState["OrderType"].ToString() != "")
            {
                OrderType = this.ViewState["OrderType"].ToString();
            }
            else
            {
                // Storing the default direction here means DataGrid1_SortCommand always finds a
                // value to toggle.
                this.ViewState["OrderType"] = OrderType;
            }

            BralaRia.ClassManager.BLL.wap_weixin_ReceiveMsg_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_ReceiveMsg_BLL(InstanceName);
            // The total count is fetched first so the pager can size itself, and the same count is
            // handed to GetList.
            long count = bll.GetListCount(strWhere);
            AspNetPager1.RecordCount = Convert.ToInt32(count);
            // The page size is reloaded from the base page's PageSize on every bind, so a size
            // typed into tb_pagecount lasts only after bt_go_Click has written it back there.
            AspNetPager1.PageSize = Convert.ToInt32(PageSize);
            DataGrid1.DataSource = bll.GetList(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex, strWhere, "", OrderCommand, count, Convert.ToInt32(OrderType));
            DataGrid1.DataBind();

            // Copies the pager state into the go-to boxes so bt_go_Click starts from the current
            // page and size.
            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            tb_page.Text = AspNetPager1.CurrentPageIndex.ToString();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL string; null becomes
        /// an empty string.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        //批量删除
        private string DelRecords()
        {
            string strResult = "";
            // The ids arrive as one comma-separated string; for example "3,7,12" deletes three
            // rows in turn over a single open connection.
            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] hangbiaoshis = hidHangBiaoShi.Split(',');
                if (hangbiaoshis != null && hangbiaoshis.Length > 0)
                {
                    SqlConnection DbConn = new SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        DbConn.Open();
                        for (int i = 0; i < hangbiaoshis.Length; i++)
                        {
                            // long.Parse throws on a non-numeric entry. The catch takes the
                            // exception, rows already deleted stay deleted, and its message is
                            // shown instead of the success text.
                            SqlCommand myCommand = new SqlCommand("delete from wap_weixin_ReceiveMsg where id= " + long.Parse(hangbiaoshis[i]), DbConn);
                            myCommand.ExecuteNonQuery();
                        }

                    }
                    catch (Exception e)
                    {
                        strResult = e.Message;
                    }
                    finally
                    {
                        // Closing in finally releases the connection whether or not a delete
                        // failed.
                        DbConn.Close();
                    }
                    MessageBox.Show(this, strResult == "" ? "删除成功！" : strResult);
                    // Rebinding after the delete keeps the grid and the record count in step with
                    // the table.
                    bindData();
                }
            }
            return strResult;
        }


        protected void bt_DoSearch_Click(object sender, System.EventArgs e)
        {
            bindData();
        }

        protected void DataGrid1_SortCommand(object source, System.Web.UI.WebControls.DataGridSortCommandEventArgs e)
        {
            // Direction toggles only when the same column is clicked again; a first click or a new
            // column keeps the current direction and only changes the column.
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                if (this.ViewState["OrderColunmName"].ToString() == e.SortExpression)
                {
                    // Relies on bindData having stored OrderType in ViewState before any sort
                    // event can fire.
                    if (this.ViewState["OrderType"].ToString() == "0")
                        this.ViewState["OrderType"] = "1";
                    else
                        this.ViewState["OrderType"] = "0";
                }
            }
            this.ViewState["OrderColunmName"] = e.SortExpression;
            bindData();
        }

        protected void AspNetPager1_PageChanged(object src, Wuqi.Webdiyer.PageChangedEventArgs e)
        {
            // Sets the new index before bindData so GetList fetches that page.
            AspNetPager1.CurrentPageIndex = e.NewPageIndex;
            tb_page.Text = e.NewPageIndex.ToString();
            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            bindData();
        }

        protected void bt_go_Click(object sender, EventArgs e)
        {
            int i = 0;
            // Both boxes must hold integers, so an empty box also fails here with its own message.
            if (!int.TryParse(tb_page.Text.Trim(), out i))
            {
                MessageBox.Show(this, "请在转到处输入数值！");
                return;
            }
            if (!int.TryParse(tb_pagecount.Text.Trim(), out i))
            {
                MessageBox.Show(this, "请在页数处输入数值！");
                return;
            }

            //修改页数
            if (tb_pagecount.Text.Trim() != "")
            {
                if (AspNetPager1.PageSize != Convert.ToInt32(tb_pagecount.Text.Trim()))
                {
                    AspNetPager1.PageSize = Convert.ToInt32(tb_pagecount.Text.Trim());
                    // Writing the new size back to PageSize matters because bindData reloads the
                    // pager size from it. For example, typing 50 while PageSize is "20" makes both
                    // 50, and the next bind keeps 50.
                    PageSize = AspNetPager1.PageSize.ToString();
                }               
            }
            //修改转到
            if (tb_page.Text.Trim() != "")
            {
                // The go-to page is applied after the size, so the index counts pages of the new
                // size.
                AspNetPager1.CurrentPageIndex = Convert.ToInt32(tb_page.Text.Trim());              
            }

            bindData();
        }


        public string GetDefault(string str)
        {
            // Only the value "1" gets the default-message icon; any other value renders nothing.
            if (str == "1")
            {
                return "<img src=\"images/default.gif\" alt=\"默认消息\"/>";
            }
            return "";
        }
        public string GetShowPic(string str)
        {
            if (str != "")
            {
                // A non-empty picture address is put into an img tag unchanged; an empty one
                // renders nothing.
                return "<img src=\""+str+"\" alt=\"图\"/>";            
            }
            return "";
        }
        public string GetHeadImg(string head)
        {
            // Addresses starting with "http" are returned unchanged. Anything else is treated as a
            // file under /bbs/head/, and an empty value falls back to 64.gif, giving
            // /bbs/head/64.gif.
            if (!head.StartsWith("http"))
            {
                if (head == "")
                {
                    head = "64.gif";
                }
                return "/bbs/head/" + head;
            }
            return head;
        }

    }
}
