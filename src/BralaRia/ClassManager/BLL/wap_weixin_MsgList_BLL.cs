/*
 * Reads and writes the wap_weixin_MsgList reply messages: single rows by raw condition or by id, a
 * count, a page of rows, inserts, and updates by id. GetListCount and GetList take the same
 * strWhere, so a caller can size a pager from the count and fetch one page with the other.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Model;

namespace BralaRia.ClassManager.BLL
{
    public class wap_weixin_MsgList_BLL
    {
        private readonly string InstanceName;

        public wap_weixin_MsgList_BLL(string instanceName)
        {
            InstanceName = instanceName;
        }

        /// <summary>
        /// 条件的第一行（条件可带 order by）
        /// </summary>
        public wap_weixin_MsgList_Model GetModel(string strWhere)
        {
            // Only the first row is mapped, and a trailing order by in strWhere decides which row
            // that is. With no match the result is null.
            return DbHelperSQL.GetModel<wap_weixin_MsgList_Model>(InstanceName, "select * from wap_weixin_MsgList where " + strWhere);
        }

        public wap_weixin_MsgList_Model GetModel(long id)
        {
            return DbHelperSQL.GetModel<wap_weixin_MsgList_Model>(InstanceName, "select * from wap_weixin_MsgList where id=@id", new SqlParameter("@id", id));
        }

        public long GetListCount(string strWhere)
        {
            // count(*) always yields a number, never NULL, so Convert.ToInt64 always has a value
            // to convert.
            return Convert.ToInt64(DbHelperSQL.GetSingle(InstanceName, "select count(*) from wap_weixin_MsgList where " + strWhere));
        }

        public DataSet GetList(int pageSize, int pageIndex, string strWhere, string fields, string orderColumn, long recordCount, int orderType)
        {
            // orderType 1 sorts orderColumn descending and any other value ascending. fields ""
            // selects every column.
            return DbHelperSQL.GetPage(InstanceName, "wap_weixin_MsgList", pageSize, pageIndex, strWhere, fields, orderColumn, orderType);
        }

        public void Add(wap_weixin_MsgList_Model model)
        {
            DbHelperSQL.Insert(InstanceName, "wap_weixin_MsgList", model);
        }

        public void Update(wap_weixin_MsgList_Model model)
        {
            // id is the only key, so every other column of that row is overwritten, empty strings
            // included.
            DbHelperSQL.Update(InstanceName, "wap_weixin_MsgList", model, "id");
        }
    }
}
