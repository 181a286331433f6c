/*
 * Edits a site's custom menu for a WeChat official account: three top-level buttons, each with up
 * to five sub-buttons. On first load, OpenData reads the site's stored menu rows into the public
 * name and typevalue fields, which the page markup renders. On postback, bt_ok_Click refills those
 * fields from the posted form and calls SaveData. SaveData deletes every stored row for the site
 * and re-inserts them from the fields. It then builds a Senparc ButtonGroup from the same fields
 * and sends it to the WeChat server, using the configVo credentials loaded in Page_Load.
 */
using System;
using System.Linq;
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
using System.Collections.Generic;
using Senparc.Weixin.MP;
using Senparc.Weixin.MP.CommonAPIs;
using Senparc.Weixin.MP.Entities;
using Senparc.Weixin.MP.Entities.Menu;
using BralaRia.WebSite.ExUtility;
namespace BralaRia.WebSite.WeiXin
{
    /// <summary>
    ///  类 名 称：addModMenu
    ///  类 别 名：addModMenu
    ///  类 说  明：自定义菜单管理编辑页面类
    ///  
    ///  创建日期：2015-04-15
    ///  版 本 号：1.0.0.0
    /// </summary>
    public partial class addModMenu : BasePage
    {
        /// <summary>
        /// Set at the end of Page_Load and read by the page markup; loadpagetime holds Page_Load's
        /// elapsed milliseconds as text.
        /// </summary>
        public string domain = "", loadpagetime = "";
        /// <summary>
        /// Holds the message returned by OpenData on first load; it stays empty when loading
        /// succeeds.
        /// </summary>
        public string INFO = "";//错误信息字符串
        public string id = "";//传递的参数
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        /// <summary>
        /// Name and value of top-level button 1. A value starting with "http" in any case makes it
        /// a view button holding a URL; any other value makes it a click button holding a key.
        /// </summary>
        public string name_1 = "";
        public string typevalue_1 = "";

        public string name_2 = "";
        public string typevalue_2 = "";

        public string name_3 = "";
        public string typevalue_3 = "";

        /// <summary>
        /// Sub-buttons of top-level button 1, paired by index with typevalue1. On a first load
        /// OpenData fills them from slot 0 upward. On postback they are replaced by the posted
        /// arrays, whose length follows the form, and SaveData reads slots 0 to 4.
        /// </summary>
        public string[] name1 = new string[5];
        public string[] typevalue1 = new string[5];

        public string[] name2 = new string[5];
        public string[] typevalue2 = new string[5];

        public string[] name3 = new string[5];
        public string[] typevalue3 = new string[5];
        /// <summary>
        /// The site's WeChat configuration, or null when the site has none; SaveData reads AppId
        /// and AppSecret from it before calling the API.
        /// </summary>
        public wap_weixin_Config_Model configVo = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime datetime1 = System.DateTime.Now;

            id = GetRequestValue("id");
            // Every slot starts as an empty string, so slots that OpenData does not fill render as
            // blank inputs and compare equal to "" rather than being null.
            for (int i = 0; i < 5; i++)
            {
                name1[i] = "";
                typevalue1[i] = "";

                name2[i] = "";
                typevalue2[i] = "";

                name3[i] = "";
                typevalue3[i] = "";
            }
            //读取菜单信息 

            wap_weixin_Config_BLL wxConfigBll = new wap_weixin_Config_BLL(InstanceName);
            // Loaded on every request, postbacks included, because the save path in bt_ok_Click
            // needs it and runs after Page_Load.
            configVo = wxConfigBll.GetModel(SiteId);

            // Runs after the config is loaded and before any menu data is read or written.
            IsCheckManagerLvl("|00|01|03|", "", "");
            // Only the first request reads from the database; on postback bt_ok_Click fills the
            // fields instead, because it runs after Page_Load.
            if (!Page.IsPostBack)
            {
                INFO = OpenData();//初始化  显示信息
                if (INFO != "")
                    MessageBox.Show(this, INFO);
            }
            domain = Domain;
            //計算生成時間
            DateTime datetime2 = System.DateTime.Now;
            // Covers Page_Load only, not the click handler that runs later; for example, 12.5 ms
            // becomes "12.5".
            TimeSpan dtime = datetime2 - datetime1;
            loadpagetime = dtime.TotalMilliseconds.ToString();
        }
        #region 打开
        private string OpenData()
        {
            string strErr = "";
            try
            {
                wap_weixin_Menu_BLL bll = new wap_weixin_Menu_BLL(InstanceName);
                // Rows are ordered by id ascending, so sub-buttons come back in the order SaveData
                // inserted them, which is their slot order. A saved menu therefore reloads with
                // the same order.
                List<wap_weixin_Menu_Model> listVo = bll.GetListVo(" siteid=" + long.Parse(SiteId) + " order by id asc");
                // j, k and u are the next free slot indexes in name1, name2 and name3.
                int j = 0, k = 0, u = 0;
                for (int i = 0; i < listVo.Count; i++)
                {
                    // Top-level rows carry buttonID 1, 2 or 3 and subButtonID 0. If a button
                    // number appears twice, the later row wins.
                    if (listVo[i].buttonID == 1)
                    {
                        name_1 = listVo[i].name;
                        typevalue_1 = listVo[i].typeValue;
                    }
                    else if (listVo[i].buttonID == 2)
                    {
                        name_2 = listVo[i].name;
                        typevalue_2 = listVo[i].typeValue;
                    }
                    else if (listVo[i].buttonID == 3)
                    {
                        name_3 = listVo[i].name;
                        typevalue_3 = listVo[i].typeValue;
                    }


                    // Sub-button rows carry buttonID 0, with subButtonID naming the parent button.
                    // For example, rows (0,1), (0,1), (0,2) fill name1[0], name1[1] and name2[0].
                    if (listVo[i].buttonID == 0 && listVo[i].subButtonID == 1)
                    {
                        name1[j] = listVo[i].name;
                        typevalue1[j] = listVo[i].typeValue;
                        j++;
                    }

                    if (listVo[i].buttonID == 0 && listVo[i].subButtonID == 2)
                    {
                        name2[k] = listVo[i].name;
                        typevalue2[k] = listVo[i].typeValue;
                        k++;
                    }

                    if (listVo[i].buttonID == 0 && listVo[i].subButtonID == 3)
                    {
                        name3[u] = listVo[i].name;
                        typevalue3[u] = listVo[i].typeValue;
                        u++;
                    }
                }
            }
            catch (System.Exception ce)
            {
                // Any exception becomes the returned message, which Page_Load shows. Fields filled
                // before the failure keep their values.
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
                wap_weixin_Menu_BLL bll = new wap_weixin_Menu_BLL(InstanceName);
                // A save is a full overwrite: all of the site's rows are removed first, then
                // rebuilt from the fields. The delete and each insert are separate calls, so an
                // exception midway leaves only the rows inserted before it.
                WapTool.UpdateSQL("delete from wap_weixin_menu where siteid=" + long.Parse(SiteId));
                #region 添加一级菜单  - 并检查
                // Button 1's row is always written; bt_ok_Click refuses to save when name_1 is
                // blank.
                wap_weixin_Menu_Model vo_1 = new wap_weixin_Menu_Model();
                vo_1.siteid = long.Parse(SiteId);
                vo_1.buttonID = 1;
                vo_1.subButtonID = 0;
                vo_1.name = name_1;
                if (typevalue_1.ToLower().StartsWith("http"))
                {
                    vo_1.type = "view";//普通
                }
                else
                {
                    vo_1.type = "click";//普通
                }
                vo_1.typeValue = typevalue_1;
                vo_1.addtime = System.DateTime.Now;
                vo_1.makeID = long.Parse(UserID);
                bll.Add(vo_1);
                // subButtonList1 collects the API button objects in the same order as the stored
                // rows. subButtonCount1 counts them and decides at the JSON step whether button 1
                // becomes a parent.
                List<SingleButton> subButtonList1 = new List<SingleButton>();
                int subButtonCount1 = 0;
                for (int i = 0; i < 5; i++)
                {
                    // Blank or whitespace-only names are skipped and their slots closed up. For
                    // example, names "", "A", "B" are stored and sent as A, B.
                    if (name1[i].Trim() != "")
                    {
                        wap_weixin_Menu_Model vo = new wap_weixin_Menu_Model();
                        vo.siteid = long.Parse(SiteId);
                        vo.buttonID = 0;
                        vo.subButtonID = 1;
                        vo.name = name1[i];
                        // A view button receives the value as its url and a click button receives
                        // it as its key. The stored row keeps the value in typeValue either way.
                        if (typevalue1[i].ToLower().StartsWith("http"))
                        {
                            vo.type = "view";//普通
                            SingleViewButton singleViewbutton = new SingleViewButton();
                            singleViewbutton.type = "view";
                            singleViewbutton.name = name1[i];
                            singleViewbutton.url = typevalue1[i];
                            subButtonList1.Add(singleViewbutton);
                        }
                        else
                        {
                            vo.type = "click";//普通
                            SingleClickButton singleClickButton = new SingleClickButton();
                            singleClickButton.type = "click";
                            singleClickButton.name = name1[i];
                            singleClickButton.key = typevalue1[i];
                            subButtonList1.Add(singleClickButton);
                        }
                        vo.typeValue = typevalue1[i];
                        vo.addtime = System.DateTime.Now;
                        vo.makeID = long.Parse(UserID);
                        subButtonCount1++;
                        bll.Add(vo);
                    }
                }
                #endregion
                #region 添加二级菜单  - 并检查
                // Button 2's row is written even when its name is blank, so OpenData reloads it as
                // blank fields.
                wap_weixin_Menu_Model vo_2 = new wap_weixin_Menu_Model();
                vo_2.siteid = long.Parse(SiteId);
                vo_2.buttonID = 2;
                vo_2.subButtonID = 0;
                vo_2.name = name_2;
                if (typevalue_2.ToLower().StartsWith("http"))
                {
                    vo_2.type = "view";//普通
                }
                else
                {
                    vo_2.type = "click";//普通
                }
                vo_2.typeValue = typevalue_2;
                vo_2.addtime = System.DateTime.Now;
                vo_2.makeID = long.Parse(UserID);
                bll.Add(vo_2);
                List<SingleButton> subButtonList2 = new List<SingleButton>();
                int subButtonCount2 = 0;
                // Same rule as button 1: only named slots are stored and sent, in slot order,
                // typed by the http prefix.
                for (int i = 0; i < 5; i++)
                {
                    if (name2[i].Trim() != "")
                    {
                        wap_weixin_Menu_Model vo = new wap_weixin_Menu_Model();
                        vo.siteid = long.Parse(SiteId);
                        vo.buttonID = 0;
                        vo.subButtonID = 2;
                        vo.name = name2[i];
                        if (typevalue2[i].ToLower().StartsWith("http"))
                        {
                            vo.type = "view";//普通
                            SingleViewButton singleViewbutton = new SingleViewButton();
                            singleViewbutton.type = "view";
                            singleViewbutton.name = name2[i];
                            singleViewbutton.url = typevalue2[i];
                            subButtonList2.Add(singleViewbutton);
                        }
                        else
                        {
                            vo.type = "click";//普通
                            SingleClickButton singleClickButton = new SingleClickButton();
                            singleClickButton.type = "click";
                            singleClickButton.name = name2[i];
                            singleClickButton.key = typevalue2[i];
                            subButtonList2.Add(singleClickButton);
                        }
                        vo.typeValue = typevalue2[i];
                        vo.addtime = System.DateTime.Now;
                        vo.makeID = long.Parse(UserID);
                        subButtonCount2++;
                        bll.Add(vo);
                    }
                }
                #endregion
                #region 添加三级菜单  - 并检查
                // Button 3's row is also written unconditionally, like button 2's.
                wap_weixin_Menu_Model vo_3 = new wap_weixin_Menu_Model();
                vo_3.siteid = long.Parse(SiteId);
                vo_3.buttonID = 3;
                vo_3.subButtonID = 0;
                vo_3.name = name_3;
                if (typevalue_3.ToLower().StartsWith("http"))
                {
                    vo_3.type = "view";//普通
                }
                else
                {
                    vo_3.type = "click";//普通
                }
                vo_3.typeValue = typevalue_3;
                vo_3.addtime = System.DateTime.Now;
                vo_3.makeID = long.Parse(UserID);
                bll.Add(vo_3);
                List<SingleButton> subButtonList3 = new List<SingleButton>();
                int subButtonCount3 = 0;
                // Same rule as button 1, with subButtonID 3 marking the parent.
                for (int i = 0; i < 5; i++)
                {
                    if (name3[i].Trim() != "")
                    {
                        wap_weixin_Menu_Model vo = new wap_weixin_Menu_Model();
                        vo.siteid = long.Parse(SiteId);
                        vo.buttonID = 0;
                        vo.subButtonID = 3;
                        vo.name = name3[i];
                        if (typevalue3[i].ToLower().StartsWith("http"))
                        {
                            vo.type = "view";//普通
                            SingleViewButton singleViewbutton = new SingleViewButton();
                            singleViewbutton.type = "view";
                            singleViewbutton.name = name3[i];
                            singleViewbutton.url = typevalue3[i];
                            subButtonList3.Add(singleViewbutton);
                        }
                        else
                        {
                            vo.type = "click";//普通
                            SingleClickButton singleClickButton = new SingleClickButton();
                            singleClickButton.type = "click";
                            singleClickButton.name = name3[i];
                            singleClickButton.key = typevalue3[i];
                            subButtonList3.Add(singleClickButton);
                        }
                        vo.typeValue = typevalue3[i];
                        vo.addtime = System.DateTime.Now;
                        vo.makeID = long.Parse(UserID);
                        subButtonCount3++;
                        bll.Add(vo);
                    }
                }
                #endregion

                // Set once all rows are inserted. The API outcome is appended to it, and an
                // exception replaces the whole message.
                strErr = "保存数据成功！";

                #region 生成json 并修改Api

                // ButtonGroup.button lists the top-level entries in order 1, 2, 3. An entry is
                // left out when it has no sub-buttons and a blank name, so names for only buttons
                // 1 and 3 give a list of two.
                ButtonGroup jsonData = new ButtonGroup();
                List<BaseButton> buttonList = new List<BaseButton>();
                SubButton subButton = new SubButton();

                // A button with at least one sub-button is sent as a SubButton carrying only its
                // name. Its own typevalue stays stored but is not sent.
                if (subButtonCount1 > 0)
                {
                    subButton.name = name_1;
                    subButton.sub_button = subButtonList1;
                    buttonList.Add(subButton);
                }
                else if (name_1.Trim() != "")
                {
                    if (typevalue_1.ToLower().StartsWith("http"))
                    {
                        SingleViewButton singleViewbutton = new SingleViewButton();
                        singleViewbutton.type = "view";
                        singleViewbutton.name = name_1;
                        singleViewbutton.url = typevalue_1;
                        buttonList.Add(singleViewbutton);
                    }
                    else
                    {
                        SingleClickButton singleClickButton = new SingleClickButton();
                        singleClickButton.type = "click";
                        singleClickButton.name = name_1;
                        singleClickButton.key = typevalue_1;
                        buttonList.Add(singleClickButton);
                    }
                }
                // Each parent gets its own SubButton object so that each keeps its own name and
                // sub_button list.
                SubButton subButton2 = new SubButton();
                if (subButtonCount2 > 0)
                {
                    subButton2.name = name_2;
                    subButton2.sub_button = subButtonList2;
                    buttonList.Add(subButton2);
                }
                else if (name_2.Trim() != "")
                {
                    if (typevalue_2.ToLower().StartsWith("http"))
                    {
                        SingleViewButton singleViewbutton = new SingleViewButton();
                        singleViewbutton.type = "view";
                        singleViewbutton.name = name_2;
                        singleViewbutton.url = typevalue_2;
                        buttonList.Add(singleViewbutton);
                    }
                    else
                    {
                        SingleClickButton singleClickButton = new SingleClickButton();
                        singleClickButton.type = "click";
                        singleClickButton.name = name_2;
                        singleClickButton.key = typevalue_2;
                        buttonList.Add(singleClickButton);
                    }
                }

                SubButton subButton3 = new SubButton();
                if (subButtonCount3 > 0)
                {
                    subButton3.name = name_3;
                    subButton3.sub_button = subButtonList3;
                    buttonList.Add(subButton3);
                }
                else if (name_3.Trim() != "")
                {
                    if (typevalue_3.ToLower().StartsWith("http"))
                    {
                        SingleViewButton singleViewbutton = new SingleViewButton();
                        singleViewbutton.type = "view";
                        singleViewbutton.name = name_3;
                        singleViewbutton.url = typevalue_3;
                        buttonList.Add(singleViewbutton);
                    }
                    else
                    {
                        SingleClickButton singleClickButton = new SingleClickButton();
                        singleClickButton.type = "click";
                        singleClickButton.name = name_3;
                        singleClickButton.key = typevalue_3;
                        buttonList.Add(singleClickButton);
                    }
                }

                jsonData.button = buttonList;

                // When the config is missing or AppId or AppSecret is empty, the database save
                // still stands; only the server update is skipped, and a notice is appended.
                if (configVo != null)
                {
                    if (configVo.AppId == "" || configVo.AppSecret == "")
                    {
                        strErr += "  更新微信服务器：失败，在“微信接口配置”还没有配置AppId和AppSecret！";
                    }
                    else
                    {
                        // A new token is fetched with the client_credential grant on every save;
                        // nothing here caches it.
                        var accessTokenResult = Senparc.Weixin.MP.CommonAPIs.CommonApi.GetToken(configVo.AppId, configVo.AppSecret, "client_credential");
                        // CreateMenu replaces the account's whole menu with jsonData. The errcode
                        // and errmsg it returns are appended to the message as received.
                        var result = Senparc.Weixin.MP.CommonAPIs.CommonApi.CreateMenu(accessTokenResult.access_token, jsonData);
                        strErr += "  更新微信服务器：" + result.errcode + " " + result.errmsg;
                    }
                }
                else
                {
                    strErr += "  更新微信服务器：失败，在“微信接口配置”还没有配置AppId和AppSecret！";
                }
                #endregion

            }
            catch (System.Exception ce)
            {
                // Any exception, whether from parsing SiteId or UserID, from the database or from
                // the API calls, replaces the whole message with its text.
                strErr = ce.Message;
            }
            return strErr;
        }
        #endregion

        #region 保存
        /// <summary>
        /// Refills every menu field from the posted form before saving, because the values set by
        /// OpenData are not kept across the postback.
        /// </summary>
        protected void bt_ok_Click(object sender, EventArgs e)
        {
            name_1 = GetRequestValue("name_1");
            // Turns "&amp;" back into "&", so a value such as "a?b=1&amp;c=2" is stored and sent
            // as "a?b=1&c=2".
            typevalue_1 = GetRequestValue("typevalue_1").Replace("&amp;", "&");

            // Request.Form.GetValues returns every value posted under the field name, in form
            // order. name1 and typevalue1 pair up by index.
            name1 = Request.Form.GetValues("name1");
            typevalue1 = Request.Form.GetValues("typevalue1");



            name_2 = GetRequestValue("name_2");
            typevalue_2 = GetRequestValue("typevalue_2").Replace("&amp;", "&");

            name2 = Request.Form.GetValues("name2");
            typevalue2 = Request.Form.GetValues("typevalue2");

            name_3 = GetRequestValue("name_3");
            typevalue_3 = GetRequestValue("typevalue_3").Replace("&amp;", "&");

            name3 = Request.Form.GetValues("name3");
            typevalue3 = Request.Form.GetValues("typevalue3");
            string strErr = "";
            // Only button 1's name is required; buttons 2 and 3 may be left blank.
            if (name_1.Trim() == "")
            {
                ExUtility.MessageBox.Show(this, "第一个按钮名称必须需要录入！");
                return;
            }
            else
            {
                strErr = SaveData();
                if (strErr != "")
                {
                    strErr = strErr.Replace("\r\n", "");
                    ExUtility.MessageBox.Show(this, strErr);
                }
            }
        }
        #endregion
    }
}
