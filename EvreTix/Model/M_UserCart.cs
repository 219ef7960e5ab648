/*
 * Holds one UserCart row, like M_Cart without AllIntegral; its key is the lower-case id, which
 * B_UserCart.Update leaves out.
 */
using System;

namespace EvreTix.Model
{
    /// <summary>
    /// 会员店铺购物车
    /// </summary>
    public class M_UserCart
    {
        public int id { get; set; }
        public string Cartid { get; set; }
        public int Userid { get; set; }
        public string Username { get; set; }
        public DateTime Addtime { get; set; }
        public string Getip { get; set; }
        public int Pronum { get; set; }
        public double AllMoney { get; set; }
    }
}
