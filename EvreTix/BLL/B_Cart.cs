/*
 * Reads and saves Cart rows through SqlHelper: FindCartno returns the rows whose Cartid matches,
 * GetCartByid gives an empty M_Cart when no ID matches, and Update writes every property but ID.
 */
using System.Data;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 购物车
    /// </summary>
    public class B_Cart
    {
        /// <summary>
        /// 编号为 cartno（Shopby Cookie 的 OrderNo）的购物车
        /// </summary>
        public DataTable FindCartno(string cartno)
        {
            return SqlHelper.Select("Cart", "Cartid", cartno);
        }

        public M_Cart GetCartByid(int id)
        {
            return SqlHelper.ToModel<M_Cart>(SqlHelper.Select("Cart", "ID", id)) ?? new M_Cart();
        }

        public bool Update(M_Cart model)
        {
            return SqlHelper.Update("Cart", "ID", model);
        }
    }
}
