/*
 * Lists message entries of wap_weixin_msglist across all sites in a sortable, paged grid, filtered
 * by message type, default flag, site id, title or description text, and keyword. bindData turns
 * the controls into a SQL filter, reads the sort state from ViewState, and fills DataGrid1 through
 * AspNetPager1; the search, sort, pager and go handlers change that state and rebind. A
 * CommandType of "del" deletes the ids posted in hidHangBiaoShis, and "check" makes the first
 * posted id the single default reply of its site. GetLayout renders each row's preview.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;

using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;

using Wuqi.Webdiyer;

namespace BralaRia.WebSite.WeiXin
{
	/// <summary>
	/// 类名：msglist00
	/// </summary>
	public partial class msglist00 : BasePage
	{
     
        private string InstanceName = PubConstant.GetAppString("InstanceName");


        public string strCommandType = "";
        public string strCommandResult = "";
        public string strHangBiaoShi = "";
        public string domain = "";
        public string loadpagetime = "";
        public string classid = "";
        public string strWhere = "";

        public string typename = "";

		protected void Page_Load( object sender, System.EventArgs e )
		{
            DateTime dt = DateTime.Now;
                // Only the level list "|00|" is passed, unlike the site-scoped pages, which pass
                // "|00|01|03|".
                IsCheckManagerLvl("|00|", "", "");
                if( !this.Page.IsPostBack )
                {
                    bindData();
                }

                classid = GetRequestValue("classid");
                // typename is read from the query string first, then from the form when it is
                // missing or empty, and ends up as "" rather than null.
                typename = Request.QueryString.Get("typename");
                if ( typename == null || typename == "")
                {
                    typename = Request.Form.Get("typename");
                }
                if (typename == null)
                {
                    typename = "";
                }

                strCommandType = GetRequestValue("CommandType");

                // Commands run after the first-load bind, and "del" and "check" rebind on their
                // own, so the grid reflects their changes.
                switch ( strCommandType.ToLower() )
                {
                    case "edit":
                        strCommandResult = "";
                        break;
                    case "check":
                        strCommandResult = CheckRecords();
                        break;
                    case "del":
                        strCommandResult = DelRecords();
                        break;
                }
                domain = Domain;

                DateTime dt2 = DateTime.Now;
                TimeSpan tm = dt2 - dt;
                loadpagetime = tm.TotalMilliseconds.ToString();
		}


        #region 数据

        /// <summary>
        /// 帮定数据列表
        /// </summary>
        private void bindData()
        {

            // "1=1" lets every optional clause begin with "and". With no filter set, rows from all
            // sites are listed.
            strWhere = " 1=1 ";

            if (DropDownList1.SelectedValue.Trim() != "")
            {
                strWhere += " and msgType = " + int.Parse(DropDownList1.SelectedValue.Trim());
            }

            if (DropDownList2.SelectedValue.Trim() != "")
            {
                // DropDownList2 filters on defaultType, the flag that CheckRecords sets.
                strWhere += " and defaultType = " + int.Parse(DropDownList2.SelectedValue.Trim());
            }


            if (tositeid.Text.Trim() != "")
            {
                long tosite;
                // A non-numeric site id shows a message and returns before the count and bind, so
                // the grid is not refreshed for that search.
                if (!long.TryParse(tositeid.Text.Trim(), out tosite))
                {
                    MessageBox.Show(this, "请在网站ID处输入数值！");
                    return;
                }
                strWhere += " and siteid=" + tosite;
            }

            if (title.Text.Trim() != "")
            {
                // The same text is matched against both title and description, with quotes doubled
                // after ToHtm.
                strWhere += " and (title like '%" + ToHtm(title.Text.Trim()).Replace("'", "''") + "%' or description like '%" + ToHtm(title.Text.Trim()).Replace("'", "''") + "%')";
            }
            if (keyword.Text.Trim() != "")
            {
                strWhere += " and keyword like '%" + ToHtm(keyword.Text.Trim()).Replace("'", "''") + "%' ";
            }


            string strOrderColunmName = "id";
            string strOrderType = "1";
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                strOrderColunmName = this.ViewState["OrderColunmName"].ToString();
            }

            if (this.ViewState["OrderType"] != null && this.ViewState["OrderType"].ToString() != "")
            {
                strOrderType = this.ViewState["OrderType"].ToString();
            }
            else
            {
                // Stored here so that DataGrid1_SortCommand can later read ViewState["OrderType"]
                // without a null check.
                this.ViewState["OrderType"] = strOrderType;
            }
            wap_weixin_MsgList_BLL bll = new wap_weixin_MsgList_BLL( InstanceName );
            long RecordCount = bll.GetListCount(strWhere);
         
            AspNetPager1.RecordCount = System.Convert.ToInt32(RecordCount);
            // The size comes from the base page's PageSize, which bt_go_Click updates.
            AspNetPager1.PageSize = System.Convert.ToInt32(PageSize);

            DataGrid1.DataSource = bll.GetList(AspNetPager1.PageSize, AspNetPager1.CurrentPageIndex, strWhere, "", strOrderColunmName, RecordCount, Convert.ToInt32(strOrderType));


            DataGrid1.DataBind();

            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            tb_page.Text = AspNetPager1.CurrentPageIndex.ToString();
        }

        #endregion


        /// <summary>
        /// 删除数据
        /// </summary>
        private string DelRecords()
        {
            string strError = "";

            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] arrID = hidHangBiaoShi.Split(',');

                if (arrID != null && arrID.Length > 0)
                {
                    SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        conn.Open();
                        for (int i = 0; i < arrID.Length; i++)
                        {
                            // Rows are matched by id alone, so a row of any site can be deleted
                            // here. long.Parse throws on a non-numeric or empty part, and any
                            // deletes done before that point remain.
                            SqlCommand cmd = new SqlCommand("delete from wap_weixin_msglist where  id= " + long.Parse(arrID[i]), conn);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        strError = ex.Message;
                    }
                    finally
                    {
                        conn.Close();
                    }

                    // Shows the success text or the error, then rebinds in either case.
                    MessageBox.Show(this, strError == "" ? "删除成功！" : strError);
                    bindData();
                }
            }
            return strError;
        }

        /// <summary>
        /// 搜索
        /// </summary>
        protected void bt_DoSearch_Click(object sender, System.EventArgs e)
        {
            bindData();
        }

        #region 排序



        /// <summary>
        /// 表格排序
        /// </summary>
        protected void DataGrid1_SortCommand(object source, DataGridSortCommandEventArgs e)
        {
            if (this.ViewState["OrderColunmName"] != null && this.ViewState["OrderColunmName"].ToString() != "")
            {
                // Clicking the stored column again flips "0" to "1" and anything else to "0". A
                // new column keeps the current direction, and the first sort leaves it unchanged
                // because no column is stored yet.
                if (this.ViewState["OrderColunmName"].ToString() == e.SortExpression)
                {
                    if (this.ViewState["OrderType"].ToString() == "0")
                    {
                        this.ViewState["OrderType"] = "1";
                    }
                    else
                    {
                        this.ViewState["OrderType"] = "0";
                    }
                }
            }
            this.ViewState["OrderColunmName"] = e.SortExpression;
            bindData();
        }
        #endregion

        protected void AspNetPager1_PageChanged(object src, Wuqi.Webdiyer.PageChangedEventArgs e)
        {
            // The index is set before bindData, which reads CurrentPageIndex.
            AspNetPager1.CurrentPageIndex = e.NewPageIndex;
            tb_page.Text = e.NewPageIndex.ToString();
            tb_pagecount.Text = AspNetPager1.PageSize.ToString();
            bindData(); 
        }

        #region 处理函数
        protected void bt_go_Click(object sender, System.EventArgs e)
        {
            int i = 0;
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
            if (tb_pagecount.Text.Trim() != "")
            {
                if (AspNetPager1.PageSize != System.Convert.ToInt32(tb_pagecount.Text.Trim()))
                {
                    // The base page's PageSize is also updated, because bindData resets
                    // AspNetPager1.PageSize from it.
                    AspNetPager1.PageSize = System.Convert.ToInt32(tb_pagecount.Text.Trim());
                    PageSize = AspNetPager1.PageSize.ToString();
                }
            }
            if (tb_page.Text.Trim() != "")
            {
                AspNetPager1.CurrentPageIndex = System.Convert.ToInt32(tb_page.Text.Trim());
            }
            bindData();
        }

        /// <summary>
        /// 设置默认消息
        /// </summary>
        private string CheckRecords()
        {
            string strError = "";

            string hidHangBiaoShi = GetRequestValue("hidHangBiaoShis");
            if (hidHangBiaoShi != "")
            {
                string[] arrID = hidHangBiaoShi.Split(',');
                if (arrID != null && arrID.Length > 0)
                {
                    SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(InstanceName));
                    try
                    {
                        conn.Open();
                        for (int i = 0; i < arrID.Length; i++)
                        {
                            // The site is found through the chosen row itself, so only rows of
                            // that site lose the flag. This must run before the next update, or it
                            // would clear the new default as well.
                            SqlCommand cmd0 = new SqlCommand("update wap_weixin_msglist set defaulttype=0 where defaulttype=1 and siteid=(select siteid from wap_weixin_msglist where id=@id)", conn);
                            // Ids are sent as string parameters here rather than parsed with
                            // long.Parse.
                            cmd0.Parameters.AddWithValue("@id", arrID[i]);
                            cmd0.ExecuteNonQuery();
                            SqlCommand cmd = new SqlCommand("update wap_weixin_msglist set defaulttype=1 where id=@id", conn);
                            cmd.Parameters.AddWithValue("@id", arrID[i]);
                            cmd.ExecuteNonQuery();
                            // The loop stops after the first id, so at most one row becomes the
                            // default; for example, "7,9" changes only row 7.
                            break;
                        }

                        // This is set after the loop whether or not a row matched, so an unknown
                        // id changes nothing but still reports success.
                        strError = "设置默认回复消息成功!";
                    }
                    catch (System.Exception ex)
                    {
                        strError = ex.Message;
                    }
                    finally
                    {
                        conn.Close();
                    }

                }
                // The text is shown and the grid rebound whenever ids were posted, whether the
                // text is a success or an error.
                MessageBox.Show(this, strError);
                bindData();
            }
            return strError;
        }

        #endregion
        /// <summary>
        /// A value of "1" gives the default-message image, and any other value gives nothing.
        /// </summary>
        public string GetDefault(string str)
        {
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
                return "<img src=\"" + str + "\" alt=\"图\"/>";
            }

            return "";
        }


        public string GetLayout(string msgtype, string title, string description, string picurl, string url)
        {
            // msgtype "1" is a picture-and-text entry: its '╃'-joined fields are split into items
            // and drawn by Layout.GetMsgLayout, which returns "" when no item has a title. "0"
            // shows the title text in a textarea, and any other type gives "".
            if (msgtype == "1")
            {
                return WeiXinWeb.WeiXin.Layout.GetMsgLayout(WeiXinWeb.WeiXin.Layout.GetPicMsgListVo(title, description, picurl, url));
            }
            else if (msgtype == "0")
            {
                return "<textarea rows=\"9\" name=\"S2\" cols=\"30\">" + title + "</textarea>";
            }
            return "";
        }
    }
}
