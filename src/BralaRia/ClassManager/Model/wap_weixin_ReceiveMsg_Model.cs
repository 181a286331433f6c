/*
 * Holds one wap_weixin_ReceiveMsg row, a message received from a WeChat user, filled from the
 * table by property name.
 */
using System;

namespace BralaRia.ClassManager.Model
{
    /// <summary>
    /// 收到的微信消息
    /// </summary>
    [Serializable]
    public class wap_weixin_ReceiveMsg_Model
    {
        public long id { get; set; }
        public long siteid { get; set; }
        /// <summary>网站ID + 微信 openid</summary>
        public string weixinID { get; set; } = "";
        public string nickname { get; set; } = "";
        public string content { get; set; } = "";
        /// <summary>0 文本，1 图片，2 语音</summary>
        public int msgType { get; set; }
        public DateTime addtime { get; set; }
        public string Replay { get; set; } = "";
    }
}
