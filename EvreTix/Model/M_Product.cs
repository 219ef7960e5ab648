/*
 * Holds one Product row read by B_Product; several fields are small codes or delimited lists that
 * price a cart line, such as ProClass, Rateset, Quota and the price lists.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 商品
    /// </summary>
    public class M_Product
    {
        public int ID { get; set; }
        public int ModelID { get; set; }
        /// <summary>1、2：用钱购买的商品；3：用积分兑换的商品</summary>
        public int ProClass { get; set; }
        public double PointVal { get; set; }
        /// <summary>限购数量，-1 为不限</summary>
        public int Quota { get; set; }
        /// <summary>最低购买数量，-1 为不限</summary>
        public int DownQuota { get; set; }
        public int Wholesales { get; set; }
        /// <summary>批发价：数量|价格,数量|价格,数量|价格</summary>
        public string Wholesalesinfo { get; set; }
        public int Recommend { get; set; }
        /// <summary>1：按 Rate 打折；3：按 Rate 加价；2、4：不变</summary>
        public int Rateset { get; set; }
        /// <summary>
        /// Rate is a percent of the line: with Rate 10 the tests expect 200 to become 220 under
        /// Rateset 3, and 270 to become 243 under Rateset 1.
        /// </summary>
        public double Rate { get; set; }
        /// <summary>优惠时段：开始日期|结束日期</summary>
        public string FestPeriod { get; set; }
        public double LinPrice { get; set; }
        /// <summary>
        /// Price within FestPeriod; the tests expect 80 instead of LinPrice 100 when today lies
        /// inside the period.
        /// </summary>
        public double FestlPrice { get; set; }
        public int bookDay { get; set; }
        public double BookPrice { get; set; }
        /// <summary>会员价：UserType 为 0 时一个价格，否则 会员组ID|价格,会员组ID|价格…</summary>
        public string UserPrice { get; set; }
        public int UserType { get; set; }
    }
}
