/*
 * Works like B_Cart but on UserCart, whose key column is the lower-case id: FindCartno matches
 * Cartid, GetCartByid gives an empty M_UserCart when none matches, and Update writes every
 * property but id.
 */
using System.Data;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员店铺购物车
    /// </summary>
    public class B_UserCart
    {
        /// <summary>
        /// 编号为 cartno（Shopby Cookie 的 OrderNo）的购物车
        /// </summary>
        public DataTable FindCartno(string cartno)
        {
            return SqlHelper.Select("UserCart", "Cartid", cartno);
        }

        public M_UserCart GetCartByid(int id)
        {
            return SqlHelper.ToModel<M_UserCart>(SqlHelper.Select("UserCart", "id", id)) ?? new M_UserCart();
        }

        public bool Update(M_UserCart model)
        {
            return SqlHelper.Update("UserCart", "id", model);
        }
    }
}
