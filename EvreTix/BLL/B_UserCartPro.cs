/*
 * Reads and saves UserCartPro lines the way B_CartPro handles CartPro, using M_UserCartPro, which
 * carries M_CartPro's properties; GetCartProCartID returns every line of one cart.
 */
using System.Data;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员店铺购物车商品
    /// </summary>
    public class B_UserCartPro
    {
        /// <summary>
        /// 按ID读取购物车商品，没有时返回空的实体
        /// </summary>
        public M_UserCartPro GetCartProByid(int id)
        {
            return SqlHelper.ToModel<M_UserCartPro>(SqlHelper.Select("UserCartPro", "ID", id)) ?? new M_UserCartPro();
        }

        /// <summary>
        /// 保存数量、实价和金额
        /// </summary>
        public bool Update(M_UserCartPro model)
        {
            // Only quantity, unit price and line total are written; CartID and ProID stay as
            // stored.
            return SqlHelper.Update("UserCartPro", "ID", model, "Pronum", "Shijia", "AllMoney");
        }

        /// <summary>
        /// 一个购物车的全部商品
        /// </summary>
        public DataTable GetCartProCartID(int cartId)
        {
            return SqlHelper.Select("UserCartPro", "CartID", cartId);
        }
    }
}
