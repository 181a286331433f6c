/*
 * Holds one wap_weixin_Menu row, a button of a site's WeChat menu, filled and saved by DbHelperSQL
 * through property names.
 */
using System;

namespace BralaRia.ClassManager.Model
{
    /// <summary>
    /// 自定义菜单：一级按钮 buttonID 1-3；子按钮 buttonID 0，subButtonID 为所属一级按钮
    /// </summary>
    [Serializable]
    public class wap_weixin_Menu_Model
    {
        public long id { get; set; }
        public long siteid { get; set; }
        public long buttonID { get; set; }
        public long subButtonID { get; set; }
        public string name { get; set; } = "";
        /// <summary>view 或 click</summary>
        public string type { get; set; } = "";
        public string typeValue { get; set; } = "";
        public DateTime addtime { get; set; }
        public long makeID { get; set; }
    }
}
