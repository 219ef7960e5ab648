/*
 * Requests FeightCarInfo.aspx and reads its hidden inputs by id through Site.HiddenFields. A GET
 * is expected to give ten default values along with no-cache and no-store headers. A POST is
 * expected to echo each non-empty posted value, and to keep the default for a field that is posted
 * empty or not posted at all.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace EvreTix.Tests
{
    public class FeightCarInfoTests
    {
        [Fact]
        public async Task Get_ShowsTheTenDefaults_AndForbidsCaching()
        {
            HttpResponseMessage response = await Site.Http.GetAsync("FeightCarInfo.aspx");
            var fields = Site.HiddenFields(await response.Content.ReadAsStringAsync());

            // Comparing whole dictionaries fails on any extra or missing hidden input, not only on
            // a wrong value.
            Assert.Equal(new Dictionary<string, string>
            {
                ["Proname"] = "中国航空F23", ["AirOilTax"] = "50", ["AirPortTax"] = "50", ["countRate"] = "80",
                ["ArrivalDate"] = "2010-4-1", ["Wholesaleone"] = "1000", ["Stock"] = "1", ["comedate"] = "2010-3-2",
                ["city"] = "北京", ["Insurance"] = "12",
            }, fields);
            Assert.True(response.Headers.CacheControl.NoStore);
            Assert.True(response.Headers.CacheControl.NoCache);
        }

        [Fact]
        public async Task Post_KeepsEachPostedField_AndAnEmptyOneTakesItsDefault()
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["city"] = "上海", ["Stock"] = "3", ["Insurance"] = "", ["Proname"] = "东方航空M5",
            });
            HttpResponseMessage response = await Site.Http.PostAsync("FeightCarInfo.aspx", form);
            var fields = Site.HiddenFields(await response.Content.ReadAsStringAsync());

            Assert.Equal("上海", fields["city"]);
            Assert.Equal("3", fields["Stock"]);
            Assert.Equal("东方航空M5", fields["Proname"]);
            // Insurance was posted empty, so its default 12 is expected; AirOilTax was not posted
            // and keeps its default 50.
            Assert.Equal("12", fields["Insurance"]);
            Assert.Equal("50", fields["AirOilTax"]);
        }
    }
}
