/*
 * Holds one Cart row; SqlHelper fills it by column name and B_Cart.Update writes every property
 * but ID back, so each property must name a Cart column.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 购物车
    /// </summary>
    public class M_Cart
    {
        public int ID { get; set; }
        /// <summary>购物车编号，即 Shopby Cookie 的 OrderNo</summary>
        public string Cartid { get; set; }
        public int userid { get; set; }
        public string Username { get; set; }
        public DateTime Addtime { get; set; }
        public string Getip { get; set; }
        public int Pronum { get; set; }
        public double AllMoney { get; set; }
        public double AllIntegral { get; set; }
    }
}
