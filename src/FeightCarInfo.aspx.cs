/*
 * Prefills the page's input controls from posted form data, substituting a fixed default for any
 * field that is missing or empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using EvreTix.Common;

public partial class FeightCarInfo : System.Web.UI.Page
{
    /// <summary>
    /// Runs on the first request and on postbacks alike, so each assignment below overwrites
    /// whatever the controls already held.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        function.SetPageNoCache();
        // Each control reads the form field with its own name; an absent or empty field falls back
        // to the default, so posting AirOilTax as "" yields "50".
        Proname.Value = string.IsNullOrEmpty(Request.Form["Proname"]) ? "中国航空F23" : Request.Form["Proname"];
        AirOilTax.Value = string.IsNullOrEmpty(Request.Form["AirOilTax"]) ? "50" : Request.Form["AirOilTax"];
        AirPortTax.Value = string.IsNullOrEmpty(Request.Form["AirPortTax"]) ? "50" : Request.Form["AirPortTax"];
        countRate.Value = string.IsNullOrEmpty(Request.Form["countRate"]) ? "80" : Request.Form["countRate"];
        // Dates stay raw strings, with no parsing or validation, so any posted text is copied into
        // the control unchanged.
        ArrivalDate.Value = string.IsNullOrEmpty(Request.Form["ArrivalDate"]) ? "2010-4-1" : Request.Form["ArrivalDate"];
        Wholesaleone.Value = string.IsNullOrEmpty(Request.Form["Wholesaleone"]) ? "1000" : Request.Form["Wholesaleone"];
        Stock.Value = string.IsNullOrEmpty(Request.Form["Stock"]) ? "1" : Request.Form["Stock"];
        comedate.Value = string.IsNullOrEmpty(Request.Form["comedate"]) ? "2010-3-2" : Request.Form["comedate"];
        city.Value = string.IsNullOrEmpty(Request.Form["city"]) ? "北京" : Request.Form["city"];
        Insurance.Value = string.IsNullOrEmpty(Request.Form["Insurance"]) ? "12" : Request.Form["Insurance"];
    }
}
