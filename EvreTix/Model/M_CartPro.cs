/*
 * Holds one line of a cart; M_UserCartPro inherits these properties for the member shop's lines.
 */
namespace EvreTix.Model
{
    /// <summary>
    /// 购物车商品
    /// </summary>
    public class M_CartPro
    {
        public int ID { get; set; }
        public int CartID { get; set; }
        public int ProID { get; set; }
        public int Pronum { get; set; }
        public double Shijia { get; set; }
        public double AllMoney { get; set; }
    }
}
