using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MySqlConnector;

namespace EvreTix.Tests
{
    /// <summary>The served site, as a browser's script calls it.</summary>
    public static class Site
    {
        public static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("EVRETIX_URL") ?? "http://127.0.0.1:8080/")
        };

        /// <summary>The hidden inputs of a page, by id.</summary>
        public static Dictionary<string, string> HiddenFields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "id=\"(\\w+)\" type=\"hidden\" value=\"([^\"]*)\""))
                fields[m.Groups[1].Value] = m.Groups[2].Value;
            return fields;
        }

        /// <summary>UpdateShopCar.aspx?query with the Shopby cookie of cart orderNo, and the login cookie where given.</summary>
        public static async Task<string> Cart(string query, string orderNo, string login = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "UpdateShopCar.aspx?" + query);
            request.Headers.Add("Cookie", "Shopby=OrderNo=" + orderNo + (login == null ? "" : "; UserState=" + login));
            HttpResponseMessage response = await Http.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }

    /// <summary>The site's database, for the rows that a test sets up and reads back.</summary>
    public static class Db
    {
        private static readonly string Connection = Environment.GetEnvironmentVariable("EVRETIX_DB")
            ?? "Server=localhost;Database=evretix;User ID=evretix;Password=evretix";

        /// <summary>Runs sql with the values as @0, @1 …; returns the id that it inserted, if any.</summary>
        public static int Run(string sql, params object[] values)
        {
            using var conn = new MySqlConnection(Connection);
            using MySqlCommand cmd = Command(conn, sql + "; SELECT LAST_INSERT_ID()", values);
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>The first row that sql selects, its values joined by '|'.</summary>
        public static string Row(string sql, params object[] values)
        {
            using var conn = new MySqlConnection(Connection);
            using MySqlCommand cmd = Command(conn, sql, values);
            using MySqlDataReader reader = cmd.ExecuteReader();
            reader.Read();
            return string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i))));
        }

        private static MySqlCommand Command(MySqlConnection conn, string sql, object[] values)
        {
            conn.Open();
            var cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@" + i, values[i]);
            return cmd;
        }

        /// <summary>A new cart (Cart, or UserCart for the member shop); its number comes out as orderNo.</summary>
        public static int NewCart(string table, out string orderNo)
        {
            orderNo = Guid.NewGuid().ToString("N");
            return Run("INSERT INTO " + table + " (Cartid) VALUES (@0)", orderNo);
        }
    }
}
