/*
 * Stores and pages through messages received from WeChat users in wap_weixin_ReceiveMsg. It offers
 * lookup by id, a count and a page for one raw condition, insert, and update by id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Model;

namespace BralaRia.ClassManager.BLL
{
    public class wap_weixin_ReceiveMsg_BLL
    {
        private readonly string InstanceName;

        public wap_weixin_ReceiveMsg_BLL(string instanceName)
        {
            InstanceName = instanceName;
        }

        public wap_weixin_ReceiveMsg_Model GetModel(long id)
        {
            // The id goes in as a parameter, and a missing row gives null.
            return DbHelperSQL.GetModel<wap_weixin_ReceiveMsg_Model>(InstanceName, "select * from wap_weixin_ReceiveMsg where id=@id", new SqlParameter("@id", id));
        }

        public long GetListCount(string strWhere)
        {
            // strWhere is placed after "where" unchanged and should be a bare condition. An order
            // by on a column would break both this count(*) and the subquery that GetPage builds.
            return Convert.ToInt64(DbHelperSQL.GetSingle(InstanceName, "select count(*) from wap_weixin_ReceiveMsg where " + strWhere));
        }

        public DataSet GetList(int pageSize, int pageIndex, string strWhere, string fields, string orderColumn, long recordCount, int orderType)
        {
            // Page n covers rows (n-1)*pageSize+1 to n*pageSize of the ordering; e.g. pageSize 10
            // and pageIndex 3 give rows 21 to 30.
            return DbHelperSQL.GetPage(InstanceName, "wap_weixin_ReceiveMsg", pageSize, pageIndex, strWhere, fields, orderColumn, orderType);
        }

        public void Add(wap_weixin_ReceiveMsg_Model model)
        {
            DbHelperSQL.Insert(InstanceName, "wap_weixin_ReceiveMsg", model);
        }

        public void Update(wap_weixin_ReceiveMsg_Model model)
        {
            // Rewrites every column except id on the row that has the model's id.
            DbHelperSQL.Update(InstanceName, "wap_weixin_ReceiveMsg", model, "id");
        }
    }
}
