/*
 * Runs SQL Server statements for the whole program. Each call looks up the connection string by
 * instance name, opens a fresh connection and disposes it when done. Query results are mapped onto
 * model objects by matching column names to property names. Insert and Update build their
 * statements from a model's properties and send every value as a parameter. GetPage wraps a table
 * query in ROW_NUMBER to return one page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace BralaRia.ClassManager.DBUtility
{
    /// <summary>
    /// SqlClient 数据访问类，值都以 SqlParameter 传入
    /// </summary>
    public class DbHelperSQL
    {
        /// <summary>
        /// A SqlParameter can belong to only one command's collection, so passing the same
        /// parameter objects to a later call throws. An empty params array is accepted.
        /// </summary>
        private static SqlCommand Command(SqlConnection conn, string sql, SqlParameter[] parms)
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddRange(parms);
            return cmd;
        }

        public static int ExecuteSql(string instanceName, string sql, params SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(instanceName)))
            {
                conn.Open();
                return Command(conn, sql, parms).ExecuteNonQuery();
            }
        }

        public static object GetSingle(string instanceName, string sql, params SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(instanceName)))
            {
                conn.Open();
                object o = Command(conn, sql, parms).ExecuteScalar();
                // ExecuteScalar gives null when there is no row and DBNull when the first column
                // is NULL; both come back as null.
                return o == DBNull.Value ? null : o;
            }
        }

        public static DataSet Query(string instanceName, string sql, params SqlParameter[] parms)
        {
            using (SqlConnection conn = new SqlConnection(PubConstant.GetConnectionString(instanceName)))
            {
                DataSet ds = new DataSet();
                // The connection is never opened here, because Fill opens and closes it itself.
                new SqlDataAdapter(Command(conn, sql, parms)).Fill(ds);
                return ds;
            }
        }

        /// <summary>
        /// 查询结果转为实体列表（按列名对应属性）
        /// </summary>
        public static List<T> GetList<T>(string instanceName, string sql, params SqlParameter[] parms) where T : new()
        {
            List<T> list = new List<T>();
            // Only the first result table is mapped; the tables of any further select in the batch
            // are dropped.
            foreach (DataRow row in Query(instanceName, sql, parms).Tables[0].Rows)
            {
                T model = new T();
                foreach (PropertyInfo p in typeof(T).GetProperties())
                {
                    // A property with no matching column, or with a NULL value, keeps what the
                    // model's initializer gave it, e.g. "" for the models' string properties.
                    if (row.Table.Columns.Contains(p.Name) && row[p.Name] != DBNull.Value)
                    {
                        // Convert.ChangeType converts the column value to the property type, e.g.
                        // an int column into a long property. A Nullable property type makes it
                        // throw.
                        p.SetValue(model, Convert.ChangeType(row[p.Name], p.PropertyType), null);
                    }
                }
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 第一行，没有时为 null
        /// </summary>
        public static T GetModel<T>(string instanceName, string sql, params SqlParameter[] parms) where T : class, new()
        {
            // Every matching row is read and mapped before the first one is taken.
            return GetList<T>(instanceName, sql, parms).FirstOrDefault();
        }

        private static SqlParameter[] Parameters(object model, IEnumerable<PropertyInfo> props)
        {
            // Each property becomes the parameter @Name. A null value is sent as DBNull, so its
            // column is set to NULL.
            return props.Select(p => new SqlParameter("@" + p.Name, p.GetValue(model, null) ?? DBNull.Value)).ToArray();
        }

        /// <summary>
        /// 插入实体的各属性（标识列 id 除外）
        /// </summary>
        public static int Insert(string instanceName, string table, object model)
        {
            // Every public property except id becomes a column, so property names must match the
            // table's column names.
            PropertyInfo[] props = model.GetType().GetProperties().Where(p => p.Name != "id").ToArray();
            // e.g. a model with id, siteid and types gives "insert into t (siteid,types) values
            // (@siteid,@types)".
            string sql = "insert into " + table + " (" + string.Join(",", props.Select(p => p.Name)) + ") values ("
                + string.Join(",", props.Select(p => "@" + p.Name)) + ")";
            return ExecuteSql(instanceName, sql, Parameters(model, props));
        }

        /// <summary>
        /// 按 keys 列更新实体的其余属性（标识列 id 不更新）
        /// </summary>
        public static int Update(string instanceName, string table, object model, params string[] keys)
        {
            // id stays in only when it is a key. Key properties are kept in props so their
            // parameters exist for the where clause.
            PropertyInfo[] props = model.GetType().GetProperties().Where(p => p.Name != "id" || keys.Contains("id")).ToArray();
            // e.g. keys siteid and types on a model with id, siteid, types and config give "update
            // t set config=@config where siteid=@siteid and types=@types". With no keys, the where
            // is empty and the statement fails.
            string sql = "update " + table + " set "
                + string.Join(",", props.Where(p => !keys.Contains(p.Name)).Select(p => p.Name + "=@" + p.Name))
                + " where " + string.Join(" and ", keys.Select(k => k + "=@" + k));
            return ExecuteSql(instanceName, sql, Parameters(model, props));
        }

        /// <summary>
        /// 分页列表：orderType 1 为降序，0 为升序
        /// </summary>
        public static DataSet GetPage(string instanceName, string table, int pageSize, int pageIndex, string strWhere, string fields, string orderColumn, int orderType)
        {
            // The inner query numbers every matching row in orderColumn order, and the outer query
            // keeps the numbers from @first to @last.
            string sql = "select * from (select ROW_NUMBER() OVER (ORDER BY " + orderColumn + (orderType == 1 ? " desc" : " asc")
                + ") as rownum, " + (fields == "" ? "*" : fields) + " from " + table + " where " + strWhere
                + ") t where rownum between @first and @last order by rownum";
            // A pageIndex below 1 counts as 1, and the long cast keeps the product from
            // overflowing int. E.g. pageIndex 3 with pageSize 10 gives first 21 and last 30.
            long first = (long)(Math.Max(pageIndex, 1) - 1) * pageSize + 1;
            return Query(instanceName, sql, new SqlParameter("@first", first), new SqlParameter("@last", first + pageSize - 1));
        }
    }
}
