namespace EvreTix.Model
{
    /// <summary>
    /// 一个购物车的全部商品
    /// </summary>
    public class M_CartPros
    {
        public int CartID { get; set; }
    }
}
