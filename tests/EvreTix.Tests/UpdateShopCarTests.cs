/*
 * Checks UpdateShopCar.aspx end to end. Each test inserts its own cart, products and lines through
 * Db, then calls the page through Site.Cart with menu, cid (the line ID) and num (the quantity
 * asked). It compares the pipe-separated reply and the saved rows. The update and shopcar menus
 * work on Cart, CartPro and Product, usercart on the UserCart tables, and the Shopby cookie's
 * OrderNo must name the cart that holds the line. Field 0 is the cart's money total and field 1
 * the line total; under update and usercart, field 2 is the unit price and field 3 the quantity
 * kept.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace EvreTix.Tests
{
    public class UpdateShopCarTests
    {
        /// <summary>
        /// Per-way postage as name|price pairs separated by commas; CartLine gives each line it
        /// makes this FarePrice.
        /// </summary>
        private const string Fare = "快递|10,EMS|20,平邮|5";

        [Fact]
        public async Task Update_SavesTheLineAndTheCart_AndWritesItsFigures()
        {
            int cart = Db.NewCart("Cart", out string orderNo);
            int product = Db.Run("INSERT INTO Product (LinPrice, Rateset, Rate) VALUES (100, 3, 10)");
            int points = Db.Run("INSERT INTO Product (ProClass, PointVal) VALUES (3, 50)");
            int line = Db.Run("INSERT INTO CartPro (CartID, ProID, FarePrice) VALUES (@0, @1, @2)", cart, product, Fare);
            // A class 3 line already in the cart, with 2 items, AllMoney 100 and its own postage
            // list, so both the cart totals and the postage span two lines.
            Db.Run("INSERT INTO CartPro (CartID, ProID, Pronum, AllMoney, FarePrice) VALUES (@0, @1, 2, 100, '快递|12,EMS|8,平邮|6')", cart, points);

            // Expected reply: 320 = 220 + 100; unit price 100; quantity 2; field 4 equals the
            // AllIntegral saved below; postage max(10,12)$max(20,8)$max(5,6), in Fare's order.
            string body = await Site.Cart("menu=update&cid=" + line + "&num=2&prolist=", orderNo);

            // 2 × 100 plus 10%; the cart's total takes in the points line; postage is each way's highest price.
            Assert.Equal("320.00|220.00|100.00|2|100.00|12$20$6", body);
            // The saved line keeps Shijia 100, the price before the 10% markup, and AllMoney 220 =
            // 2 × 110.
            Assert.Equal("2|100|220", Db.Row("SELECT Pronum, Shijia, AllMoney FROM CartPro WHERE ID=@0", line));
            // Cart row: 4 items (2 + 2), money 320, AllIntegral 100, and Getip holding the address
            // the request came from.
            Assert.Equal("4|320|100|127.0.0.1", Db.Row("SELECT Pronum, AllMoney, AllIntegral, Getip FROM Cart WHERE ID=@0", cart));
        }

        [Fact]
        public async Task Shopcar_SavesTheLineAndTheCart_AndWritesMoneyLineAndPoints()
        {
            int cart = Db.NewCart("Cart", out string orderNo);
            int product = Db.Run("INSERT INTO Product (LinPrice, Recommend, Rateset, Rate) VALUES (100, 10, 1, 10)");
            int other = Db.Run("INSERT INTO Product (ProClass, LinPrice) VALUES (2, 30)");
            int points = Db.Run("INSERT INTO Product (ProClass, PointVal) VALUES (3, 50)");
            int line = Db.Run("INSERT INTO CartPro (CartID, ProID) VALUES (@0, @1)", cart, product);
            Db.Run("INSERT INTO CartPro (CartID, ProID, Pronum, AllMoney) VALUES (@0, @1, 1, 30), (@0, @2, 2, 100)", cart, other, points);

            string body = await Site.Cart("menu=shopcar&cid=" + line + "&num=3", orderNo);

            // 100 less 10% recommended, × 3, less 10%; money adds class 2's line, points are class 3's.
            Assert.Equal("273.00|243.00|100.00", body);
            // Shijia 90 is the price after the 10% recommended discount, and AllMoney 243 = 3 × 90
            // less 10%.
            Assert.Equal("3|90|243", Db.Row("SELECT Pronum, Shijia, AllMoney FROM CartPro WHERE ID=@0", line));
            Assert.Equal("4|273|100", Db.Row("SELECT Pronum, AllMoney, AllIntegral FROM Cart WHERE ID=@0", cart));
        }

        [Fact]
        public async Task Usercart_SavesTheLineAndTheCart_WithinTheQuota()
        {
            int cart = Db.NewCart("UserCart", out string orderNo);
            int product = Db.Run("INSERT INTO UserProduct (Quota, LinPrice, Rateset, Rate) VALUES (5, 100, 1, 10)");
            int line = Db.Run("INSERT INTO UserCartPro (CartID, ProID) VALUES (@0, @1)", cart, product);
            Db.Run("INSERT INTO UserCartPro (CartID, ProID, Pronum, AllMoney) VALUES (@0, @1, 1, 40)", cart, product);

            // 8 asked, 5 at most: 5 × 100 less 10%.
            Assert.Equal("490.00|450.00|100.00|5", await Site.Cart("menu=usercart&cid=" + line + "&num=8", orderNo));
            // The line is saved with the 5 items kept, Shijia 100 and AllMoney 450.
            Assert.Equal("5|100|450", Db.Row("SELECT Pronum, Shijia, AllMoney FROM UserCartPro WHERE ID=@0", line));
            // UserCart row: 6 items (5 + 1) and money 490 = 450 + 40 from the second line.
            Assert.Equal("6|490", Db.Row("SELECT Pronum, AllMoney FROM UserCart WHERE id=@0", cart));
        }

        [Fact]
        public async Task Usercart_NoQuotaAndNoWholesaleTiers_TakeTheQuantityAsked()
        {
            int cart = Db.NewCart("UserCart", out string orderNo);
            int product = Db.Run("INSERT INTO UserProduct (Quota, LinPrice, Wholesalesinfo) VALUES (-1, 100, '')");
            int line = Db.Run("INSERT INTO UserCartPro (CartID, ProID) VALUES (@0, @1)", cart, product);

            // Quota -1 keeps all 3 items, and an empty Wholesalesinfo leaves the unit price at
            // LinPrice 100, so both totals are 300.
            Assert.Equal("300.00|300.00|100.00|3", await Site.Cart("menu=usercart&cid=" + line + "&num=3", orderNo));
        }

        [Theory]
        [InlineData("", 0, 0, "", 0, false, "100.00")]             // list price
        [InlineData("-1|1", 0, 0, "", 0, false, "80.00")]          // festival price inside FestPeriod
        [InlineData("x|1", 0, 0, "", 0, false, "100.00")]          // an unreadable date is inside no period
        [InlineData("10|20", 15, 70, "", 0, false, "70.00")]       // booked 15 days ahead, inside the period
        [InlineData("-20|-10", 0, 0, "60", 0, false, "100.00")]    // a member's price, not logged in
        [InlineData("-20|-10", 0, 0, "60", 0, true, "60.00")]      // a member's price
        [InlineData("-20|-10", 0, 0, "1|55,2|50", 1, true, "50.00")] // the price of the member's group (2)
        public async Task ThePriceChosen(string days, int bookDay, double bookPrice, string userPrice, int userType, bool login, string expected)
        {
            // Each whole number in days becomes today's date moved by that many days, so "-1|1" is
            // yesterday|tomorrow; "x" and the empty string stay as they are.
            string period = string.Join("|", days.Split('|').Select(d => int.TryParse(d, out int n) ? DateTime.Now.AddDays(n).ToString("yyyy-MM-dd") : d));
            int cart = Db.NewCart("Cart", out string orderNo);
            int product = Db.Run("INSERT INTO Product (LinPrice, FestlPrice, FestPeriod, bookDay, BookPrice, UserPrice, UserType) VALUES (100, 80, @0, @1, @2, @3, @4)",
                period, bookDay, bookPrice, userPrice, userType);
            int line = Db.Run("INSERT INTO CartPro (CartID, ProID) VALUES (@0, @1)", cart, product);
            string name = Guid.NewGuid().ToString("N");
            // Adds a member in group 2 with UserPwd h, the pair the login cookie below sends;
            // GroupID 2 picks 50 from the list 1|55,2|50.
            Db.Run("INSERT INTO Users (UserName, UserPwd, GroupID) VALUES (@0, 'h', 2)", name);

            // The UserState cookie carries UserName and UserPwd as subkeys, the form
            // B_User.LoginUser reads; without it the member prices are expected not to apply.
            string body = await Site.Cart("menu=shopcar&cid=" + line + "&num=1", orderNo, login ? "UserName=" + name + "&UserPwd=h" : null);

            // With num 1, the line total in field 1 is the unit price chosen.
            Assert.Equal(expected, body.Split('|')[1]);
        }

        [Theory]
        [InlineData(4, "100.00")]
        [InlineData(5, "90.00")]
        [InlineData(10, "80.00")]
        [InlineData(20, "70.00")]
        public async Task Update_TakesTheWholesaleTierReached(int num, string unitPrice)
        {
            (int line, _, string orderNo) = CartLine("Wholesales=1, Wholesalesinfo='5|90,10|80,20|70', LinPrice=100");

            string body = await Site.Cart("menu=update&cid=" + line + "&num=" + num + "&prolist=", orderNo);

            // Field 2 is the unit price: 4 is below the first tier and keeps 100, while 5, 10 and
            // 20 each reach the tier of that quantity.
            Assert.Equal(unitPrice, body.Split('|')[2]);
        }

        [Theory]
        [InlineData(5, -1, 8, "5")]   // no more than Quota
        [InlineData(10, 3, 1, "3")]   // no fewer than DownQuota
        [InlineData(-1, -1, 8, "8")]  // -1: no limit
        [InlineData(-1, 3, 1, "3")]   // no most, still no fewer than DownQuota
        public async Task Update_KeepsTheQuantityWithinQuotaAndDownQuota(int quota, int downQuota, int num, string count)
        {
            (int line, _, string orderNo) = CartLine("LinPrice=100, Quota=" + quota + ", DownQuota=" + downQuota);

            string body = await Site.Cart("menu=update&cid=" + line + "&num=" + num + "&prolist=", orderNo);

            Assert.Equal(count, body.Split('|')[3]);
        }

        [Fact]
        public async Task Update_WithProlist_SumsTheirPrices()
        {
            (int line, _, string orderNo) = CartLine("LinPrice=100, Quota=2");
            int other = Db.Run("INSERT INTO Product (LinPrice) VALUES (50)");
            int product = Db.Run("INSERT INTO Product (LinPrice) VALUES (20)");

            // With prolist the expected unit price is 50 + 20 = 70 from the listed products, and
            // the count stays 3 although the line's product has Quota 2.
            string body = await Site.Cart("menu=update&cid=" + line + "&num=3&prolist=" + other + "," + product, orderNo);

            Assert.Equal("70.00|3", string.Join("|", body.Split('|')[2..4]));
        }

        [Theory]
        [InlineData(false, 5, "425.00")]  // the product's own scheme, its best tier reached: 8.5折
        [InlineData(true, 2, "180.00")]   // none of its own: its model's scheme, 9折
        [InlineData(false, 1, "100.00")]  // no tier reached
        public async Task Update_TakesTheSchemeDiscount(bool byModel, int num, string lineTotal)
        {
            (int line, int product, string orderNo) = CartLine("LinPrice=100");
            // Gives the product a ModelID different from its own ID, so each case binds its scheme
            // to the product or to its model, not both.
            Db.Run("UPDATE Product SET ModelID=@0 WHERE ID=@1", 2000000000 - product, product);
            int scheme = Db.Run("INSERT INTO Scheme (BindID) VALUES (@0)", byModel ? 2000000000 - product : product);
            // Tiers are 2 items at 90 and 5 items at 85. For num 5 both are reached and 85 is
            // taken, 5 × 100 × 0.85 = 425; num 2 takes 90, 2 × 100 × 0.9 = 180; num 1 reaches
            // none.
            Db.Run("INSERT INTO SchemeInfo (SchemeID, SINum, SIAgio) VALUES (@0, 2, 90), (@0, 5, 85)", scheme);

            string body = await Site.Cart("menu=update&cid=" + line + "&num=" + num + "&prolist=", orderNo);

            Assert.Equal(lineTotal, body.Split('|')[1]);
        }

        [Fact]
        public async Task Update_PostageIsFreeFromFreePostsCount()
        {
            (int line, _, string orderNo) = CartLine("LinPrice=100");

            // No prolist at all: as an empty one.
            string body = await Site.Cart("menu=update&cid=" + line + "&num=10", orderNo);

            // Field 5, which holds the postage in the first test, is expected to be 0 here for 10
            // items, although the line's FarePrice is Fare.
            Assert.Equal("0", body.Split('|')[5]);
        }

        [Theory]
        [InlineData("update", "")]
        [InlineData("shopcar", "")]
        [InlineData("usercart", "User")]
        public async Task AnUnknownCartOrAnotherCartsLine_WritesNothing(string menu, string shop)
        {
            // shop is empty or User, choosing Cart, Product and CartPro or their UserCart,
            // UserProduct and UserCartPro forms.
            int cart = Db.NewCart(shop + "Cart", out _);
            Db.NewCart(shop + "Cart", out string otherOrderNo);
            int product = Db.Run("INSERT INTO " + shop + "Product (Quota, LinPrice) VALUES (-1, 100)");
            int line = Db.Run("INSERT INTO " + shop + "CartPro (CartID, ProID) VALUES (@0, @1)", cart, product);
            string query = "menu=" + menu + "&cid=" + line + "&num=2&prolist=";

            // Neither an unknown cart number nor another cart's number may touch the line, so both
            // replies are expected to be empty.
            Assert.Equal("", await Site.Cart(query, "no-such-cart"));
            Assert.Equal("", await Site.Cart(query, otherOrderNo));
            // The line still holds the values it was inserted with, Pronum 1 and AllMoney 0, so
            // neither request wrote to it.
            Assert.Equal("1|0", Db.Row("SELECT Pronum, AllMoney FROM " + shop + "CartPro WHERE ID=@0", line));
        }

        /// <summary>A new cart holding one line of a new product (Product SET columns).</summary>
        private static (int line, int product, string orderNo) CartLine(string columns)
        {
            int cart = Db.NewCart("Cart", out string orderNo);
            // INSERT … SET takes the caller's column=value list as written, for example
            // "LinPrice=100, Quota=2".
            int product = Db.Run("INSERT INTO Product SET " + columns);
            return (Db.Run("INSERT INTO CartPro (CartID, ProID, FarePrice) VALUES (@0, @1, @2)", cart, product, Fare), product, orderNo);
        }
    }
}
