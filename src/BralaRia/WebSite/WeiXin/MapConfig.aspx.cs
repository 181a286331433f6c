/*
 * Edits the current site's map settings, which are kept as one wap_weixin_PlugConfig row with
 * types 'map' whose config column joins six text-box values with '╁'. On the first request
 * OpenData loads that row into the boxes, or inserts a row built from the current box values when
 * none exists. The OK button checks the boxes and then SaveData writes them back with Update. Both
 * helpers return a message instead of throwing, and the handlers show any non-empty message in a
 * message box. loadpagetime holds how long Page_Load took, in milliseconds.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BralaRia.ClassManager;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;
using System.Data.SqlClient;

namespace BralaRia.WebSite.WeiXin
{
    public partial class MapConfig : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");

      
        public string domain = "";
        public string loadpagetime = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            DateTime dt = DateTime.Now;

            // Runs on every request, postbacks included, before any data is loaded or saved.
            IsCheckManagerLvl("|00|01|03|", "", "");
            if (!Page.IsPostBack)
            {
                INFO = OpenData();
                if (INFO != "")
                    MessageBox.Show(this, INFO);
            }

            domain = Domain;
       
            DateTime dt2 = DateTime.Now;
            TimeSpan tm = dt2 - dt;
            loadpagetime = tm.TotalMilliseconds.ToString();
        }

        public string INFO = "";

        /// <summary>
        /// 打开
        /// </summary>
        private string OpenData()
        {
            string err = "";
            try
            {
                wap_weixin_PlugConfig_BLL bll = new wap_weixin_PlugConfig_BLL(InstanceName);
                wap_weixin_PlugConfig_Model model = bll.GetModel("types='map' and siteid="+SiteId);
                if (model != null)
                {
                    // Indexes 0 to 5 follow the order in which SaveData and the insert below join
                    // the fields: lat, lng, title, content, query, radius.
                    lat.Text = WapTool.getArryString(model.config, '╁', 0);
                    lng.Text = WapTool.getArryString(model.config, '╁', 1);
                    title.Text = WapTool.getArryString(model.config, '╁', 2);
                    content.Text = WapTool.getArryString(model.config, '╁', 3);
                    query.Text = WapTool.getArryString(model.config, '╁', 4);
                    radius.Text = WapTool.getArryString(model.config, '╁', 5);

                }
                else
                {
                    // When no row exists yet, one is inserted from whatever the boxes hold now, so
                    // the later Update in SaveData has a row for this site. long.Parse throws on a
                    // non-numeric SiteId, and that exception's message is returned as err.
                    wap_weixin_PlugConfig_Model tm = new wap_weixin_PlugConfig_Model();
                    tm.siteid =long.Parse( SiteId);
                    tm.types = "map";
                    tm.config = lat.Text +  "╁" + lng.Text + "╁" + title.Text + "╁" + content.Text + "╁" + query.Text + "╁" + radius.Text;
                    tm.addtime = System.DateTime.Now;
                    bll.Add( tm );
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return err;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private string SaveData()
        {
            string err = "";
            try
            {
                wap_weixin_PlugConfig_Model tm = new wap_weixin_PlugConfig_Model();
                wap_weixin_PlugConfig_BLL bll = new wap_weixin_PlugConfig_BLL(InstanceName);
                // Example: 39.9, 116.4, Shop, Open, an empty query and 1000 give
                // "39.9╁116.4╁Shop╁Open╁╁1000". An empty field still keeps its separator, so every
                // field stays at a fixed position.
                tm.config = lat.Text + "╁" + lng.Text + "╁" + title.Text + "╁" + content.Text + "╁" + query.Text + "╁" + radius.Text;
                tm.types = "map";
                tm.siteid = long.Parse(SiteId);
                tm.addtime = System.DateTime.Now;
                bll.Update(tm);
                // Success also returns a non-empty text, so bt_ok_Click shows it in the same way
                // as an error.
                err = "保存成功！";
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            return err;
        }


        protected void bt_ok_Click(object sender, EventArgs e)
        {
            // Latitude, longitude, title and content are required, while query and radius may be
            // empty. Checking stops at the first empty box.
            if (lat.Text == "")
            {
                lat.Focus();
                MessageBox.Show(this, "纬度不能为空！");
                return;
            }

            if (lng.Text == "")
            {
                lng.Focus();
                MessageBox.Show(this, "经度不能为空！");
                return;
            }

            if (title.Text == "")
            {
                MessageBox.Show(this, "标题不能！");
                return;
            }

            if (content.Text == "")
            {
                MessageBox.Show(this, "内容不能为空！");
                return;
            }

           

            string err = SaveData();
            if (err != "")
            {
                // Line breaks are removed so that a multi-line exception message reaches
                // MessageBox.Show as a single line.
                err = err.Replace("\r\n", "");
                MessageBox.Show(this, err);
            }
        }
    }
}
