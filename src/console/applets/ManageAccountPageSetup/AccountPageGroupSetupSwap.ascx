<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="AccountPageGroupSetupSwap.ascx.cs" Inherits="Welririx.Billing.AccountPageGroupSetupSwap" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea ID="gaMain" runat="server" />
<wx:EditBox ID="ebGroupSetup" runat="server" />
<wx:CheckBox ID="chkUse" runat="server" />
<wx:Grid ID="gridLeft" runat="server" />
<wx:Button ID="btnMoveRight" runat="server" />
<wx:Button ID="btnMoveLeft" runat="server" />
<wx:Button ID="btnClear" runat="server" />
<wx:Grid ID="gridRight" runat="server" />
