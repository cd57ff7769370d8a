<%@ Control Language="C#" AutoEventWireup="false" CodeBehind="AccountPagePreferencesSetupSwap.ascx.cs" Inherits="Welririx.Billing.AccountPagePreferencesSetupSwap" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea ID="gaMain" runat="server" />
<wx:EditBox ID="ebGroupSetup" runat="server" />
<wx:CheckBox ID="chkUse" runat="server" />
<wx:Grid ID="gridLeft" runat="server" />
<wx:Button ID="btnMoveRight" runat="server" />
<wx:Button ID="btnMoveLeft" runat="server" />
<wx:Button ID="btnClear" runat="server" />
<wx:Grid ID="gridRight" runat="server" />
<wx:CheckBox ID="chkResolvedActivitiesLastDays" runat="server" />
<wx:EditBox ID="ebResolvedActivitiesLastDays" runat="server" />
<wx:CheckBox ID="chkResolvedActivitiesMostRecent" runat="server" />
<wx:EditBox ID="ebResolvedActivitiesMostRecent" runat="server" />
<wx:CheckBox ID="chkLogsLastDays" runat="server" />
<wx:EditBox ID="ebLogsLastDays" runat="server" />
<wx:CheckBox ID="chkLogsMostRecent" runat="server" />
<wx:EditBox ID="ebLogsMostRecent" runat="server" />
