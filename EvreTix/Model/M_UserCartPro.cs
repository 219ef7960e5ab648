namespace EvreTix.Model
{
    /// <summary>
    /// 会员店铺购物车商品：与购物车商品同样的成员
    /// </summary>
    public class M_UserCartPro : M_CartPro
    {
    }
}
