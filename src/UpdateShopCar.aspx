<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UpdateShopCar.aspx.cs" Inherits="ShopCart_UpdateShopCar" %>
