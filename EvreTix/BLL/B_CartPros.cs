/*
 * Reads the lines of one cart, optionally only those whose product has a given ProClass, and
 * totals their AllMoney in SQL; each call runs its own query.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;
using MySqlConnector;

namespace EvreTix.BLL
{
    /// <summary>
    /// 一个购物车的全部商品
    /// </summary>
    public class B_CartPros
    {
        public DataTable GetCartProCartID(int cartId)
        {
            return SqlHelper.Select("CartPro", "CartID", cartId);
        }

        /// <summary>
        /// 购物车中 ProClass 为 proClass 的商品
        /// </summary>
        public DataTable GetCartProCartID(int cartId, int proClass)
        {
            // The join to Product only filters on the product's class; c.* keeps just CartPro's
            // columns in the result.
            return SqlHelper.ExecuteTable("SELECT c.* FROM CartPro c JOIN Product p ON p.ID=c.ProID WHERE c.CartID=@CartID AND p.ProClass=@ProClass",
                new MySqlParameter("@CartID", cartId), new MySqlParameter("@ProClass", proClass));
        }

        /// <summary>
        /// 购物车商品金额的合计
        /// </summary>
        public double GetSumAllMoney(M_CartPros model)
        {
            // SUM over a cart with no lines yields one row holding NULL, which CDouble turns into
            // 0.
            DataTable table = SqlHelper.ExecuteTable("SELECT SUM(AllMoney) FROM CartPro WHERE CartID=@CartID", new MySqlParameter("@CartID", model.CartID));
            return DataConverter.CDouble(table.Rows[0][0]);
        }
    }
}
