/*
 * Reads one UserProduct row by ID into M_UserProduct; callers get null, not an empty entity, when
 * none matches.
 */
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员店铺商品
    /// </summary>
    public class B_UserProduct
    {
        /// <summary>
        /// 按ID读取会员店铺商品，没有时返回 null
        /// </summary>
        public M_UserProduct GetproductByid(int id)
        {
            return SqlHelper.ToModel<M_UserProduct>(SqlHelper.Select("UserProduct", "ID", id));
        }
    }
}
