using System.Data;

namespace EvreTix.BLL
{
    /// <summary>
    /// 优惠方案
    /// </summary>
    public class B_Scheme
    {
        /// <summary>
        /// 绑定到商品ID或模型ID为 id 的方案
        /// </summary>
        public DataTable GetID(string id)
        {
            return SqlHelper.Select("Scheme", "BindID", id);
        }
    }
}
