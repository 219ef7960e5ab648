using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 商品
    /// </summary>
    public class B_Product
    {
        /// <summary>
        /// 按ID读取商品，没有时返回 null
        /// </summary>
        public M_Product GetproductByid(int id)
        {
            return SqlHelper.ToModel<M_Product>(SqlHelper.Select("Product", "ID", id));
        }
    }
}
