/*
 * Holds one wap_weixin_MsgList reply rule: the reply content, its keywords and when it applies,
 * mapped by property name.
 */
using System;

namespace BralaRia.ClassManager.Model
{
    /// <summary>
    /// 微信回复消息
    /// </summary>
    [Serializable]
    public class wap_weixin_MsgList_Model
    {
        public long id { get; set; }
        public long siteid { get; set; }
        /// <summary>0 文本，1 图文</summary>
        public int msgType { get; set; }
        /// <summary>图文时各条以 ╃ 分隔</summary>
        public string title { get; set; } = "";
        public string description { get; set; } = "";
        public string picUrl { get; set; } = "";
        public string url { get; set; } = "";
        /// <summary>,关键字1,关键字2,</summary>
        public string keyWord { get; set; } = "";
        /// <summary>0 普通，1 加关注时回复，2 无匹配时回复</summary>
        public long defaultType { get; set; }
        public long makeID { get; set; }
        public DateTime addTime { get; set; }
    }
}
