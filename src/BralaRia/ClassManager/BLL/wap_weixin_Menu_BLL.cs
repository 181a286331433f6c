/*
 * Lists and inserts custom menu rows of wap_weixin_Menu as wap_weixin_Menu_Model objects.
 */
using System.Collections.Generic;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Model;

namespace BralaRia.ClassManager.BLL
{
    public class wap_weixin_Menu_BLL
    {
        private readonly string InstanceName;

        public wap_weixin_Menu_BLL(string instanceName)
        {
            InstanceName = instanceName;
        }

        /// <summary>
        /// 条件（可带 order by）的全部行
        /// </summary>
        public List<wap_weixin_Menu_Model> GetListVo(string strWhere)
        {
            // strWhere follows "where" as written, so it must be a complete condition, e.g.
            // "siteid=5 order by buttonID". An empty string leaves nothing after "where", and the
            // query fails.
            return DbHelperSQL.GetList<wap_weixin_Menu_Model>(InstanceName, "select * from wap_weixin_Menu where " + strWhere);
        }

        public void Add(wap_weixin_Menu_Model model)
        {
            DbHelperSQL.Insert(InstanceName, "wap_weixin_Menu", model);
        }
    }
}
