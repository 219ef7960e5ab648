/*
 * Handles query-string requests that change the quantity of one cart line and answers with a
 * pipe-separated text line written to the response. The "menu" value picks one of three branches:
 * "update" and "shopcar" work on the ordinary cart through B_Cart, B_CartPro and B_CartPros, and
 * "usercart" works on the member cart through B_UserCart and B_UserCartPro. Each branch finds the
 * cart from the OrderNo value of the "Shopby" cookie and checks that the line named by "cid"
 * belongs to it. It then reprices the line with GetShiPrice or GetUserShiPrice plus discounts,
 * quota limits, wholesale tiers and the Rateset adjustment, saves the line, re-sums the cart's
 * lines and saves the cart header. The "update" branch also prices a scheme discount through
 * getproscheme and builds a shipping-fee string from each line's FarePrice and the FreePost.xml
 * threshold, while getIP supplies the address stored on every saved cart.
 */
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

    /// <summary>
    /// Ordinary-product lookups, shared by the "update" and "shopcar" branches, GetShiPrice and
    /// getproscheme.
    /// </summary>
    protected B_Product bll = new B_Product();
    /// <summary>
    /// Used by both price methods for the login check and the logged-in user's GroupID, which
    /// select group prices.
    /// </summary>
    protected B_User buser = new B_User();
    protected B_CartPro bcartpro = new B_CartPro();
    protected B_Cart bcart = new B_Cart();
    protected B_CartPros bpro = new B_CartPros();
    protected XmlDocument objXmlDoc = new XmlDocument();
    protected DataSet fileset = new DataSet();
    /// <summary>
    /// Member-product lookups, used by the "usercart" branch and by GetUserShiPrice.
    /// </summary>
    protected B_UserProduct ubll = new B_UserProduct();
    protected B_UserCartPro busercartpro = new B_UserCartPro();
    protected B_UserCart busercart = new B_UserCart();
    protected string filename;
    protected DataTable infotable;
    /// <summary>
    /// Only CartID is set on this model, just before it is passed to GetSumAllMoney in the "update"
    /// branch.
    /// </summary>
    protected M_CartPros M_CPs = new M_CartPros();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any other or missing "menu" value matches no branch, and the response body stays empty.
        string action = Request.QueryString["menu"];
        // ue, ul and ur collect the largest fee found in each of the three FarePrice segments over
        // all cart lines. postfree is the fee text that ends the "update" response.
        int ue = 0, ul = 0, ur = 0; string postfree = "";
        if (!string.IsNullOrEmpty(action) && action == "update")
        {
            #region 普通会员修改
            // cid is the id of the cart line to change and num is the requested quantity; both
            // arrive as query-string text.
            int cid = DataConverter.CLng(Request.QueryString["cid"]);
            int num = DataConverter.CLng(Request.QueryString["num"]);
            // With no "Shopby" cookie the null-conditional makes OrderNo null, and that null is
            // what FindCartno receives.
            string OrderNo = Request.Cookies["Shopby"]?["OrderNo"];

            // Without a cart row for this order number nothing is updated and nothing is written.
            DataTable dt = this.bcart.FindCartno(OrderNo);
            if (dt.Rows.Count > 0)
            {
                // The first row's id is the cart key. Comparing it with the line's CartID below
                // means only lines of the cookie's own cart are changed.
                int cartid = DataConverter.CLng(dt.Rows[0]["id"]);
                // The line is loaded before the ownership check because its ProID is needed to
                // load the product.
                M_CartPro CartProModel = this.bcartpro.GetCartProByid(cid);
                M_Product proModel = this.bll.GetproductByid(CartProModel.ProID);

                // prolist is an optional comma-separated list of product ids. When given, the unit
                // price becomes the sum of those products' prices, and the quota and wholesale
                // rules are skipped.
                string prolist = Request.QueryString["prolist"];  
                if (proModel != null && CartProModel.CartID == cartid)
                {
                    //商品页立即购买，新加商品，价格计算
                    double ratemoney = 0, shijia = 0, wPro1 = 0, wPro2 = 0, wPro3 = 0;
                    // TPcount starts as the requested quantity and may be clamped by Quota or
                    // DownQuota. The clamped value is what gets saved and returned.
                    int TPcount = num;
                    #region 计算价格

                    // ProClass 3 replaces the computed price with the product's PointVal.
                    shijia = GetShiPrice(proModel.ID.ToString());
                    if (proModel.ProClass == 3)
                    {
                        shijia = proModel.PointVal;
                    }
                    if (proModel == null || prolist == null || prolist.Trim() == "")
                    {
                        // Quota is an upper limit and -1 means no limit. For example, Quota 5 with
                        // num 8 sets TPcount to 5.
                        if (proModel.Quota < num && proModel.Quota != -1)
                        {
                            if (proModel.Quota != -1)
                            {
                                TPcount = proModel.Quota;
                            }
                        }
                        else if (proModel.DownQuota > num)
                        {
                            // DownQuota is a lower limit, only checked when the Quota cap did not
                            // apply. For example, DownQuota 3 with num 1 raises TPcount to 3.
                            if (proModel.DownQuota != -1)
                            {
                                TPcount = proModel.DownQuota;
                            }
                        }
                        int Wholesales = proModel.Wholesales;
                        string Wholesalesinfo = proModel.Wholesalesinfo;
                        // Wholesalesinfo holds up to three tiers separated by commas, each as
                        // "threshold|price". Missing tiers are left as empty strings.
                        string[] wi = Wholesalesinfo.Split(',');

                        string wtier1 = "", wtier2 = "", wtier3 = "";
                        if (wi != null && wi.Length > 0)
                        {
                            wtier1 = wi[0];
                        }
                        if (wi != null && wi.Length > 1)
                        {
                            wtier2 = wi[1];
                        }
                        if (wi != null && wi.Length > 2)
                        {
                            wtier3 = wi[2];
                        }

                        // After splitting each tier on '|', element 0 is the quantity threshold
                        // and element 1 is the tier price.
                        string[] Tier1 = wtier1.Split('|');
                        string[] Tier2 = wtier2.Split('|');
                        string[] Tier3 = wtier3.Split('|');
                        if (Tier1 != null && Tier1.Length > 0)
                        {
                            wPro1 = DataConverter.CDouble(Tier1[0]);
                        }
                        if (Tier2 != null && Tier2.Length > 0)
                        {
                            wPro2 = DataConverter.CDouble(Tier2[0]);
                        }
                        if (Tier3 != null && Tier3.Length > 0)
                        {
                            wPro3 = DataConverter.CDouble(Tier3[0]);
                        }
                        // Wholesales 1 turns tier pricing on. The nested checks pick the highest
                        // tier whose threshold TPcount reaches. With tiers 10|9, 20|8 and 50|7, a
                        // count of 25 is below 50 but not below 20, so the price becomes 8. A
                        // count of 5 keeps the normal price.
                        if (Wholesales == 1)
                        {
                            if (TPcount < wPro3)
                            {
                                if (TPcount < wPro2)
                                {
                                    if (TPcount < wPro1)
                                    {
                                        // Below the first threshold the price computed earlier
                                        // stays as it is.
                                        shijia = DataConverter.CDouble(shijia);
                                    }
                                    else
                                    {
                                        shijia = DataConverter.CDouble(Tier1[1]);
                                    }
                                }
                                else
                                {
                                    shijia = DataConverter.CDouble(Tier2[1]);
                                }
                            }
                            else
                            {
                                shijia = DataConverter.CDouble(Tier3[1]);
                            }
                        }
                    }
                    else
                    {
                        // The bundle price is built from zero: "4,7" with prices 10 and 15 gives
                        // 25, and a single id with no comma gives that product's price alone.
                        shijia = 0;
                        if (prolist.IndexOf(",") > -1)
                        {
                            string[] proarry = prolist.Split(new string[] { ",", }, StringSplitOptions.None);
                            for (int i = 0; i < proarry.Length; i++)
                            {
                                shijia = shijia + GetShiPrice(proarry[i]);
                            }
                        }
                        else
                        {
                            shijia = shijia + GetShiPrice(prolist);
                        }
                    }
                    // buy keeps the unit price before the Recommend discount, formatted to two
                    // decimals. It is returned as the third response field.
                    string buy = shijia.ToString("0.00");
                    // Recommend is a percentage taken off the unit price, so 100 with Recommend 20
                    // becomes 80.
                    shijia = shijia - (shijia * (proModel.Recommend / 100d));

                    // tmoney is the discounted unit price times the final quantity, for example 80
                    // × 2 = 160.
                    double tmoney = (shijia * TPcount);
                    int Rateset = proModel.Rateset;
                    double Rate = proModel.Rate;
                    // Rateset 1 takes Rate percent off and 3 adds Rate percent, while 2 and 4 keep
                    // the total. Any other value leaves ratemoney at 0. With tmoney 160 and Rate
                    // 10, case 1 gives 144 and case 3 gives 176.
                    switch (Rateset)
                    {
                        case 1: ratemoney = tmoney - (tmoney * (Rate / 100)); break;
                        case 2: ratemoney = tmoney; break;
                        case 3: ratemoney = tmoney + (tmoney * (Rate / 100)); break;
                        case 4: ratemoney = tmoney; break;
                        default: break;
                    }
                    #endregion
                    // The line is saved with the clamped quantity, the discounted unit price and
                    // the Rateset-adjusted total.
                    CartProModel.Pronum = TPcount;
                    CartProModel.Shijia = shijia;
                    CartProModel.AllMoney = ratemoney;
                    M_CPs.CartID = CartProModel.CartID;
                    int newcartid = CartProModel.CartID;
                    // The line must be saved before the cart lines are read back below, so the new
                    // sums include its new values.
                    bcartpro.Update(CartProModel);
                    // Receives M_CPs, which carries only the cart id. The value it returns is not
                    // used here.
                    bpro.GetSumAllMoney(M_CPs);
                    // newcartid equals cartid here, because the ownership check required
                    // CartProModel.CartID == cartid.
                    M_Cart oldCartModel = this.bcart.GetCartByid(newcartid);
                    // The one-argument overload returns all lines of the cart. Their quantities
                    // and money become the new cart totals.
                    DataTable chanp = bpro.GetCartProCartID(cartid);

                    // A new model is filled instead of editing oldCartModel. Header fields are
                    // copied over, and Pronum and AllMoney are accumulated onto it in the loop
                    // below.
                    M_Cart newCartModel = new M_Cart();

                    if (chanp != null)
                    {
                        #region 重新计算金额件数及整单积分和购物车更新

                        // Only the lines returned for type 3 are summed into AllIntegral; their
                        // AllMoney is also counted in the totals above.
                        DataTable dtcp = bpro.GetCartProCartID(cartid, 3);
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
                        // The client address is refreshed on each save, while Addtime keeps the
                        // cart's original value.
                        newCartModel.Getip = this.getIP();

                        newCartModel.AllIntegral = allintegral;
                        this.bcart.Update(newCartModel);
                        double newrate = proModel.Rate;
                        double newradio = 0.01;
                        // Shijia × Pronum plus Rate percent, rounded to two places, whatever
                        // Rateset is. For example, 80 × 2 = 160 with Rate 10 gives 176.
                        double newrateprice = Math.Round((CartProModel.Shijia * CartProModel.Pronum + (CartProModel.Shijia * CartProModel.Pronum) * newrate * newradio), 2);
                        // Products of ProClass 3 get the plain unit price times quantity, with no
                        // rate and no rounding.
                        if (proModel.ProClass == 3)
                        {
                            newrateprice = CartProModel.Shijia * CartProModel.Pronum;
                        }
                        // getproscheme returns SIAgio / 10 as text, or "0" when no scheme applies.
                        // SIAgio 8 gives 0.8, so 176 becomes 176 × 0.8 × 0.1 = 14.08. A result of
                        // 0 leaves the price unchanged.
                        double schemenum = double.Parse(getproscheme(CartProModel.ID.ToString()));
                        if (schemenum > 0)
                        {
                            newrateprice = newrateprice * schemenum * 0.1;
                        }
                        string newratepricetext = newrateprice.ToString();
                        // A whole number gets ".00" appended, so "176" becomes "176.00". A value
                        // like "14.5" keeps its single decimal.
                        if (newratepricetext.IndexOf(".") == -1) { newratepricetext = newratepricetext + ".00"; }
                        // This check always passes here, because the outer check already required
                        // at least one row in dt.
                        if (dt.Rows.Count >= 1)
                        {
                            //计算快递费用
                            DataTable dtt = this.bcartpro.Sel("CartID=" + cartid, "");

                            // Each non-empty FarePrice holds three comma-separated segments; the
                            // fee is element 1 after splitting each segment on '|'. The loop keeps
                            // the highest fee per segment. Lines with "a|5,b|8,c|12" and
                            // "a|10,b|6,c|12" give ue 10, ul 8 and ur 12.
                            for (int k = 0; k <= dtt.Rows.Count - 1; k++)
                            {
                                if (dtt.Rows[k]["FarePrice"].ToString() != "")
                                {
                                    string fareprice = dtt.Rows[k]["FarePrice"].ToString();
                                    string[] vlPri = fareprice.Split(',');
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
                        // The config file is loaded on every request. The "num" attribute of
                        // FreePostConfig/FreeShop is the free-shipping threshold.
                        XmlDocument myxmldoc = new XmlDocument(); string mypath = Server.MapPath("/config/FreePost.xml"); myxmldoc.Load(mypath);
                        XmlNode myxmlXMLNode = myxmldoc.SelectSingleNode("FreePostConfig/FreeShop");
                        int freenum = DataConverter.CLng(myxmlXMLNode.Attributes["num"].Value);
                        //购物车表 读取每个产品数量
                        int pronums = 0;
                        // A threshold below 1 turns free shipping off, so the collected fees are
                        // kept.
                        if (freenum >= 1)
                        {
                            DataTable mydt = this.bcartpro.Sel("CartID=" + cartid, "");
                            for (int i = 0; i < mydt.Rows.Count; i++)
                            {
                                // pronums is the total quantity over all lines of the cart, read
                                // after this request's line was saved.
                                pronums += DataConverter.CLng(mydt.Rows[i]["ProNum"]);
                            }
                            //数量to大于设置参数 则免邮费
                            if (mydt.Rows.Count >= freenum || pronums >= freenum)
                            {
                                // Fees are cleared when either the number of lines or the total
                                // quantity reaches the threshold. With freenum 3, two lines of
                                // quantities 1 and 2 give pronums 3, so shipping becomes free.
                                ue = 0;
                                ul = 0;
                                ur = 0;
                            }
                        }
                        // All-zero fees are returned as "0". Otherwise the three fees are joined
                        // with '$', for example "10$8$12".
                        if (ue + ul + ur == 0)
                        {
                            postfree = (ue + ul + ur).ToString();
                        }
                        else
                        {
                            postfree = postfree + ue + "$" + ul + "$" + ur;
                        }

                        // The six fields are: cart total, the line price text, the undiscounted
                        // unit price, the final quantity, the integral total and the fee text. An
                        // example is "336.00|14.08|100.00|2|0.00|10$8$12".
                        Response.Write(newCartModel.AllMoney.ToString("0.00") + "|" + newratepricetext + "|" + buy + "|" + TPcount + "|" + allintegral.ToString("0.00") + "|" + postfree);
                        #endregion
                    }
                }
            }
            #endregion
        }
        else if (!string.IsNullOrEmpty(action) && action == "shopcar")
        {
            #region 购物车修改
            // Same inputs and cart lookup as the "update" branch.
            int cid = DataConverter.CLng(Request.QueryString["cid"]);
            int num = DataConverter.CLng(Request.QueryString["num"]);
            string OrderNo = Request.Cookies["Shopby"]?["OrderNo"];

            DataTable dt = this.bcart.FindCartno(OrderNo);
            if (dt.Rows.Count > 0)
            {
                int cartid = DataConverter.CLng(dt.Rows[0]["id"]);
                M_CartPro CartProModel = this.bcartpro.GetCartProByid(cid);
                M_Product proModel = this.bll.GetproductByid(CartProModel.ProID);

                // Same ownership rule as the "update" branch: the line's CartID must match the
                // cookie's cart.
                if (proModel != null && CartProModel.CartID == cartid)
                {
                    //商品页立即购买，新加商品，价格计算
                    double shijia = 0;
                    int TPcount = num;
                    #region 计算价格
                    // This branch has no quota clamp, no wholesale tiers and no prolist bundle.
                    // The unit price is the normal price, or PointVal for ProClass 3, less the
                    // Recommend percentage.
                    shijia = GetShiPrice(proModel.ID.ToString());
                    if (proModel.ProClass == 3)
                    {
                        shijia = proModel.PointVal;
                    }
                    shijia = shijia - (shijia * (proModel.Recommend / 100d));
                    double tmoney = (shijia * TPcount);
                    int Rateset = proModel.Rateset;
                    double Rate = proModel.Rate;
                    double ratemoney = 0;
                    // Same Rateset rule as the "update" branch; an unmatched Rateset leaves
                    // ratemoney at 0.
                    switch (Rateset)
                    {
                        case 1: ratemoney = tmoney - (tmoney * (Rate / 100)); break;
                        case 2: ratemoney = tmoney; break;
                        case 3: ratemoney = tmoney + (tmoney * (Rate / 100)); break;
                        case 4: ratemoney = tmoney; break;
                        default: break;
                    }
                    // The requested quantity is stored unchanged, since TPcount is never adjusted
                    // in this branch.
                    CartProModel.Pronum = num;
                    CartProModel.Shijia = shijia;
                    CartProModel.AllMoney = ratemoney;
                    int newcartid = CartProModel.CartID;
                    bcartpro.Update(CartProModel);
                    #endregion
                    M_Cart oldCartModel = this.bcart.GetCartByid(newcartid);

                    // Lines are read by type: types 1 and 2 give the quantity and money totals,
                    // and type 3 gives the integral total.
                    DataTable chanp = bpro.GetCartProCartID(cartid, 1);
                    DataTable chanp2 = bpro.GetCartProCartID(cartid, 2);
                    DataTable dtcp = bpro.GetCartProCartID(cartid, 3);
                    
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
                        // The cart's money is the sum of the type 1 and type 2 line totals.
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
                        // The cart's Pronum counts the quantities of type 1 and type 2 lines only.
                        newCartModel.Pronum = cnums + cnums2;
                        newCartModel.AllIntegral = allintegral;
                        this.bcart.Update(newCartModel);
                        // Three two-decimal fields: the cart total, this line's adjusted total and
                        // the integral total, for example "336.00|144.00|0.00".
                        Response.Write(allmoneys.ToString("F2") + "|" + ratemoney.ToString("F2") + "|" + allintegral.ToString("F2"));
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
            string OrderNo = Request.Cookies["Shopby"]?["OrderNo"];

            // The member cart tables are searched with the same cookie order number.
            DataTable dt = this.busercart.FindCartno(OrderNo);
            if (dt.Rows.Count > 0)
            {
                int cartid = DataConverter.CLng(dt.Rows[0]["id"]);
                M_UserCartPro CartProModel = this.busercartpro.GetCartProByid(cid);
                M_UserProduct proModel = this.ubll.GetproductByid(CartProModel.ProID);
                
                // The same ownership rule applies, using member-cart and member-product records.
                if (proModel != null && CartProModel.CartID == cartid)
                {
                    //商品页立即购买，新加商品，价格计算
                    double wPro1 = 0, wPro2 = 0, wPro3 = 0;
                    int TPcount = 0;

                    // Quota caps the quantity unless it is -1, and otherwise DownQuota raises it.
                    // Quota 10 with num 12 gives 10; DownQuota 3 with num 1 gives 3; anything else
                    // keeps num.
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

                    // This branch prices in decimal. The results are converted back to double when
                    // stored on the line.
                    decimal curpriceusergroup = 0;
                    decimal shijia = DataConverter.CDecimal(GetUserShiPrice(proModel.ID.ToString()));
                    int Wholesales = proModel.Wholesales;
                    string Wholesalesinfo = proModel.Wholesalesinfo;


                    // Split always returns at least one element, so wi[0] exists. Tiers 2 and 3
                    // become empty strings when absent.
                    string[] wi = Wholesalesinfo.Split(',');
                    string wtier1 = wi[0];//批发第一档：数量|价格
                    string wtier2 = wi.Length > 1 ? wi[1] : "";//批发第二档：数量|价格
                    string wtier3 = wi.Length > 2 ? wi[2] : "";//批发第三档：数量|价格
                    string[] Tier1 = wtier1.Split('|');
                    string[] Tier2 = wtier2.Split('|');
                    string[] Tier3 = wtier3.Split('|');
                    // Only the thresholds are parsed here. A tier's price, element 1, is read only
                    // when that tier is chosen below.
                    wPro1 = DataConverter.CDouble(Tier1[0]);
                    wPro2 = DataConverter.CDouble(Tier2[0]);
                    wPro3 = DataConverter.CDouble(Tier3[0]);

                    // Same highest-tier-reached rule as the "update" branch. With tiers 10|9, 20|8
                    // and 50|7, a count of 60 takes 7.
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
                                    shijia = DataConverter.CDecimal(Tier1[1]);
                                }
                            }
                            else
                            {
                                shijia = DataConverter.CDecimal(Tier2[1]);
                            }
                        }
                        else
                        {
                            shijia = DataConverter.CDecimal(Tier3[1]);
                        }
                    }
                    // buy is the unit price after tier selection. This branch applies no Recommend
                    // discount.
                    string buy = shijia.ToString("0.00");
                    decimal tmoney = shijia * TPcount;
                    int Rateset = proModel.Rateset;
                    decimal Rate = proModel.Rate;
                    // Rateset 1 subtracts and 3 adds Rate percent, while 2 and 4 keep the total.
                    // Other values leave the line total at 0.
                    switch (Rateset)
                    {
                        case 1: curpriceusergroup = tmoney - (tmoney * (Rate / 100)); break;
                        case 2: curpriceusergroup = tmoney; break;
                        case 3: curpriceusergroup = tmoney + (tmoney * (Rate / 100)); break;
                        case 4: curpriceusergroup = tmoney; break;
                        default: break;
                    }
                    CartProModel.Pronum = TPcount;
                    CartProModel.AllMoney = DataConverter.CDouble(curpriceusergroup);
                    CartProModel.Shijia= DataConverter.CDouble(shijia);
                    int newcartid = CartProModel.CartID;
                    busercartpro.Update(CartProModel);
                    M_UserCart oldCartModel = this.busercart.GetCartByid(newcartid);
                    // All lines of the member cart, re-summed after this line was saved.
                    DataTable chanp = busercartpro.GetCartProCartID(cartid);
                 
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
                        // Unlike the other branches, the member cart's Addtime is reset to the
                        // current time on each update.
                        newCartModel.Addtime = DateTime.Now;
                        newCartModel.Getip = this.getIP();

                        newCartModel.AllMoney = cmoney;
                        newCartModel.Pronum = cnums;
                        this.busercart.Update(newCartModel);
                        // Four fields: the cart total, this line's total, the unit price and the
                        // final quantity, for example "320.00|160.00|80.00|2".
                        Response.Write(cmoney.ToString("0.00") + "|" + CartProModel.AllMoney.ToString("0.00") + "|" + buy + "|" + TPcount);
                        #endregion
                    }
                }
            }
            #endregion
        }
    }
    #region getIP函数，获取客户端的真实IP
    public string getIP()
    {
        string result = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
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
        // Looks up the discount for cart line cid. A scheme tied to the product id is used first,
        // and one tied to the product's ModelID only when none exists. The line's Pronum selects
        // the row of the agio list. The first row's SIAgio divided by 10 is returned as text, so 8
        // gives "0.8". With no scheme or no matching row the result is "0".
        int ids = DataConverter.CLng(cid);
        M_CartPro model = bcartpro.GetCartProByid(ids);
        M_Product proModel = bll.GetproductByid(model.ProID);
        B_Scheme bscheme = new B_Scheme();
        B_SchemeInfo bschemeinfo = new B_SchemeInfo();
        DataTable agiolist = new DataTable();
        int zhe = 0;
        // The product-level scheme takes precedence; the model-level lookup runs only when this
        // returns no rows.
        DataTable dt = bscheme.GetID(proModel.ID.ToString());
        if (dt.Rows.Count > 0)
        {
            agiolist = bschemeinfo.SelectAgioList(dt.Rows[0]["ID"].ToString(), model.Pronum);
        }
        else
        {
            dt = bscheme.GetID(proModel.ModelID.ToString());
            if (dt.Rows.Count > 0)
            {
                agiolist = bschemeinfo.SelectAgioList(dt.Rows[0]["ID"].ToString(), model.Pronum);
            }

        }
        if (agiolist.Rows.Count > 0)
        {
            zhe = DataConverter.CLng(agiolist.Rows[0]["SIAgio"].ToString());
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
        // Starts from LinPrice and returns 0 for a missing product. FestPeriod "start|end" selects
        // FestlPrice when today lies inside the period and it is positive. Otherwise BookPrice is
        // returned at once when today plus bookDay lies inside the period. Otherwise, for a
        // logged-in user with UserPrice set, a group price may apply.
        M_Product proModel = this.bll.GetproductByid(DataConverter.CLng(pid));
        double price = 0;
        if (proModel != null && proModel.ID > 0)
        {
            // A FestPeriod with fewer than two parts skips all special prices and keeps LinPrice.
            string[] r = proModel.FestPeriod.Split('|');
            price = proModel.LinPrice;
            if (r != null && r.Length > 1)
            {
                //如果处于优惠时段
                if (DataConverter.CDate(r[0]) <= DateTime.Now && DataConverter.CDate(r[1]) >= DateTime.Now && proModel.FestlPrice > 0)
                {
                    price = proModel.FestlPrice;
                }
                else//判断是否符合预订的优惠方式
                {
                    DateTime now = DateTime.Now;
                    // Booking pricing shifts today by bookDay days. With bookDay 7 and a period
                    // running from 5 to 10 days ahead, today + 7 falls inside it, so a positive
                    // BookPrice is used.
                    if (now.AddDays(proModel.bookDay) >= DataConverter.CDate(r[0]))
                    {
                        if (DateTime.Now.AddDays(proModel.bookDay) <= DataConverter.CDate(r[1]) && proModel.BookPrice > 0)
                        {
                            price = proModel.BookPrice;
                            return price;
                        }
                    }
                    // Group pricing needs a non-empty UserPrice and a logged-in user; otherwise
                    // LinPrice is kept.
                    if (!string.IsNullOrEmpty(proModel.UserPrice) && this.buser.CheckLogin())
                    {
                        // UserType 0 with a positive UserPrice uses that single price for every
                        // logged-in user. Any other case parses UserPrice as "group|price"
                        // entries.
                        if (proModel.UserType == 0 && DataConverter.CDouble(proModel.UserPrice) > 0)
                        {
                            price = DataConverter.CDouble(proModel.UserPrice);
                        }
                        else
                        {
                            // With UserPrice "1|90,2|85", a user in group 2 gets 85. Groups not
                            // listed, and entries whose price is not positive, leave the price at
                            // LinPrice.
                            string[] ures = proModel.UserPrice.Split(',');
                            if (ures != null && ures.Length > 0)
                            {
                                for (int k = 0; k < ures.Length; k++)
                                {
                                    string[] kres = ures[k].Split('|');
                                    if (kres != null && kres.Length > 1)
                                    {
                                        // The logged-in user's GroupID is read again for every
                                        // entry checked.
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
                                price = proModel.LinPrice;
                            }
                        }
                    }
                    else
                    {
                        price = proModel.LinPrice;
                    }
                }
            }
            else
            {
                price = proModel.LinPrice;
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
        // Applies the same festival, booking and group-price rules as GetShiPrice, but to member
        // products. LinPrice is passed through CDouble here, and the caller converts the double
        // result to decimal.
        M_UserProduct proModel = this.ubll.GetproductByid(DataConverter.CLng(pid));
        double price = 0;
        if (proModel != null && proModel.ID > 0)
        {
            string[] r = proModel.FestPeriod.Split('|');
            price = DataConverter.CDouble(proModel.LinPrice);
            if (r != null && r.Length > 1)
            {
                //如果处于优惠时段
                if (DataConverter.CDate(r[0]) <= DateTime.Now && DataConverter.CDate(r[1]) >= DateTime.Now && proModel.FestlPrice > 0)
                {
                    price = proModel.FestlPrice;
                }
                else//判断是否符合预订的优惠方式
                {
                    DateTime now = DateTime.Now;
                    // Same booking rule as GetShiPrice: today plus bookDay must fall inside the
                    // FestPeriod range.
                    if (now.AddDays(proModel.bookDay) >= DataConverter.CDate(r[0]))
                    {
                        if (DateTime.Now.AddDays(proModel.bookDay) <= DataConverter.CDate(r[1]) && proModel.BookPrice > 0)
                        {
                            price = proModel.BookPrice;
                            return price;
                        }
                    }
                    if (!string.IsNullOrEmpty(proModel.UserPrice) && this.buser.CheckLogin())
                    {
                        if (proModel.UserType == 0 && DataConverter.CDouble(proModel.UserPrice) > 0)
                        {
                            price = DataConverter.CDouble(proModel.UserPrice);
                        }
                        else
                        {
                            // Same "group|price" parsing as GetShiPrice; only a positive price for
                            // the user's group replaces LinPrice.
                            string[] ures = proModel.UserPrice.Split(',');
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
                                price = DataConverter.CDouble(proModel.LinPrice);
                            }
                        }
                    }
                    else
                    {
                        price = DataConverter.CDouble(proModel.LinPrice);
                    }
                }
            }
            else
            {
                price = DataConverter.CDouble(proModel.LinPrice);
            }
        }

        return price;
    }
    #endregion

}
