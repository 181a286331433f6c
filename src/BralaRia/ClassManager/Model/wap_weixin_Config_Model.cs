/*
 * Holds one wap_weixin_Config row: a site's WeChat public account settings, filled and saved by
 * DbHelperSQL through property names.
 */
using System;

namespace BralaRia.ClassManager.Model
{
    /// <summary>
    /// 公众号配置
    /// </summary>
    [Serializable]
    public class wap_weixin_Config_Model
    {
        public long id { get; set; }
        public long siteid { get; set; }
        /// <summary>
        /// The string properties start as "", so an unset value or a NULL column never leaves them
        /// null.
        /// </summary>
        public string publicName { get; set; } = "";
        public string publicID { get; set; } = "";
        public string weiXinName { get; set; } = "";
        public string token { get; set; } = "";
        public string AppId { get; set; } = "";
        public string AppSecret { get; set; } = "";
        public DateTime addTime { get; set; }
        public string publicType { get; set; } = "";
    }
}
