/*
 * Reads, inserts and updates per-site plugin settings in wap_weixin_PlugConfig, where a row is
 * identified by siteid together with types.
 */
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Model;

namespace BralaRia.ClassManager.BLL
{
    public class wap_weixin_PlugConfig_BLL
    {
        private readonly string InstanceName;

        public wap_weixin_PlugConfig_BLL(string instanceName)
        {
            InstanceName = instanceName;
        }

        public wap_weixin_PlugConfig_Model GetModel(string strWhere)
        {
            // strWhere is put after "where" as it stands. The first matching row is returned, or
            // null if none matches.
            return DbHelperSQL.GetModel<wap_weixin_PlugConfig_Model>(InstanceName, "select * from wap_weixin_PlugConfig where " + strWhere);
        }

        public void Add(wap_weixin_PlugConfig_Model model)
        {
            DbHelperSQL.Insert(InstanceName, "wap_weixin_PlugConfig", model);
        }

        /// <summary>
        /// 按 siteid 与 types 更新
        /// </summary>
        public void Update(wap_weixin_PlugConfig_Model model)
        {
            // Only config and addtime are rewritten: siteid and types form the where clause, and
            // id is left out entirely.
            DbHelperSQL.Update(InstanceName, "wap_weixin_PlugConfig", model, "siteid", "types");
        }
    }
}
