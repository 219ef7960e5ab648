/*
 * Checks login by querying Users for the row whose UserName and UserPwd equal the UserState
 * cookie's subkeys; CheckLogin and GetLogin each run that query anew, and GetLogin maps its first
 * row.
 */
using System.Data;
using System.Web;
using EvreTix.Model;
using MySqlConnector;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员登录：登录的浏览器带着 Cookie UserState（UserName 和 UserPwd，即会员表中的用户名和密码散列）
    /// </summary>
    public class B_User
    {
        public bool CheckLogin()
        {
            return LoginUser().Rows.Count > 0;
        }

        /// <summary>
        /// 登录的会员；未登录时为空的实体
        /// </summary>
        public M_UserInfo GetLogin()
        {
            return SqlHelper.ToModel<M_UserInfo>(LoginUser()) ?? new M_UserInfo();
        }

        private DataTable LoginUser()
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies["UserState"];
            // Without the cookie no query runs, so CheckLogin gives false and GetLogin gives a new
            // M_UserInfo with GroupID 0.
            if (cookie == null)
            {
                return new DataTable();
            }
            return SqlHelper.ExecuteTable("SELECT * FROM Users WHERE UserName=@UserName AND UserPwd=@UserPwd",
                new MySqlParameter("@UserName", cookie["UserName"]), new MySqlParameter("@UserPwd", cookie["UserPwd"]));
        }
    }
}
