/*
 * Reads and saves CartPro lines through SqlHelper, either mapping one row onto M_CartPro or
 * returning raw rows for a caller's own condition.
 */
using System.Data;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 购物车商品
    /// </summary>
    public class B_CartPro
    {
        /// <summary>
        /// 按ID读取购物车商品，没有时返回空的实体
        /// </summary>
        public M_CartPro GetCartProByid(int id)
        {
            return SqlHelper.ToModel<M_CartPro>(SqlHelper.Select("CartPro", "ID", id)) ?? new M_CartPro();
        }

        /// <summary>
        /// 保存数量、实价和金额
        /// </summary>
        public bool Update(M_CartPro model)
        {
            // Only these three columns are written, so the line's CartID and ProID stay as stored.
            return SqlHelper.Update("CartPro", "ID", model, "Pronum", "Shijia", "AllMoney");
        }

        /// <summary>
        /// 按条件 where 读取购物车商品，order 不为空时按它排序
        /// </summary>
        public DataTable Sel(string where, string order)
        {
            // An empty or null order leaves out ORDER BY.
            return SqlHelper.ExecuteTable("SELECT * FROM CartPro WHERE " + where + (string.IsNullOrEmpty(order) ? "" : " ORDER BY " + order));
        }
    }
}
