/*
 * Finds the tiers a quantity reaches, with SINum at most num and the smallest SIAgio first: tiers
 * 2|90 and 5|85 give 85 then 90 for num 5, and none for num 1.
 */
using System.Data;
using MySqlConnector;

namespace EvreTix.BLL
{
    /// <summary>
    /// 优惠方案的档次
    /// </summary>
    public class B_SchemeInfo
    {
        /// <summary>
        /// 方案中数量 num 达到的档次，折扣最大的在前
        /// </summary>
        public DataTable SelectAgioList(string schemeId, int num)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM SchemeInfo WHERE SchemeID=@SchemeID AND SINum<=@num ORDER BY SIAgio",
                new MySqlParameter("@SchemeID", schemeId), new MySqlParameter("@num", num));
        }
    }
}
