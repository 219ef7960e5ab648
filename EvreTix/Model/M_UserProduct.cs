/*
 * Holds one UserProduct row with M_Product's pricing fields but no class, points, model or
 * recommend fields; Rate and LinPrice are decimal here rather than double, and SqlHelper.ToModel
 * converts each column to the property's type.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 会员店铺商品
    /// </summary>
    public class M_UserProduct
    {
        public int ID { get; set; }
        public int Quota { get; set; }
        public int DownQuota { get; set; }
        public int Wholesales { get; set; }
        /// <summary>批发价：数量|价格,数量|价格,数量|价格</summary>
        public string Wholesalesinfo { get; set; }
        public int Rateset { get; set; }
        public decimal Rate { get; set; }
        public string FestPeriod { get; set; }
        public decimal LinPrice { get; set; }
        public double FestlPrice { get; set; }
        public int bookDay { get; set; }
        public double BookPrice { get; set; }
        public string UserPrice { get; set; }
        public int UserType { get; set; }
    }
}
