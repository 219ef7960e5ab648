<%@ Page Language="C#" AutoEventWireup="true" CodeFile="FeightCarInfo.aspx.cs" Inherits="FeightCarInfo" %>
<!DOCTYPE html>
<html>
<head><title>FeightCarInfo</title></head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="Proname" runat="server" />
        <input type="hidden" id="AirOilTax" runat="server" />
        <input type="hidden" id="AirPortTax" runat="server" />
        <input type="hidden" id="countRate" runat="server" />
        <input type="hidden" id="ArrivalDate" runat="server" />
        <input type="hidden" id="Wholesaleone" runat="server" />
        <input type="hidden" id="Stock" runat="server" />
        <input type="hidden" id="comedate" runat="server" />
        <input type="hidden" id="city" runat="server" />
        <input type="hidden" id="Insurance" runat="server" />
    </form>
</body>
</html>
