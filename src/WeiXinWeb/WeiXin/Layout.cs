/*
 * Builds preview markup for picture-and-text messages made of several items. GetPicMsgListVo turns
 * parallel title, description, picture and URL values, given either as '╃'-joined strings or as
 * arrays, into a list of models. It drops items with a blank title and returns null when none
 * remain. GetMsgLayout turns that list into a fixed 320-pixel-wide HTML table and returns "" for
 * null, and msglist00 calls the two in sequence from GetLayout.
 */
using System;
using System.Collections.Generic;
using System.Web;

using BralaRia.ClassManager.Model;

namespace WeiXinWeb.WeiXin
{
    public static class Layout
    {
        ///<summary>
        ///返回解析图文消息数据
        ///<summary>
        public static List<wap_weixin_MsgList_Model> GetPicMsgListVo(string title, string description, string picurl, string url)
        {

            // The four strings are split in parallel, so part j of each belongs to item j.
            // description, picurl and url therefore need at least as many parts as title, or
            // indexing throws. Example: titles "A╃ ╃B" with three parts in each other field give
            // items A and B, and the blank middle item is skipped.
            string[] title_ = title.Split('╃');
            string[] description_ = description.Split('╃');
            string[] picurl_ = picurl.Split('╃');
            string[] url_ = url.Split('╃');

            int i = 0;
            List<wap_weixin_MsgList_Model> ListVo = new List<wap_weixin_MsgList_Model>();
            for (int j = 0; j < title_.Length; j++)
            {
                if (title_[j].Trim() != "")
                {
                    wap_weixin_MsgList_Model tm = new wap_weixin_MsgList_Model();
                    tm.title = title_[j];
                    tm.description = description_[j];
                    tm.picUrl = picurl_[j];
                    tm.url = url_[j];
                    ListVo.Add(tm);
                    i++;
                }
            }
            // i counts the kept items. null rather than an empty list signals that nothing is
            // left, and GetMsgLayout answers null with "".
            if (i == 0)
            {
                ListVo = null;
            }
            return ListVo;

        }

        ///<summary>
        ///返回解析图文消息数据
        ///<summary>
        public static List<wap_weixin_MsgList_Model> GetPicMsgListVo(string[] title_, string[] description_, string[] picurl_, string[] url_)
        {

            int i = 0;
            List<wap_weixin_MsgList_Model> ListVo = new List<wap_weixin_MsgList_Model>();
            // Applies the same rules as the string overload to arrays that are already split.
            for (int j = 0; j < title_.Length; j++)
            {
                if (title_[j].Trim() != "")
                {
                    wap_weixin_MsgList_Model tm = new wap_weixin_MsgList_Model();
                    tm.title = title_[j];
                    tm.description = description_[j];
                    tm.picUrl = picurl_[j];
                    tm.url = url_[j];
                    ListVo.Add(tm);
                    i++;
                }
            }
            if (i == 0)
            {
                ListVo = null;
            }
            return ListVo;
        }


        public static string GetMsgLayout(List<wap_weixin_MsgList_Model> ListVo)
        {
            if (ListVo == null)
            {
                return "";
            }
            System.Text.StringBuilder layout = new System.Text.StringBuilder();
            layout.Append("<TABLE WIDTH=320 BORDER=0 CELLPADDING=0 CELLSPACING=0>");
            layout.Append("<TR>");
            layout.Append("<TD>");
            layout.Append("<IMG SRC=\"/weixin/images/Untitled-7_01.gif\" WIDTH=320 HEIGHT=30 ALT=\"\"></TD>");
            layout.Append("</TR>");
            layout.Append("<TR>");
            layout.Append("<TD background=\"/weixin/images/Untitled-7_02.gif\" WIDTH=\"320\" HEIGHT=\"140\">");
            layout.Append("<div align=\"center\">");
            layout.Append("<table border=\"0\" width=\"285\" id=\"table1\" height=\"132\">");
            layout.Append("<tr>");
            layout.Append("<td>");
            // The first item is the cover: only its picture is drawn, at 285×132, linked to its
            // URL, and its title is not shown. Values are attribute-encoded before they go into
            // href and src.
            layout.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(ListVo[0].url) + "\"><img border=\"0\" src=\"" + HttpUtility.HtmlAttributeEncode(ListVo[0].picUrl) + "\" width=\"285\" height=\"132\"></a></td>");
            layout.Append("</tr>");
            layout.Append("</table>");
            layout.Append("</div>");
            layout.Append("</TD>");
            layout.Append("</TR>");
            // Starts at 1 because item 0 was drawn as the cover. Each further item gets a row with
            // its encoded title on the left and a 63×63 thumbnail on the right, and a one-item
            // list skips the loop.
            int i = 1;
            for (; i < ListVo.Count; i++)
            {
                layout.Append("<TR>");
                layout.Append("<TD  background=\"/weixin/images/Untitled-7_03.gif\" WIDTH=\"320\" HEIGHT=\"81\">");
                layout.Append("<div align=\"center\">");
                layout.Append("<table border=\"0\" width=\"290\" id=\"table2\" height=\"72\" style=\"border-bottom-style: solid; border-bottom-width: 3px; padding: 0\">");
                layout.Append("<tr>");
                layout.Append("<td style =\"Word-break: break-all; \" align=\"left\"><a href=\"" + HttpUtility.HtmlAttributeEncode(ListVo[i].url) + "\"><font color=\"000000\">" + HttpUtility.HtmlEncode(ListVo[i].title) + "</font></a></td>");
                layout.Append("<td width=\"63\">");
                layout.Append("<img border=\"0\" src=\"" + HttpUtility.HtmlAttributeEncode(ListVo[i].picUrl) + "\" width=\"63\" height=\"63\"></td>");
                layout.Append("</tr>");
                layout.Append("</table>");
                layout.Append("</div>");
                layout.Append("</TD>");
                layout.Append("</TR>");
            }
            // The footer image closes the table for any number of items.
            layout.Append("<TR>");
            layout.Append("<TD>");
            layout.Append("<IMG SRC=\"/weixin/images/Untitled-7_05.gif\" WIDTH=320 HEIGHT=24 ALT=\"\"></TD>");
            layout.Append("</TR>");
            layout.Append("</TABLE>");

            return layout.ToString();
        }

    }
}
