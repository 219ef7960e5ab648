using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;


public partial class ShopCart_UpdateShopCar : System.Web.UI.Page
{
    public ShopCart_UpdateShopCar()
    {
    }

    protected B_Product bll = new B_Product();
    protected B_User buser = new B_User();
    protected B_CartPro Cll = new B_CartPro();
    protected B_Cart ACl = new B_Cart();
    protected B_CartPros bpro = new B_CartPros();
    protected XmlDocument objXmlDoc = new XmlDocument();
    protected DataSet fileset = new DataSet();
    protected B_UserProduct ubll = new B_UserProduct();
    protected B_UserCartPro uCll = new B_UserCartPro();
    protected B_UserCart uACl = new B_UserCart();
    protected string filename;
    protected DataTable infotable;
    protected M_CartPros M_CPs = new M_CartPros();
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request.QueryString["menu"];
        int ue = 0, ul = 0, ur = 0; string postfree = "";
        if (!string.IsNullOrEmpty(action) && action == "update")
        {
            #region 普通会员修改
            int cid = DataConverter.CLng(Request.QueryString["cid"]);
            int num = DataConverter.CLng(Request.QueryString["num"]);
            string OrderNo = System.Web.HttpContext.Current.Request.Cookies["Shopby"]?["OrderNo"]?.ToString();

            DataTable dt = this.ACl.FondCartno(OrderNo);
            if (dt.Rows.Count > 0)
            {
                int Idd = DataConverter.CLng(dt.Rows[0]["id"]);
                M_CartPro CarProModel = this.Cll.GetCartProByid(cid);
                M_Product proModel = this.bll.GetproductByid(CarProModel.ProID);

                string prolist = Request.QueryString["prolist"];  
                if (proModel != null && CarProModel.CartID == Idd)
                {
                    //商品页立即购买，新加商品，价格计算
                    double rate = 0, shijia = 0, wPro1 = 0, wPro2 = 0, wPro3 = 0;
                    int TPcount = num;
                    #region 计算价格

                    shijia = GetShiPrice(proModel.ID.ToString());
                    if (proModel.ProClass == 3)
                    {
                        shijia = proModel.PointVal;
                    }
                    if (proModel == null || prolist == null || prolist.Trim() == "")
                    {
                        if (proModel.Quota < num && proModel.Quota != -1)
                        {
                            if (proModel.Quota != -1)
                            {
                                TPcount = proModel.Quota;
                            }
                        }
                        else if (proModel.DownQuota > num)
                        {
                            if (proModel.DownQuota != -1)
                            {
                                TPcount = proModel.DownQuota;
                            }
                        }
                        int Wholesales = proModel.Wholesales;
                        string Wholesalesinfo = proModel.Wholesalesinfo;
                        string[] wi = Wholesalesinfo.Split(',');

                        string wnum = "", wpri = "", wdis = "";
                        if (wi != null && wi.Length > 0)
                        {
                            wnum = wi[0];
                        }
                        if (wi != null && wi.Length > 1)
                        {
                            wpri = wi[1];
                        }
                        if (wi != null && wi.Length > 2)
                        {
                            wdis = wi[2];
                        }

                        string[] Nums = wnum.Split('|');
                        string[] Pris = wpri.Split('|');
                        string[] DisCounts = wdis.Split('|');
                        if (Nums != null && Nums.Length > 0)
                        {
                            wPro1 = DataConverter.CDouble(Nums[0]);
                        }
                        if (Pris != null && Pris.Length > 0)
                        {
                            wPro2 = DataConverter.CDouble(Pris[0]);
                        }
                        if (DisCounts != null && DisCounts.Length > 0)
                        {
                            wPro3 = DataConverter.CDouble(DisCounts[0]);
                        }
                        if (Wholesales == 1)
                        {
                            if (TPcount < wPro3)
                            {
                                if (TPcount < wPro2)
                                {
                                    if (TPcount < wPro1)
                                    {
                                        shijia = DataConverter.CDouble(shijia);
                                    }
                                    else
                                    {
                                        shijia = DataConverter.CDouble(Nums[1]);
                                    }
                                }
                                else
                                {
                                    shijia = DataConverter.CDouble(Pris[1]);
                                }
                            }
                            else
                            {
                                shijia = DataConverter.CDouble(DisCounts[1]);
                            }
                        }
                    }
                    else
                    {
                        shijia = 0;
                        if (prolist.IndexOf(",") > -1)
                        {
                            string[] proarry = prolist.Split(new string[] { ",", }, StringSplitOptions.None);
                            for (int i = 0; i < proarry.Length; i++)
                            {
                                shijia = shijia + GetShiPrice(proarry[i].ToString());
                            }
                        }
                        else
                        {
                            shijia = shijia + GetShiPrice(prolist);
                        }
                    }
                    string buy = shijia.ToString("0.00");
                    shijia = shijia - (shijia * (proModel.Recommend / 100d));

                    double tmoney = (shijia * TPcount);
                    int Rateset = proModel.Rateset;
                    double Rate = proModel.Rate;
                    switch (Rateset)
                    {
                        case 1: rate = tmoney - (tmoney * (Rate / 100)); break;
                        case 2: rate = tmoney; break;
                        case 3: rate = tmoney + (tmoney * (Rate / 100)); break;
                        case 4: rate = tmoney; break;
                        default: break;
                    }
                    #endregion
                    CarProModel.Pronum = TPcount;
                    CarProModel.Shijia = DataConverter.CDouble(shijia);
                    CarProModel.AllMoney = DataConverter.CDouble(rate);
                    M_CPs.CartID = CarProModel.CartID;
                    int newcartid = CarProModel.CartID;
                    Cll.Update(CarProModel);
                    bpro.GetSumAllMoney(M_CPs);
                    M_Cart oldCartModel = this.ACl.GetCartByid(newcartid);
                    DataTable chanp = bpro.GetCartProCartID(Idd);

                    M_Cart newCartModel = new M_Cart();

                    if (chanp != null)
                    {
                        #region 重新计算金额件数及整单积分和购物车更新

                        DataTable dtcp = bpro.GetCartProCartID(Idd, 3);
                        double allintegral = 0;
                        foreach (DataRow dr in dtcp.Rows)
                        {
                            allintegral += DataConverter.CDouble(dr["AllMoney"].ToString());
                        }

                        foreach (DataRow Mydr in chanp.Rows)
                        {
                            newCartModel.Pronum += DataConverter.CLng(Mydr["Pronum"].ToString());
                            newCartModel.AllMoney += DataConverter.CDouble(Mydr["AllMoney"].ToString());
                        }

                        newCartModel.ID = oldCartModel.ID;
                        newCartModel.Username = oldCartModel.Username;
                        newCartModel.Cartid = oldCartModel.Cartid;
                        newCartModel.userid = oldCartModel.userid;
                        newCartModel.Addtime = oldCartModel.Addtime;
                        newCartModel.Getip = this.getIP();

                        newCartModel.AllIntegral = allintegral;
                        this.ACl.Update(newCartModel);
                        double newrate = DataConverter.CDouble(proModel.Rate);
                        double newradio = 0.01;
                        double newrateprice = Math.Round((CarProModel.Shijia * CarProModel.Pronum + (CarProModel.Shijia * CarProModel.Pronum) * newrate * newradio), 2);
                        if (proModel.ProClass == 3)
                        {
                            newrateprice = CarProModel.Shijia * CarProModel.Pronum;
                        }
                        double schemenum = double.Parse(getproscheme(CarProModel.ID.ToString()));
                        if (schemenum > 0)
                        {
                            newrateprice = newrateprice * schemenum * 0.1;
                        }
                        string newmovenyequipmoney = newrateprice.ToString();
                        if (newmovenyequipmoney.IndexOf(".") == -1) { newmovenyequipmoney = newmovenyequipmoney + ".00"; }
                        if (dt.Rows.Count >= 1)
                        {
                            //计算快递费用
                            DataTable dtt = this.Cll.Sel("CartID=" + Idd, "");

                            for (int k = 0; k <= dtt.Rows.Count - 1; k++)
                            {
                                if (dtt.Rows[k]["FarePrice"].ToString() != "")
                                {
                                    string Wholesale = dtt.Rows[k]["FarePrice"].ToString();
                                    string[] vlPri = Wholesale.Split(',');
                                    string[] Pps = vlPri[0].Split('|');
                                    string[] Pps1 = vlPri[1].Split('|');
                                    string[] Pps2 = vlPri[2].Split('|');
                                    if (ue < Convert.ToInt32(Pps[1]))
                                    {
                                        ue = Convert.ToInt32(Pps[1]);
                                    }
                                    if (ul < Convert.ToInt32(Pps1[1]))
                                    {
                                        ul = Convert.ToInt32(Pps1[1]);
                                    }
                                    if (ur < Convert.ToInt32(Pps2[1]))
                                    {
                                        ur = Convert.ToInt32(Pps2[1]);
                                    }
                                }
                            }
                        }
                        XmlDocument myxmldoc; myxmldoc = new XmlDocument(); string mypath = Server.MapPath("/config/FreePost.xml"); myxmldoc.Load(mypath);
                        XmlNode myxmlXMLNode = myxmldoc.SelectSingleNode("FreePostConfig/FreeShop");
                        int mynum = DataConverter.CLng(myxmlXMLNode.Attributes["num"].Value);
                        //购物车表 读取每个产品数量
                        int aa = 0;
                        if (mynum >= 1)
                        {
                            B_CartPro mycart = new B_CartPro();
                            System.Data.DataTable mydt = new System.Data.DataTable();
                            mydt = mycart.Sel("CartID=" + Idd, "");
                            for (int i = 0; i < mydt.Rows.Count; i++)
                            {
                                aa += DataConverter.CLng((mydt.Rows[i]["ProNum"]));
                            }
                            //数量to大于设置参数 则免邮费
                            if (mydt.Rows.Count >= mynum || aa >= mynum)
                            {
                                ue = 0;
                                ul = 0;
                                ur = 0;
                            }
                        }
                        if (ue + ul + ur == 0)
                        {
                            postfree = (ue + ul + ur).ToString();
                        }
                        else
                        {
                            postfree = postfree + ue + "$" + ul + "$" + ur;
                        }

                        Response.Write(newCartModel.AllMoney.ToString("0.00") + "|" + newmovenyequipmoney + "|" + buy + "|" + TPcount + "|" + allintegral.ToString("0.00") + "|" + postfree);
                        #endregion
                    }
                }
            }
            #endregion
        }
        else if (!string.IsNullOrEmpty(action) && action == "shopcar")
        {
            #region 购物车修改
            int cid = DataConverter.CLng(Request.QueryString["cid"]);
            int num = DataConverter.CLng(Request.QueryString["num"]);
            string OrderNo = System.Web.HttpContext.Current.Request.Cookies["Shopby"]?["OrderNo"]?.ToString();

            DataTable dt = this.ACl.FondCartno(OrderNo);
            if (dt.Rows.Count > 0)
            {
                int Idd = DataConverter.CLng(dt.Rows[0]["id"]);
                M_CartPro CarProModel = this.Cll.GetCartProByid(cid);
                M_Product proModel = this.bll.GetproductByid(CarProModel.ProID);

                if (proModel != null && CarProModel.CartID == Idd)
                {
                    //商品页立即购买，新加商品，价格计算
                    double shijia = 0;
                    int TPcount = num;
                    #region 计算价格
                    shijia = GetShiPrice(proModel.ID.ToString());
                    if (proModel.ProClass == 3)
                    {
                        shijia = proModel.PointVal;
                    }
                    shijia = shijia - (shijia * (proModel.Recommend / 100d));
                    double tmoney = (shijia * TPcount);
                    int Rateset = proModel.Rateset;
                    double Rate = proModel.Rate;
                    double rate = 0;
                    switch (Rateset)
                    {
                        case 1: rate = tmoney - (tmoney * (Rate / 100)); break;
                        case 2: rate = tmoney; break;
                        case 3: rate = tmoney + (tmoney * (Rate / 100)); break;
                        case 4: rate = tmoney; break;
                        default: break;
                    }
                    CarProModel.Pronum = DataConverter.CLng(num);
                    CarProModel.Shijia = DataConverter.CDouble(shijia);
                    CarProModel.AllMoney = DataConverter.CDouble(rate);
                    int newcartid = CarProModel.CartID;
                    Cll.Update(CarProModel);
                    #endregion
                    M_Cart oldCartModel = this.ACl.GetCartByid(newcartid);

                    DataTable chanp = bpro.GetCartProCartID(Idd, 1);
                    DataTable chanp2 = bpro.GetCartProCartID(Idd, 2);
                    DataTable dtcp = bpro.GetCartProCartID(Idd, 3);
                    
                    if (chanp != null)
                    {
                        #region 重新计算金额件数及整单积分和购物车更新
                        int cnums = 0, cnums2 = 0, cnums3 = 0;
                        //购物车中商品总数量
                        double allmoneys = 0, cmoney = 0, allmoneys2 = 0, allintegral = 0;

                        foreach (DataRow Mydr in chanp.Rows)
                        {
                            cnums += DataConverter.CLng(Mydr["Pronum"].ToString());
                            cmoney += DataConverter.CDouble(Mydr["AllMoney"].ToString());
                        }

                        foreach (DataRow Mydr2 in chanp2.Rows)
                        {
                            cnums2 += DataConverter.CLng(Mydr2["Pronum"].ToString());
                            allmoneys2 += DataConverter.CDouble(Mydr2["AllMoney"].ToString());
                        }
                        allmoneys = cmoney + allmoneys2;
                        foreach (DataRow Mydr3 in dtcp.Rows)
                        {
                            cnums3 += DataConverter.CLng(Mydr3["Pronum"].ToString());
                            allintegral += DataConverter.CDouble(Mydr3["AllMoney"].ToString());
                        }

                        M_Cart newCartModel = new M_Cart();
                        newCartModel.ID = oldCartModel.ID;
                        newCartModel.Username = oldCartModel.Username;
                        newCartModel.Cartid = oldCartModel.Cartid;
                        newCartModel.userid = oldCartModel.userid;
                        newCartModel.Addtime = oldCartModel.Addtime;
                        newCartModel.Getip = this.getIP();
                        newCartModel.AllMoney = allmoneys;
                        newCartModel.Pronum = cnums + cnums2;
                        newCartModel.AllIntegral = allintegral;
                        this.ACl.Update(newCartModel);
                        Response.Write(allmoneys.ToString("F2") + "|" + rate.ToString("F2") + "|" + allintegral.ToString("F2"));
                        #endregion
                    }
                }
            }
            #endregion
        }
        else if (!string.IsNullOrEmpty(action) && action == "usercart")
        {
            #region 检查,从会员购物车更新商品数量
            int cid = DataConverter.CLng(Request.QueryString["cid"]);
            int num = DataConverter.CLng(Request.QueryString["num"]);
            string OrderNo = System.Web.HttpContext.Current.Request.Cookies["Shopby"]?["OrderNo"]?.ToString();

            DataTable dt = this.uACl.FondCartno(OrderNo);
            if (dt.Rows.Count > 0)
            {
                int Idd = DataConverter.CLng(dt.Rows[0]["id"]);
                M_UserCartPro CarProModel = this.uCll.GetCartProByid(cid);
                M_UserProduct proModel = this.ubll.GetproductByid(CarProModel.ProID);
                
                if (proModel != null && CarProModel.CartID == Idd)
                {
                    //商品页立即购买，新加商品，价格计算
                    double wPro1 = 0, wPro2 = 0, wPro3 = 0;
                    int TPcount = 0;

                    if (proModel.Quota < num && proModel.Quota != -1)
                    {
                        TPcount = proModel.Quota;
                    }
                    else if (proModel.DownQuota > num)
                    {
                        TPcount = proModel.DownQuota;
                    }
                    else
                    {
                        TPcount = num;
                    }

                    decimal curpriceusergroup = 0;
                    decimal shijia = DataConverter.CDecimal(GetUserShiPrice(proModel.ID.ToString()));
                    int Wholesales = proModel.Wholesales;
                    string Wholesalesinfo = proModel.Wholesalesinfo;


                    string[] wi = Wholesalesinfo.Split(',');
                    string wnum = wi[0];//批发用户数量
                    string wpri = wi.Length > 1 ? wi[1] : "";//批发用户价格
                    string wdis = wi.Length > 2 ? wi[2] : "";//批发用户折扣
                    string[] Nums = wnum.Split('|');
                    string[] Pris = wpri.Split('|');
                    string[] DisCounts = wdis.Split('|');
                    wPro1 = DataConverter.CDouble(Nums[0]);
                    wPro2 = DataConverter.CDouble(Pris[0]);
                    wPro3 = DataConverter.CDouble(DisCounts[0]);

                    if (Wholesales == 1)
                    {
                        if (TPcount < wPro3)
                        {
                            if (TPcount < wPro2)
                            {
                                if (TPcount < wPro1)
                                {
                                    shijia = DataConverter.CDecimal(shijia);
                                }
                                else
                                {
                                    shijia = DataConverter.CDecimal(Nums[1]);
                                }
                            }
                            else
                            {
                                shijia = DataConverter.CDecimal(Pris[1]);
                            }
                        }
                        else
                        {
                            shijia = DataConverter.CDecimal(DisCounts[1]);
                        }
                    }
                    string buy = shijia.ToString("0.00");
                    decimal victuality = shijia * TPcount;
                    int Rateset = proModel.Rateset;
                    decimal Rate = proModel.Rate;
                    switch (Rateset)
                    {
                        case 1: curpriceusergroup = victuality - (victuality * (Rate / 100)); break;
                        case 2: curpriceusergroup = victuality; break;
                        case 3: curpriceusergroup = victuality + (victuality * (Rate / 100)); break;
                        case 4: curpriceusergroup = victuality; break;
                        default: break;
                    }
                    CarProModel.Pronum = DataConverter.CLng(TPcount);
                    CarProModel.AllMoney = DataConverter.CDouble(curpriceusergroup);
                    CarProModel.Shijia= DataConverter.CDouble(shijia);
                    int newcartid = CarProModel.CartID;
                    uCll.Update(CarProModel);
                    M_UserCart oldCartModel = this.uACl.GetCartByid(newcartid);
                    DataTable chanp = uCll.GetCartProCartID(Idd);
                 
                    if (chanp != null)
                    {
                        #region 重新计算金额件数及整单积分和购物车更新

                        int cnums = 0;
                        //购物车中商品总数量
                        double cmoney = 0;
                        //购物车中商品的总价格

                        foreach (DataRow Mydr in chanp.Rows)
                        {
                            cnums += DataConverter.CLng(Mydr["Pronum"].ToString());
                            cmoney += DataConverter.CDouble(Mydr["AllMoney"].ToString());
                        }

                        M_UserCart newCartModel = new M_UserCart();
                        newCartModel.id = oldCartModel.id;

                        newCartModel.Username = oldCartModel.Username;
                        newCartModel.Cartid = oldCartModel.Cartid;
                        newCartModel.Userid = oldCartModel.Userid;
                        newCartModel.Addtime = System.DateTime.Now;
                        newCartModel.Getip = this.getIP();

                        newCartModel.AllMoney = DataConverter.CDouble(cmoney);
                        newCartModel.Pronum = cnums;
                        this.uACl.Update(newCartModel);
                        Response.Write(cmoney.ToString("0.00") + "|" + CarProModel.AllMoney.ToString("0.00") + "|" + buy + "|" + TPcount);
                        #endregion
                    }
                }
            }
            #endregion
        }
    }
    #region getIP函数，或许客户端的真实IP
    public string getIP()
    {
        string result = String.Empty;
        result = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
        if (result == null || result == String.Empty)
        {
            result = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
        }
        if (result == null || result == String.Empty)
        {
            result = System.Web.HttpContext.Current.Request.UserHostAddress;
        }
        if (result == null || result == String.Empty)
        {
            return "0.0.0.0";
        }
        return result;
    }
    #endregion

    /// <summary>
    /// 购物车积分折扣
    /// </summary>
    /// <param name="cid"></param>
    /// <returns></returns>
    public string getproscheme(string cid)
    {
        int ids = DataConverter.CLng(cid);
        M_CartPro model = Cll.GetCartProByid(ids);
        M_Product Dal = bll.GetproductByid(model.ProID);
        EvreTix.BLL.B_Scheme s = new B_Scheme();
        EvreTix.BLL.B_SchemeInfo ss = new B_SchemeInfo();
        System.Data.DataTable cc = new System.Data.DataTable();
        int zhe = 0;
        System.Data.DataTable dt = s.GetID(Dal.ID.ToString());
        if (dt.Rows.Count > 0)
        {
            cc = ss.SelectAgioList(dt.Rows[0]["ID"].ToString(), model.Pronum);
        }
        else
        {
            dt = s.GetID(Dal.ModelID.ToString());
            if (dt.Rows.Count > 0)
            {
                cc = ss.SelectAgioList(dt.Rows[0]["ID"].ToString(), model.Pronum);
            }

        }
        if (cc.Rows.Count > 0)
        {
            zhe = DataConverter.CLng(cc.Rows[0]["SIAgio"].ToString());
        }
        return (zhe / 10d).ToString();
    }
    #region
    /// <summary>
    /// 结算为普通会员时的价格判断
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    private double GetShiPrice(string pid)
    {
        M_Product Dal = this.bll.GetproductByid(DataConverter.CLng(pid));
        double price = 0;
        if (Dal != null && Dal.ID > 0)
        {
            string[] r = Dal.FestPeriod.Split('|');
            price = Dal.LinPrice;
            if (r != null && r.Length > 1)
            {
                //如果处于优惠时段
                if (DataConverter.CDate(r[0]) <= DateTime.Now && DataConverter.CDate(r[1]) >= DateTime.Now && Dal.FestlPrice > 0)
                {
                    price = Dal.FestlPrice;
                }
                else//判断是否符合预订的优惠方式
                {
                    DateTime now = DateTime.Now;
                    if (now.AddDays(Dal.bookDay) >= DataConverter.CDate(r[0]))
                    {
                        if (DateTime.Now.AddDays(Dal.bookDay) <= DataConverter.CDate(r[1]) && Dal.BookPrice > 0)
                        {
                            price = Dal.BookPrice;
                            return price;
                        }
                    }
                    if (!string.IsNullOrEmpty(Dal.UserPrice) && this.buser.CheckLogin())
                    {
                        if (Dal.UserType == 0 && DataConverter.CDouble(Dal.UserPrice) > 0)
                        {
                            price = DataConverter.CDouble(Dal.UserPrice);
                        }
                        else
                        {
                            string[] ures = Dal.UserPrice.Split(',');
                            if (ures != null && ures.Length > 0)
                            {
                                for (int k = 0; k < ures.Length; k++)
                                {
                                    string[] kres = ures[k].Split('|');
                                    if (kres != null && kres.Length > 1)
                                    {
                                        if (DataConverter.CLng(kres[0]) == this.buser.GetLogin().GroupID)
                                        {
                                            if (DataConverter.CDouble(kres[1]) > 0)
                                            {
                                                price = DataConverter.CDouble(kres[1]);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                price = Dal.LinPrice;
                            }
                        }
                    }
                    else
                    {
                        price = Dal.LinPrice;
                    }
                }
            }
            else
            {
                price = Dal.LinPrice;
            }
        }

        return price;
    }
    #endregion

    #region
    /// <summary>
    /// 结算为会员时的价格判断
    /// </summary>
    /// <param name="pid"></param>
    /// <returns></returns>
    private double GetUserShiPrice(string pid)
    {
        M_UserProduct Dal = this.ubll.GetproductByid(DataConverter.CLng(pid));
        double price = 0;
        if (Dal != null && Dal.ID > 0)
        {
            string[] r = Dal.FestPeriod.Split('|');
            price = DataConverter.CDouble(Dal.LinPrice);
            if (r != null && r.Length > 1)
            {
                //如果处于优惠时段
                if (DataConverter.CDate(r[0]) <= DateTime.Now && DataConverter.CDate(r[1]) >= DateTime.Now && Dal.FestlPrice > 0)
                {
                    price = Dal.FestlPrice;
                }
                else//判断是否符合预订的优惠方式
                {
                    DateTime now = DateTime.Now;
                    if (now.AddDays(Dal.bookDay) >= DataConverter.CDate(r[0]))
                    {
                        if (DateTime.Now.AddDays(Dal.bookDay) <= DataConverter.CDate(r[1]) && Dal.BookPrice > 0)
                        {
                            price = Dal.BookPrice;
                            return price;
                        }
                    }
                    if (!string.IsNullOrEmpty(Dal.UserPrice) && this.buser.CheckLogin())
                    {
                        if (Dal.UserType == 0 && DataConverter.CDouble(Dal.UserPrice) > 0)
                        {
                            price = DataConverter.CDouble(Dal.UserPrice);
                        }
                        else
                        {
                            string[] ures = Dal.UserPrice.Split(',');
                            if (ures != null && ures.Length > 0)
                            {
                                for (int k = 0; k < ures.Length; k++)
                                {
                                    string[] kres = ures[k].Split('|');
                                    if (kres != null && kres.Length > 1)
                                    {
                                        if (DataConverter.CLng(kres[0]) == this.buser.GetLogin().GroupID)
                                        {
                                            if (DataConverter.CDouble(kres[1]) > 0)
                                            {
                                                price = DataConverter.CDouble(kres[1]);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                price = DataConverter.CDouble(Dal.LinPrice);
                            }
                        }
                    }
                    else
                    {
                        price = DataConverter.CDouble(Dal.LinPrice);
                    }
                }
            }
            else
            {
                price = DataConverter.CDouble(Dal.LinPrice);
            }
        }

        return price;
    }
    #endregion

}
