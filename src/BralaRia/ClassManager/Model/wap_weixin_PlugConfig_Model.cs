/*
 * Holds one wap_weixin_PlugConfig row. siteid and types together identify it, which is how
 * wap_weixin_PlugConfig_BLL.Update finds it.
 */
using System;

namespace BralaRia.ClassManager.Model
{
    /// <summary>
    /// 插件配置（map、vipcard），config 各项以 ╁ 分隔
    /// </summary>
    [Serializable]
    public class wap_weixin_PlugConfig_Model
    {
        public long id { get; set; }
        public long siteid { get; set; }
        public string types { get; set; } = "";
        public string config { get; set; } = "";
        public DateTime addtime { get; set; }
    }
}
