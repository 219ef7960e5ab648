namespace EvreTix.Model
{
    /// <summary>
    /// 登录的会员
    /// </summary>
    public class M_UserInfo
    {
        public int GroupID { get; set; }
    }
}
