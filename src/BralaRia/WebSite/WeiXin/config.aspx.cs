/*
 * Edits the site's WeChat public-account settings: names, account type, token, AppId and
 * AppSecret. It also shows the callback URL to register with WeChat. On first load, OpenData fills
 * the form from the site's config record, or inserts one with blank fields, a random token and the
 * default account type if none exists. bt_ok_Click requires the account name, original ID and
 * WeChat number, then SaveData writes every form value back keyed by site id.
 */
using BralaRia.WebSite.ExUtility;
using System;
using System.Security.Cryptography;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager;

namespace BralaRia.WebSite.WeiXin
{
    public partial class config : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string domain = "";
        public string loadpagetime = "";
        public string INFO = "";
        protected void Page_Load(object sender, EventArgs e)
        {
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

                wap_weixin_Config_BLL BLL = new wap_weixin_Config_BLL(InstanceName);
                // The record is looked up by site id rather than by a record id.
                wap_weixin_Config_Model Vo = BLL.GetModel(this.SiteId);
                if (Vo != null)
                {
                    publicName.Text = Vo.publicName;
                    publicID.Text = Vo.publicID;
                    weiXinName.Text = Vo.weiXinName;

                    token.Text = Vo.token;
                    AppId.Text = Vo.AppId;
                    AppSecret.Text = Vo.AppSecret;
                    publicType.Text = Vo.publicType;
                }
                else
                {
                    BralaRia.ClassManager.Model.wap_weixin_Config_Model m = new wap_weixin_Config_Model();
                    m.siteid = long.Parse(this.SiteId);
                    m.publicName = "";
                    m.publicID = "";
                    m.weiXinName = "";
                    // The token is 16 random bytes from a cryptographic generator. After the
                    // dashes from BitConverter.ToString are removed, it is 32 uppercase hex
                    // characters.
                    byte[] tokenBytes = new byte[16];
                    using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(tokenBytes);
                    }
                    m.token = BitConverter.ToString(tokenBytes).Replace("-", "");
                    m.AppId = "";
                    m.AppSecret = "";
                    m.addTime = DateTime.Now;
                    m.publicType = "服务号";
                    BLL.Add(m);
                    // Only the token box is filled for a new record, and the other boxes keep
                    // their markup defaults.
                    token.Text = m.token;
                }
                // The callback address is rebuilt from http_start and SiteId on each first load
                // and is not stored.
                myurl.Text = http_start + "weixin/weixin.aspx?siteid=" + this.SiteId;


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

                // The model is filled from the form alone and reaches UpdateFromSiteId with siteid
                // set and no record id.
                BralaRia.ClassManager.Model.wap_weixin_Config_Model Vo = new wap_weixin_Config_Model();
                wap_weixin_Config_BLL BLL = new wap_weixin_Config_BLL(InstanceName);

                Vo.publicName = publicName.Text;
                Vo.publicID = publicID.Text;
                Vo.weiXinName = weiXinName.Text;

                Vo.token = token.Text;
                Vo.AppId = AppId.Text;
                Vo.AppSecret = AppSecret.Text;

                Vo.siteid = long.Parse(this.SiteId);

                // addTime is overwritten with the current time on every save.
                Vo.addTime = DateTime.Now;
                Vo.publicType = publicType.Text;
                BLL.UpdateFromSiteId(Vo);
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

            // Only the account name is trimmed before its emptiness check. The original ID and
            // WeChat number are rejected only when truly empty, and token, AppId and AppSecret are
            // not checked.
            if (publicName.Text.Trim() == "")
            {
                MessageBox.Show(this, "请输入公众号名称！");
                return;
            }
            if (publicID.Text == "")
            {
                MessageBox.Show(this, "请输入公众号原始ID！");
                return;
            }

            if (weiXinName.Text == "")
            {
                MessageBox.Show(this, "请输入微信号！");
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
