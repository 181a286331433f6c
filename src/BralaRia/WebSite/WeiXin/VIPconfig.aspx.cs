/*
 * Edits a site's VIP card settings, kept in one plugin config record of type vipcard. Its config
 * string joins card number, usage text and image with '╁'. Page_Load rebuilds the shareable card
 * link on each request, runs the manager check and, on first load, calls OpenData. OpenData fills
 * the three text boxes, or inserts a record for the site if none exists. bt_ok_Click validates the
 * card number and usage text before SaveData writes the joined string back.
 */
using BralaRia.WebSite.ExUtility;
using System;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;

namespace BralaRia.WebSite.WeiXin
{
    public partial class VIPconfig : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string domain = "";
        public string loadpagetime = "";
        public string INFO = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // The [wxid] placeholder is left literal in the link shown to the manager, and the
            // link is rebuilt on every request, postbacks included.
            TextBox1.Text = http_start + "weixin/VIPshow.aspx?siteid=" + this.SiteId + "&wxid=[wxid]&sid=-2-0-0-0-0";

            DateTime d1 = DateTime.Now;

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

                wap_weixin_PlugConfig_BLL BLL = new wap_weixin_PlugConfig_BLL(InstanceName);
                // Only a record with types 'vipcard' for this site is read. A non-numeric SiteId
                // throws in long.Parse and becomes the returned message.
                wap_weixin_PlugConfig_Model Vo = BLL.GetModel("types='vipcard' and siteid=" + long.Parse(this.SiteId));
                if (Vo != null)
                {
                    // Positions 0, 1 and 2 are read back in the same order SaveData joins them.
                    cardNum.Text = WapTool.getArryString(Vo.config, '╁', 0);
                    cardInfo.Text = WapTool.getArryString(Vo.config, '╁', 1);
                    cardImg.Text = WapTool.getArryString(Vo.config, '╁', 2);
                }
                else
                {
                    // With no record yet, one is inserted holding whatever the text boxes contain
                    // at this point, so the site has a vipcard record from the first visit on.
                    BralaRia.ClassManager.Model.wap_weixin_PlugConfig_Model m = new wap_weixin_PlugConfig_Model();
                    m.siteid = long.Parse(this.SiteId);
                    m.types = "vipcard";
                    m.config = cardNum.Text + "╁" + cardInfo.Text + "╁" + cardImg.Text;
                    m.addtime = DateTime.Now;
                    BLL.Add(m);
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

                // The model is filled entirely from the form, and nothing is read back from the
                // stored record before the update.
                BralaRia.ClassManager.Model.wap_weixin_PlugConfig_Model Vo = new wap_weixin_PlugConfig_Model();
                wap_weixin_PlugConfig_BLL BLL = new wap_weixin_PlugConfig_BLL(InstanceName);


                Vo.config = cardNum.Text + "╁" + cardInfo.Text + "╁" + cardImg.Text;
                Vo.types = "vipcard";
                Vo.siteid = long.Parse(this.SiteId);

                Vo.addtime = DateTime.Now;
                BLL.Update(Vo);
                r = "保存成功！";

            }
            catch (Exception ex)
            {
                r = ex.Message;
            }
            return r;
        }
        protected void bt_ok_Click(object sender, EventArgs e)
        {

            // The trimmed card number must be numeric and at least four characters long: "123" is
            // rejected and "1234" passes.
            if (!(WapTool.IsNumeric(cardNum.Text.Trim()) && cardNum.Text.Trim().Length >= 4))
            {
                MessageBox.Show(this, "请输入数字,同时大于4位！");
                return;
            }

            // The usage text is not trimmed, so only a truly empty box is rejected.
            if (cardInfo.Text == "")
            {
                MessageBox.Show(this, "请输入会员卡使用说明！");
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
