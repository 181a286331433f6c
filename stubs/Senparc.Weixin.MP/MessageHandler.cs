// Stand-in for the Senparc.Weixin.MP library: signature check and the message handler that reads
// WeChat's posted XML, calls the handler for its type and writes the reply as WeChat's XML.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Senparc.Weixin.MP.Entities;

namespace Senparc.Weixin.MP
{
    public static class CheckSignature
    {
        public static bool Check(string signature, string timestamp, string nonce, string token)
        {
            string joined = string.Concat(new[] { token ?? "", timestamp ?? "", nonce ?? "" }.OrderBy(s => s, StringComparer.Ordinal));
            using (SHA1 sha1 = SHA1.Create())
            {
                string hash = BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(joined))).Replace("-", "").ToLower();
                return hash == signature;
            }
        }
    }
}

namespace Senparc.Weixin.MP.Context
{
    /// <summary>
    /// Empty here. The library's message context keeps each user's recent requests and responses,
    /// and this stub keeps none.
    /// </summary>
    public class MessageContext { }
}

namespace Senparc.Weixin.MP.MessageHandlers
{
    public abstract class MessageHandler<TC>
    {
        public IRequestMessageBase RequestMessage { get; private set; }
        public IResponseMessageBase ResponseMessage { get; private set; }

        public MessageHandler(Stream inputStream)
        {
            XElement xml = XDocument.Load(inputStream).Root;
            string type = (string)xml.Element("MsgType");
            string evt = (string)xml.Element("Event") ?? "";
            RequestMessageBase request;
            switch (type)
            {
                case "text": request = new RequestMessageText(); break;
                case "image": request = new RequestMessageImage(); break;
                case "voice": request = new RequestMessageVoice(); break;
                case "location": request = new RequestMessageLocation(); break;
                case "link": request = new RequestMessageLink(); break;
                // Any event other than CLICK becomes a plain RequestMessageBase here and goes to
                // DefaultResponseMessage. The library has its own request types and handlers for
                // other events, such as subscribe.
                case "event": request = evt.ToUpper() == "CLICK" ? new RequestMessageEvent_Click() : new RequestMessageBase(); break;
                default: request = new RequestMessageBase(); break;
            }
            foreach (var p in request.GetType().GetProperties())
            {
                XElement e = xml.Element(p.Name);
                if (e != null && p.CanWrite)
                {
                    p.SetValue(request, Convert.ChangeType(e.Value, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                }
            }
            RequestMessage = request;
        }

        public abstract IResponseMessageBase DefaultResponseMessage(IRequestMessageBase requestMessage);
        public virtual IResponseMessageBase OnTextRequest(RequestMessageText requestMessage) { return DefaultResponseMessage(requestMessage); }
        public virtual IResponseMessageBase OnImageRequest(RequestMessageImage requestMessage) { return DefaultResponseMessage(requestMessage); }
        public virtual IResponseMessageBase OnVoiceRequest(RequestMessageVoice requestMessage) { return DefaultResponseMessage(requestMessage); }
        public virtual IResponseMessageBase OnLocationRequest(RequestMessageLocation requestMessage) { return DefaultResponseMessage(requestMessage); }
        public virtual IResponseMessageBase OnLinkRequest(RequestMessageLink requestMessage) { return DefaultResponseMessage(requestMessage); }
        public virtual IResponseMessageBase OnEvent_ClickRequest(RequestMessageEvent_Click requestMessage) { return DefaultResponseMessage(requestMessage); }

        public void Execute()
        {
            IRequestMessageBase r = RequestMessage;
            if (r is RequestMessageText) ResponseMessage = OnTextRequest((RequestMessageText)r);
            else if (r is RequestMessageImage) ResponseMessage = OnImageRequest((RequestMessageImage)r);
            else if (r is RequestMessageVoice) ResponseMessage = OnVoiceRequest((RequestMessageVoice)r);
            else if (r is RequestMessageLocation) ResponseMessage = OnLocationRequest((RequestMessageLocation)r);
            else if (r is RequestMessageLink) ResponseMessage = OnLinkRequest((RequestMessageLink)r);
            else if (r is RequestMessageEvent_Click) ResponseMessage = OnEvent_ClickRequest((RequestMessageEvent_Click)r);
            else ResponseMessage = DefaultResponseMessage(r);
        }

        /// <summary>
        /// A reply addressed back to the sender.
        /// </summary>
        public T CreateResponseMessage<T>() where T : ResponseMessageBase, new()
        {
            return new T
            {
                ToUserName = RequestMessage.FromUserName,
                FromUserName = RequestMessage.ToUserName,
                CreateTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds
            };
        }

        /// <summary>
        /// The reply as WeChat's XML; an empty document when there is no reply.
        /// </summary>
        public XDocument ResponseDocument
        {
            get
            {
                ResponseMessageBase m = ResponseMessage as ResponseMessageBase;
                if (m == null) return new XDocument();
                XElement xml = new XElement("xml",
                    new XElement("ToUserName", m.ToUserName),
                    new XElement("FromUserName", m.FromUserName),
                    new XElement("CreateTime", m.CreateTime),
                    new XElement("MsgType", m.MsgType));
                // Only text and news replies get their own elements in this stub. Other reply
                // types come out with just the four common fields, whereas the library writes each
                // reply type in full.
                if (m is ResponseMessageText)
                {
                    xml.Add(new XElement("Content", ((ResponseMessageText)m).Content));
                }
                else if (m is ResponseMessageNews)
                {
                    var articles = ((ResponseMessageNews)m).Articles;
                    xml.Add(new XElement("ArticleCount", articles.Count),
                        new XElement("Articles", articles.Select(a => new XElement("item",
                            new XElement("Title", a.Title), new XElement("Description", a.Description),
                            new XElement("PicUrl", a.PicUrl), new XElement("Url", a.Url)))));
                }
                return new XDocument(xml);
            }
        }
    }
}
