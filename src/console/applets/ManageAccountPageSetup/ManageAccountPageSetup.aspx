<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="ManageAccountPageSetup.aspx.cs" Inherits="Welririx.Billing.ManageAccountPageSetup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:NavigationBar ID="NavTop" runat="server" />
<wx:Splitter ID="spMain" runat="server" />
<wx:GroupBox ID="gbLeft" runat="server" />
<wx:Tree ID="trAcctPageSetupTree" runat="server" />
<wx:GroupBox ID="gbRight" runat="server" />
<wx:UserControlContainer ID="uccDetailInfo" runat="server" />
<wx:Button ID="btnSave" runat="server" />
