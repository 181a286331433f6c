/*
 * Adds or edits a picture message of up to ten entries, each with title, description, picture URL
 * and link, plus a keyword list. The four public arrays are shared by the methods and the markup.
 * Page_Load clears them, and OpenData fills them from a stored record by splitting each field on
 * '╃'. bt_ok_Click replaces them with the posted form values before SaveData joins them back. An
 * id query value selects edit mode; without it, SaveData inserts a new record and clears the
 * arrays so the form starts empty again.
 */
using BralaRia.WebSite.ExUtility;
using System;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager;


namespace BralaRia.WebSite.WeiXin
{
    public partial class addModPIC : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string domain = "";
        public string loadpagetime = "";
        public string INFO = "";
        public string id = "";
        /// <summary>
        /// Ten slots per field, which the markup reads to render the entry rows.
        /// </summary>
        public string[] title = new string[10];
        public string[] description = new string[10];
        public string[] picurl = new string[10];
        public string[] url = new string[10];
        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime d1 = DateTime.Now;
            id = GetRequestValue("id");

            // The arrays are reset on every request, so slots not loaded or posted render as empty
            // strings rather than null.
            for (int i = 0; i < 10; i++)
            {
                title[i] = "";
                description[i] = "";
                picurl[i] = "";
                url[i] = "";
            }



            IsCheckManagerLvl("|00|01|03|", "", "");
            if (!Page.IsPostBack)
            {
                INFO = OpenData();
                if (INFO != "")
                    MessageBox.Show(this, INFO);
            }
            domain = this.Domain;

            DateTime d2 = DateTime.Now;
            TimeSpan d3 = d2.Subtract(d1);
            loadpagetime = d3.TotalMilliseconds.ToString();
        }
        /// <summary>
        /// 打开数据
        /// </summary>
        /// <returns></returns>
        private string OpenData()
        {
            string r = "";
            try
            {

                if (id != "")
                {
                    wap_weixin_MsgList_BLL BLL = new wap_weixin_MsgList_BLL(InstanceName);
                    wap_weixin_MsgList_Model Vo = BLL.GetModel(long.Parse(id));
                    if (Vo != null)
                    {
                        // A record from another site shows its message directly and returns an
                        // empty string, so Page_Load shows nothing more.
                        if (Vo.siteid.ToString() != this.SiteId)
                        {
                            BralaRia.WebSite.ExUtility.MessageBox.Show(this, "您正在查看消息ID:" + id + "的记录不是您网站的，无权管理！");
                            return "";
                        }
                        keyword.Text = Vo.keyWord;
                        // Each stored field must split into at least ten parts. A record with
                        // fewer throws IndexOutOfRangeException, which the catch turns into the
                        // message Page_Load shows.
                        for (int i = 0; i < 10; i++)
                        {
                            title[i] = Vo.title.Split('╃')[i];
                            description[i] = Vo.description.Split('╃')[i];
                            picurl[i] = Vo.picUrl.Split('╃')[i];
                            url[i] = Vo.url.Split('╃')[i];
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "您正在查看消息ID:" + id + "的记录不存在！");
                        return "";
                    }

                }


            }
            catch (Exception ex)
            {
                r = ex.Message;
            }
            return r;
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        private string SaveData()
        {
            string r = "";
            try
            {

                BralaRia.ClassManager.Model.wap_weixin_MsgList_Model Vo = new wap_weixin_MsgList_Model();
                wap_weixin_MsgList_BLL BLL = new wap_weixin_MsgList_BLL(InstanceName);

                // All ten slots are always joined, empty ones included, so each stored field holds
                // nine separators. For example, "A╃╃╃╃╃╃╃╃╃" results when only the first title is
                // filled. Fewer than ten posted values make the index throw, and the catch returns
                // that message.
                for (int i = 0; i < 10; i++)
                {

                    if (i == 0)
                    {
                        Vo.title = title[i];
                        Vo.description = description[i];
                        Vo.picUrl = picurl[i];
                        Vo.url = url[i];
                    }
                    else
                    {
                        Vo.title = Vo.title + "╃" + title[i];
                        Vo.description = Vo.description + "╃" + description[i];
                        Vo.picUrl = Vo.picUrl + "╃" + picurl[i];
                        Vo.url = Vo.url + "╃" + url[i];
                    }

                }






                // Keywords are switched to ASCII commas and wrapped with a leading and a trailing
                // comma, so "a，b" becomes ",a,b," and empty input becomes ",". The normalized text
                // is also written back into the text box.
                keyword.Text = keyword.Text.Replace("，", ",");
                if (!keyword.Text.StartsWith(","))
                    keyword.Text = "," + keyword.Text;
                if (!keyword.Text.EndsWith(","))
                    keyword.Text = keyword.Text + ",";

                Vo.keyWord = keyword.Text;





                Vo.siteid = long.Parse(this.SiteId);

                Vo.addTime = DateTime.Now;

                Vo.makeID = long.Parse(this.UserID);

                Vo.addTime = DateTime.Now;

                // Both paths mark the record as msgType 1 and record the current user as maker.
                Vo.msgType = 1;

                // In edit mode the stored record is fetched only to confirm it exists and belongs
                // to this site. The update itself is built wholly from the posted values.
                if (id != "")
                {

                    wap_weixin_MsgList_Model oldVo = BLL.GetModel(long.Parse(id));
                    if (oldVo == null)
                        return "您正在查看消息ID:" + id + "的记录不存在！";
                    if (oldVo.siteid.ToString() != this.SiteId)
                        return "您正在查看消息ID:" + id + "的记录不是您网站的，无权管理！";

                    Vo.id = long.Parse(id);

                    BLL.Update(Vo);

                    r = "修改成功！";

                }
                else
                {

                    // New records get defaultType 0.
                    Vo.defaultType = 0;
                    BLL.Add(Vo);

                    r = "添加成功！留在本页面可以继续添加。";


                    //表格数据恢复空
                    for (int i = 0; i < 10; i++)
                    {

                        title[i] = "";
                        description[i] = "";
                        picurl[i] = "";
                        url[i] = "";

                    }



                }

            }
            catch (Exception ex)
            {
                r = ex.Message;
            }
            return r;
        }
        protected void bt_ok_Click(object sender, EventArgs e)
        {


            // GetValues returns every posted value of a repeated field name, so the i-th row of
            // each field lines up by index.
            title = Request.Form.GetValues("title");
            description = Request.Form.GetValues("description");
            picurl = Request.Form.GetValues("picurl");
            url = Request.Form.GetValues("url");

            // Only the first title is required, and the remaining rows may be blank.
            if (title[0].Trim() == "")
            {
                MessageBox.Show(this, "第一个标题必续需要录入！");
                return;
            }
            string r = SaveData();
            if (r != "")
            {

                r = r.Replace("\r\n", "");
                BralaRia.WebSite.ExUtility.MessageBox.Show(this, r);

            }
        }
    }
}
