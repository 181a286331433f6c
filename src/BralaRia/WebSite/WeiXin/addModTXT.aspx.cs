/*
 * Adds or edits a text reply entry for a site's WeChat account, made of a title, a comma-wrapped
 * keyword list and a default type. With an id in the request, the page loads that record on first
 * load and saves as an update; without one, it inserts a new record. Both paths refuse a record
 * whose siteid differs from the current site.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BralaRia.WebSite;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;
using BralaRia.ClassManager;
using BralaRia.WebSite.ExUtility;
namespace BralaRia.WebSite.WeiXin
{
    /// <summary>
    ///  类 名 称：addModTXT
    ///  类 别 名：addModTXT
    ///  类 说  明：微网站微信回复消息内容信息管理编辑页面类
    ///  
    ///  创建日期：2014-09-17
    ///  版 本 号：1.0.0.0
    /// </summary>
    public partial class addModTXT : BasePage
    {
        public string domain = "", loadpagetime = "";
        public string INFO = "";//错误信息字符串
        public string id = "";//传递的参数
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime datetime1 = System.DateTime.Now;

            id = GetRequestValue("id");

            IsCheckManagerLvl("|00|01|03|", "", "");
            if (!Page.IsPostBack)
            {
                INFO = OpenData();//初始化  显示信息
                if (INFO != "")
                    MessageBox.Show(this, INFO);
            }
            domain = Domain;
            //計算生成時間
            DateTime datetime2 = System.DateTime.Now;
            TimeSpan dtime = datetime2 - datetime1;
            loadpagetime = dtime.TotalMilliseconds.ToString();

        }
        #region 打开
        private string OpenData()
        {
            string strErr = "";
            try
            {

                // An empty id means add mode, so nothing is loaded and the form starts blank.
                if (id != "")//修改
                {
                    BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
                    wap_weixin_MsgList_Model vo = bll.GetModel(long.Parse(id));

                    if (vo != null)
                    {
                        if (vo.siteid.ToString() != SiteId)
                        {
                            ExUtility.MessageBox.Show(this, "您正在查看消息ID:" + id + "的记录不是您网站的，无权管理！");
                            return "";
                        }
                        title.Text = vo.title;
                        keyword.Text = vo.keyWord;
                        // The value must match an item in the list; otherwise the setter throws
                        // and the catch block returns the exception text.
                        DropDownList2.SelectedValue = vo.defaultType.ToString();
                    }
                    else
                    {
                        ExUtility.MessageBox.Show(this, "您正在查看消息ID:" + id + "的记录不存在！");
                        return "";
                    }
                }
            }
            catch (System.Exception ce)
            {
                strErr = ce.Message;
            }
            return strErr;
        }
        #endregion
        #region 保存数据
        private string SaveData()
        {
            string strErr = "";
            try
            {
                //添加表单对应的数据                        
                BralaRia.ClassManager.Model.wap_weixin_MsgList_Model model = new BralaRia.ClassManager.Model.wap_weixin_MsgList_Model();
                BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
                model.title = title.Text;
                // The keywords are normalised and written back to the textbox. Full-width commas
                // become ASCII commas, then the list is wrapped in commas: "a，b" becomes ",a,b,"
                // and an empty box becomes ",".
                keyword.Text = keyword.Text.Replace("，", ",");  //中文
                if (!keyword.Text.StartsWith(","))
                {
                    keyword.Text = "," + keyword.Text;
                }
                if (!keyword.Text.EndsWith(","))
                {
                    keyword.Text = keyword.Text + ",";
                }
                model.keyWord = keyword.Text;
             
                model.siteid = long.Parse(SiteId);
                model.addTime = System.DateTime.Now;
                model.makeID = long.Parse(UserID);
                model.addTime = System.DateTime.Now;
                model.defaultType = long.Parse(DropDownList2.SelectedValue);
                // Every record saved by this page gets msgType 0.
                model.msgType =0;
              
                // Ownership is checked again on save because the id comes from the request, not
                // from the loaded form.
                if (id != "")//修改
                {
                    wap_weixin_MsgList_Model oldVo = bll.GetModel(long.Parse(id));
                    if (oldVo == null)
                    {
                        return "您正在查看消息ID:" + id + "的记录不存在！";
                    }
                    if (oldVo.siteid.ToString() != SiteId)
                    {
                        return "您正在查看消息ID:" + id + "的记录不是您网站的，无权管理！";
                    }
                    model.id = long.Parse(id);
                    bll.Update(model);
                    strErr = "修改成功！";
                }
                else//添加
                {
                    // After an insert, the title and keyword boxes are cleared for the next entry;
                    // DropDownList2 keeps its selection.
                    bll.Add(model);
                    strErr = "添加成功！留在本页面可以继续添加。";
                    title.Text = "";
                   
                    keyword.Text = "";
                  
                }
            }
            catch (System.Exception ce)
            {
                strErr = ce.Message;
            }
            return strErr;
        }
        #endregion

        #region 保存
        protected void bt_ok_Click(object sender, EventArgs e)
        {
            // An empty title blocks the save, while an empty keyword box is saved as ",".
            if (title.Text.Trim() == "")
            {
                ExUtility.MessageBox.Show(this, "请输入消息内容！");
                return;
            }
            string strErr = SaveData();
            if (strErr != "")
            {
                strErr = strErr.Replace("\r\n", "");
                ExUtility.MessageBox.Show(this, strErr);
            }
        }
        #endregion
    }
}
