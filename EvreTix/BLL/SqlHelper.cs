/*
 * Runs the BLL classes' MySQL queries, each on a new connection built from the EvreTix connection
 * string. Select and Update put table, column and property names into the SQL text and every value
 * into a parameter. Update and ToModel pair a model's public properties with columns by name,
 * through reflection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MySqlConnector;

namespace EvreTix.BLL
{
    /// <summary>
    /// 数据库访问：web.config 的连接字符串 EvreTix，值一律作为参数传入
    /// </summary>
    internal static class SqlHelper
    {
        private static MySqlConnection Connect()
        {
            return new MySqlConnection(ConfigurationManager.ConnectionStrings["EvreTix"].ConnectionString);
        }

        public static DataTable ExecuteTable(string sql, params MySqlParameter[] parameters)
        {
            using (MySqlConnection conn = Connect())
            using (MySqlCommand cmd = new MySqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                DataTable table = new DataTable();
                // Fill opens the closed connection and closes it again, so unlike Update this
                // method needs no Open call.
                new MySqlDataAdapter(cmd).Fill(table);
                return table;
            }
        }

        /// <summary>
        /// table 中 column 等于 value 的行
        /// </summary>
        public static DataTable Select(string table, string column, object value)
        {
            return ExecuteTable("SELECT * FROM " + table + " WHERE " + column + "=@value", new MySqlParameter("@value", value));
        }

        /// <summary>
        /// 保存 model 中列出的成员（没有列出时为除主键外的全部成员）到主键为 key 的行
        /// </summary>
        public static bool Update(string table, string key, object model, params string[] columns)
        {
            Type type = model.GetType();
            if (columns.Length == 0)
            {
                // With no columns listed, every public property except the key is written; the
                // comparison is case-sensitive, so key must be spelled exactly as the property is.
                columns = type.GetProperties().Select(p => p.Name).Where(n => n != key).ToArray();
            }
            // For example, table CartPro, key ID and columns Pronum, Shijia give UPDATE CartPro
            // SET Pronum=@Pronum,Shijia=@Shijia WHERE ID=@ID.
            string sql = "UPDATE " + table + " SET " + string.Join(",", columns.Select(c => c + "=@" + c)) + " WHERE " + key + "=@" + key;
            // The key is added after the columns so that @ID gets a value too; each name must be a
            // property of the model's type.
            MySqlParameter[] parameters = columns.Concat(new[] { key }).Select(c => new MySqlParameter("@" + c, type.GetProperty(c).GetValue(model))).ToArray();
            using (MySqlConnection conn = Connect())
            using (MySqlCommand cmd = new MySqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// 第一行转为实体，每个成员取同名的列；没有行时返回 null
        /// </summary>
        public static T ToModel<T>(DataTable table) where T : class, new()
        {
            if (table.Rows.Count == 0)
            {
                return null;
            }
            T model = new T();
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                // A missing column or a NULL leaves the property at its default, for example 0 for
                // an int.
                if (table.Columns.Contains(p.Name) && table.Rows[0][p.Name] != DBNull.Value)
                {
                    p.SetValue(model, Convert.ChangeType(table.Rows[0][p.Name], p.PropertyType, CultureInfo.InvariantCulture));
                }
            }
            return model;
        }
    }
}
