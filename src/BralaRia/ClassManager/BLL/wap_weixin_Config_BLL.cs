/*
 * Reads, inserts and updates wap_weixin_Config rows keyed by siteid. DbHelperSQL maps columns to
 * wap_weixin_Config_Model properties by name.
 */
using System.Data.SqlClient;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Model;

namespace BralaRia.ClassManager.BLL
{
    public class wap_weixin_Config_BLL
    {
        private readonly string InstanceName;

        public wap_weixin_Config_BLL(string instanceName)
        {
            InstanceName = instanceName;
        }

        public wap_weixin_Config_Model GetModel(string siteid)
        {
            // long.Parse throws on an empty or non-numeric siteid. With no row for the site the
            // result is null.
            return DbHelperSQL.GetModel<wap_weixin_Config_Model>(InstanceName, "select * from wap_weixin_Config where siteid=@siteid", new SqlParameter("@siteid", long.Parse(siteid)));
        }

        public void Add(wap_weixin_Config_Model model)
        {
            DbHelperSQL.Insert(InstanceName, "wap_weixin_Config", model);
        }

        public void UpdateFromSiteId(wap_weixin_Config_Model model)
        {
            // Every property except id is written to all rows whose siteid matches the model's
            // siteid.
            DbHelperSQL.Update(InstanceName, "wap_weixin_Config", model, "siteid");
        }
    }
}
