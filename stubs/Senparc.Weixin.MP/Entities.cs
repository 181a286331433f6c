// Stand-in for the Senparc.Weixin.MP library: the message entities, menu buttons and API results the site uses.
using System.Collections.Generic;

namespace Senparc.Weixin.MP.Entities
{
    public interface IRequestMessageBase
    {
        string ToUserName { get; set; }
        string FromUserName { get; set; }
    }

    /// <summary>
    /// Only the sender and receiver names are kept here, while Senparc's request messages also
    /// carry MsgType, CreateTime and MsgId.
    /// </summary>
    public class RequestMessageBase : IRequestMessageBase
    {
        public string ToUserName { get; set; }
        public string FromUserName { get; set; }
    }

    public class RequestMessageText : RequestMessageBase { public string Content { get; set; } }
    public class RequestMessageImage : RequestMessageBase { public string PicUrl { get; set; } }
    public class RequestMessageVoice : RequestMessageBase { public string MediaId { get; set; } public string Recognition { get; set; } }
    public class RequestMessageLocation : RequestMessageBase { public double Location_X { get; set; } public double Location_Y { get; set; } }
    public class RequestMessageLink : RequestMessageBase { public string Url { get; set; } }
    public class RequestMessageEvent_Click : RequestMessageBase { public string EventKey { get; set; } }

    public interface IResponseMessageBase { }

    public abstract class ResponseMessageBase : IResponseMessageBase
    {
        public string ToUserName { get; set; }
        public string FromUserName { get; set; }
        public long CreateTime { get; set; }
        public abstract string MsgType { get; }
    }

    public class ResponseMessageText : ResponseMessageBase
    {
        public override string MsgType { get { return "text"; } }
        public string Content { get; set; }
    }

    public class ResponseMessageNews : ResponseMessageBase
    {
        public override string MsgType { get { return "news"; } }
        public List<Article> Articles { get; set; } = new List<Article>();
    }

    public class Article
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string PicUrl { get; set; }
        public string Url { get; set; }
    }

    public class WxJsonResult
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
    }

    public class AccessTokenResult : WxJsonResult
    {
        public string access_token { get; set; }
    }
}

namespace Senparc.Weixin.MP.Entities.Menu
{
    public abstract class BaseButton { public string name { get; set; } }
    public abstract class SingleButton : BaseButton { public string type { get; set; } }
    /// <summary>
    /// type stays null here, so callers must set "click" or "view" themselves; Senparc's button
    /// classes set it in their constructors.
    /// </summary>
    public class SingleClickButton : SingleButton { public string key { get; set; } }
    public class SingleViewButton : SingleButton { public string url { get; set; } }
    public class SubButton : BaseButton { public List<SingleButton> sub_button { get; set; } = new List<SingleButton>(); }
    public class ButtonGroup { public List<BaseButton> button { get; set; } = new List<BaseButton>(); }
}
