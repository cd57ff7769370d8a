/*
 * Drives the ManageAccountPageSetup applet end to end against a SQLite file, through
 * AppletSession. Each test opens one or more sessions over the same database; a session opened
 * after a save shows what was actually stored, not what the first session still holds in memory.
 * The tests cover the setup tree, the moves between the left and right grids, the preference
 * checkboxes and edit boxes, saving under different permissions and users, and the rollback of a
 * failed save.
 */
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Xunit;
using Button = Welririx.UI.Web.Controls.Button;
using CheckBox = Welririx.UI.Web.Controls.CheckBox;

namespace Welririx.Billing.Tests
{
    public class ManageAccountPageSetupAppletTests
    {
        /// <summary>
        /// The order in which the applet offers the Panels groups and the Quick Links on the left
        /// grid; tests index into these arrays, so the order matters.
        /// </summary>
        private static readonly string[] s_SummaryGroups = { "Account Summary", "Balance", "Open Activities", "Resolved Activities", "Logs" };
        private static readonly string[] s_QuickLinks = { "Make a Payment", "New Activity", "View Invoices" };

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own fresh
        /// database file.
        /// </summary>
        private readonly string m_Database = AppletSession.NewDatabase();

        private AppletSession Open(int p_UserKey = 1, params EAppUserPermission[] p_Grants)
        {
            return new AppletSession(m_Database, p_UserKey, p_Grants);
        }

        /// <summary>Opens the node in a new session, moves the rows picked on the left to the right, and saves</summary>
        private AppletSession SaveMovedRight(string p_NodeId, int p_UserKey, params int[] p_LeftRows)
        {
            AppletSession l_Session = Open(p_UserKey);
            Assert.True(l_Session.Select(p_NodeId).IsSuccess);
            l_Session.Pick("gridLeft", p_LeftRows);
            Assert.True(l_Session.Click("OnClickMoveRight").IsSuccess);
            Assert.True(l_Session.Click("OnSaveAccountPageSetup").IsSuccess);
            return l_Session;
        }

        [Fact]
        public void Start_ShowsTheSetupChoices_WithSaveDisabled_AndLoadsTheUsersPreference()
        {
            AppletSession l_Session = Open();

            Assert.True(l_Session.StartResult.IsSuccess);
            // On a fresh database no preference has been saved yet, so the start reports no data
            // found while still counting as a success.
            Assert.True(l_Session.StartResult.IsNoDataFound);
            Assert.Equal("Manage Account Page", l_Session.Applet.TabTitle);
            Assert.Equal(new[] { "Panels", "Quick Links", "Preferences" }, l_Session.Control<Tree>("trAcctPageSetupTree").Nodes.Cast<TreeNode>().Select(l_Node => l_Node.Value));
            Assert.False(l_Session.SaveEnabled);

            // Once user 1 has saved a personal layout, a new session for that user no longer
            // reports no data.
            SaveMovedRight("Panels-Personal", 1, 0);
            Assert.False(Open().StartResult.IsNoDataFound);
        }

        [Fact]
        public void ExpandNode_AddsTheDefaultAndPersonalOptionsUnderTheChoice()
        {
            AppletSession l_Session = Open();

            Assert.True(l_Session.Expand("Quick Links").IsSuccess);

            TreeNode l_Choice = l_Session.Control<Tree>("trAcctPageSetupTree").Nodes[1];
            // Child values use the same "Choice-Option" form that selecting a node parses, while
            // the shown text is the option alone.
            Assert.Equal(new[] { "Quick Links-Default", "Quick Links-Personal" }, l_Choice.ChildNodes.Cast<TreeNode>().Select(l_Node => l_Node.Value));
            Assert.Equal(new[] { "Default", "Personal" }, l_Choice.ChildNodes.Cast<TreeNode>().Select(l_Node => l_Node.Text));
        }

        [Fact]
        public void SelectNode_OfABareChoice_ShowsTheBlankView()
        {
            AppletSession l_Session = Open();
            // A node with grids is selected first, so that the next assertions show the bare
            // choice replacing that view.
            l_Session.Select("Panels-Default");

            Assert.True(l_Session.Select("Preferences").IsSuccess);

            // The grids are gone from the page, and the detail container holds a single control.
            Assert.Null(l_Session.Control<Grid>("gridLeft"));
            Assert.Single(l_Session.Control<UserControlContainer>("uccDetailInfo").Controls.Cast<System.Web.UI.Control>());
        }

        [Fact]
        public void SelectNode_WithAnEmptyId_FailsWithItsMessage()
        {
            // An id of only spaces counts as empty.
            Result l_Result = Open().Select("  ");

            Assert.False(l_Result.IsSuccess);
            Assert.Contains("Unable to get the ID of the selected node.", l_Result.ToString());
        }

        [Fact]
        public void SelectNode_PanelsDefault_OffersTheConfiguredGroups_AndMovesOnlyWithThePermission()
        {
            AppletSession l_Session = Open();

            Assert.True(l_Session.Select("Panels-Default").IsSuccess);

            Assert.Equal(s_SummaryGroups, l_Session.Rows("gridLeft"));
            Assert.Empty(l_Session.Rows("gridRight"));
            // The header is the choice and option in capitals, for example "PANELS SETUP -
            // DEFAULT".
            Assert.Equal("PANELS SETUP - DEFAULT", l_Session.Control<EditBox>("ebGroupSetup").Text);
            Assert.True(l_Session.Control<Button>("btnMoveRight").Enabled);
            // The "use" checkbox is hidden on a Default setup and shown on a Personal one.
            Assert.False(l_Session.Control<CheckBox>("chkUse").Visible);
            Assert.False(l_Session.SaveEnabled);

            // The only grant is the personal panels right, so the Default panels view must be
            // read-only: move, clear and the right grid are all disabled.
            AppletSession l_ReadOnly = Open(1, EAppUserPermission.AccountPagePersonalGroupEdit);
            l_ReadOnly.Select("Panels-Default");
            Assert.False(l_ReadOnly.Control<Button>("btnMoveRight").Enabled);
            Assert.False(l_ReadOnly.Control<Button>("btnClear").Enabled);
            Assert.False(l_ReadOnly.Control<Grid>("gridRight").Enabled);
        }

        [Fact]
        public void SelectNode_QuickLinksPersonal_OffersTheConfiguredLinks_AndMovesOnlyWithThePermission()
        {
            AppletSession l_Session = Open();

            Assert.True(l_Session.Select("Quick Links-Personal").IsSuccess);

            Assert.Equal(s_QuickLinks, l_Session.Rows("gridLeft"));
            Assert.Equal("QUICK LINKS SETUP - PERSONAL", l_Session.Control<EditBox>("ebGroupSetup").Text);
            Assert.True(l_Session.Control<CheckBox>("chkUse").Visible);
            Assert.True(l_Session.Control<Button>("btnMoveLeft").Enabled);

            // Here the user can edit only the default quick links, so the personal view locks both
            // the moves and the "use" checkbox.
            AppletSession l_ReadOnly = Open(1, EAppUserPermission.AccountPageDefaultQuickLinkEdit);
            l_ReadOnly.Select("Quick Links-Personal");
            Assert.False(l_ReadOnly.Control<Button>("btnMoveLeft").Enabled);
            Assert.False(l_ReadOnly.Control<CheckBox>("chkUse").Enabled);
        }

        [Fact]
        public void SelectNode_PreferencesPersonal_ShowsTheUsersPreferenceString()
        {
            AppletSession l_Session = Open(1, EAppUserPermission.AccountPageDefaultPreferEdit);

            Assert.True(l_Session.Select("Preferences-Personal").IsSuccess);

            // The stored string has nine comma fields: the "use" flag, then a flag and a number
            // for each of the Resolved Activities last-days, Resolved Activities most-recent, Logs
            // last-days and Logs most-recent options, in that order; here Logs last-days is
            // "N,30".
            Assert.Equal("Y,Y,15,Y,5,N,30,Y,5", Open().User.Preferences.Get("Billing", "MAP", "LoadPreferences"));
            Assert.True(l_Session.Control<CheckBox>("chkUse").Checked);
            Assert.True(l_Session.Control<CheckBox>("chkResolvedActivitiesLastDays").Checked);
            Assert.Equal("15", l_Session.Control<EditBox>("ebResolvedActivitiesLastDays").Text);
            Assert.True(l_Session.Control<EditBox>("ebResolvedActivitiesLastDays").Required);
            Assert.False(l_Session.Control<CheckBox>("chkLogsLastDays").Checked);
            // Although its stored number is 30, the unchecked Logs last-days box shows an empty
            // text in the personal view and is not required.
            Assert.Equal("", l_Session.Control<EditBox>("ebLogsLastDays").Text);
            Assert.False(l_Session.Control<EditBox>("ebLogsLastDays").Required);
            Assert.Equal("5", l_Session.Control<EditBox>("ebLogsMostRecent").Text);
            Assert.False(l_Session.Control<CheckBox>("chkLogsMostRecent").Enabled);
        }

        [Fact]
        public void MoveRight_MovesThePickedRowsAfterTheShownOnes_AndEnablesSave()
        {
            AppletSession l_Session = Open();
            l_Session.Select("Panels-Default");
            // After Logs (row 4) leaves, the left grid holds Account Summary, Balance, Open
            // Activities and Resolved Activities, so rows 0 and 2 are Account Summary and Open
            // Activities.
            l_Session.Pick("gridLeft", 4);
            l_Session.Click("OnClickMoveRight");
            l_Session.Pick("gridLeft", 0, 2);

            Assert.True(l_Session.Click("OnClickMoveRight").IsSuccess);

            Assert.Equal(new[] { "Balance", "Resolved Activities" }, l_Session.Rows("gridLeft"));
            // The moved rows go after those already on the right, in left-grid order.
            Assert.Equal(new[] { "Logs", "Account Summary", "Open Activities" }, l_Session.Rows("gridRight"));
            // Column 2 holds the position on the right, as a short counting from 1.
            Assert.Equal(new object[] { (short)1, (short)2, (short)3 }, l_Session.Control<Grid>("gridRight").Table.Rows.Cast<DataRow>().Select(l_Row => l_Row[2]));
            Assert.True(l_Session.SaveEnabled);
        }

        [Fact]
        public void MoveLeft_MovesThePickedRowsBack_AndNumbersTheRestAnew_AndEnablesSave()
        {
            // All three quick links are saved on the right first, so moving back row 0 leaves New
            // Activity and View Invoices, renumbered 1 and 2.
            AppletSession l_Session = SaveMovedRight("Quick Links-Default", 1, 0, 1, 2);
            l_Session.Pick("gridRight", 0);

            Assert.True(l_Session.Click("OnClickMoveLeft").IsSuccess);

            Assert.Equal(new[] { "Make a Payment" }, l_Session.Rows("gridLeft"));
            Assert.Equal(new[] { "New Activity", "View Invoices" }, l_Session.Rows("gridRight"));
            Assert.Equal(new object[] { (short)1, (short)2 }, l_Session.Control<Grid>("gridRight").Table.Rows.Cast<DataRow>().Select(l_Row => l_Row[2]));
            Assert.True(l_Session.SaveEnabled);
        }

        [Fact]
        public void Clear_MovesEveryShownRowBack_AndEnablesSave()
        {
            // Rows 1 and 3 are Balance and Resolved Activities.
            AppletSession l_Session = SaveMovedRight("Panels-Personal", 1, 1, 3);

            Assert.True(l_Session.Click("OnClickClear").IsSuccess);

            // Cleared rows are appended after those still on the left, not put back in their
            // offered order.
            Assert.Equal(new[] { "Account Summary", "Open Activities", "Logs", "Balance", "Resolved Activities" }, l_Session.Rows("gridLeft"));
            Assert.Empty(l_Session.Rows("gridRight"));
            Assert.True(l_Session.SaveEnabled);
        }

        [Fact]
        public void Rearrange_PutsTheRowsInTheNewOrder_AndEnablesSave()
        {
            AppletSession l_Session = SaveMovedRight("Panels-Default", 1, 0, 1, 2);

            // After the source id come the old positions in their new order: 2, 0, 1 turns Account
            // Summary, Balance, Open Activities into Open Activities, Account Summary, Balance.
            Assert.True(l_Session.Applet.RaiseEvent("uccDetailInfo$gridRight", "GridRearrangeClosed", "uccDetailInfo$gridRight", 2, 0, 1).IsSuccess);

            Assert.Equal(new[] { "Open Activities", "Account Summary", "Balance" }, l_Session.Rows("gridRight"));
            Assert.True(l_Session.SaveEnabled);
        }

        [Fact]
        public void CheckBoxChange_EnablesAndRequiresItsEditBox_OnlyWhileChecked()
        {
            AppletSession l_Session = Open();
            l_Session.Select("Preferences-Personal");

            // Any checkbox change enables Save.
            Assert.True(l_Session.Check("chkLogsLastDays", true).IsSuccess);
            Assert.True(l_Session.Control<EditBox>("ebLogsLastDays").Enabled);
            Assert.True(l_Session.Control<EditBox>("ebLogsLastDays").Required);
            Assert.True(l_Session.SaveEnabled);

            // Unchecking another option disables only its own edit box; the Logs box stays
            // required.
            l_Session.Check("chkResolvedActivitiesMostRecent", false);
            Assert.False(l_Session.Control<EditBox>("ebResolvedActivitiesMostRecent").Enabled);
            Assert.False(l_Session.Control<EditBox>("ebResolvedActivitiesMostRecent").Required);
            Assert.True(l_Session.Control<EditBox>("ebLogsLastDays").Required);
        }

        [Fact]
        public void SavePersonalPreferences_StoresThemForTheUser_AndShowsThemOnReopening()
        {
            AppletSession l_Session = Open();
            l_Session.Select("Preferences-Personal");
            l_Session.Check("chkUse", false);
            l_Session.Check("chkLogsLastDays", true);
            l_Session.Type("ebLogsLastDays", "45");
            l_Session.Check("chkResolvedActivitiesLastDays", false);
            // Unchecking Resolved Activities last-days and emptying its box stores "N," with no
            // number, which gives "N,N,,Y,5,Y,45,Y,5" below.
            l_Session.Type("ebResolvedActivitiesLastDays", "");

            Assert.True(l_Session.Click("OnSaveAccountPageSetup").IsSuccess);
            // A successful save disables Save again.
            Assert.False(l_Session.SaveEnabled);

            AppletSession l_Reopened = Open();
            Assert.Equal("N,N,,Y,5,Y,45,Y,5", l_Reopened.User.Preferences.Get("Billing", "MAP", "LoadPreferences"));
            l_Reopened.Select("Preferences-Personal");
            Assert.False(l_Reopened.Control<CheckBox>("chkUse").Checked);
            Assert.Equal("45", l_Reopened.Control<EditBox>("ebLogsLastDays").Text);
            Assert.False(l_Reopened.Control<CheckBox>("chkResolvedActivitiesLastDays").Checked);
            // The saved string belongs to user 1 only; user 2 still has none.
            Assert.Null(Open(2).User.Preferences.Get("Billing", "MAP", "LoadPreferences"));
        }

        [Fact]
        public void SavePreferences_WithACheckedOptionOfNoNumber_MarksItsEditBoxInvalid_AndSavesNothing()
        {
            AppletSession l_Session = Open();
            l_Session.Select("Preferences-Personal");
            l_Session.Type("ebResolvedActivitiesMostRecent", "0");
            Assert.True(l_Session.SaveEnabled);

            // A failed validation still returns success; the rejection shows only in the
            // validation message keyed by the prefixed id.
            Assert.True(l_Session.Click("OnSaveAccountPageSetup").IsSuccess);
            Assert.Equal("Entry is invalid.", l_Session.Applet.ValidationMessages["uccDetailInfo$ebResolvedActivitiesMostRecent"]);

            // Text that is not a number is rejected the same way as zero.
            l_Session.Type("ebResolvedActivitiesMostRecent", "some");
            l_Session.Click("OnSaveAccountPageSetup");
            Assert.Equal("Entry is invalid.", l_Session.Applet.ValidationMessages["uccDetailInfo$ebResolvedActivitiesMostRecent"]);

            l_Session.Type("ebResolvedActivitiesMostRecent", "");
            l_Session.Click("OnSaveAccountPageSetup");
            // With the box empty no message is left, and a new session reads the same string as
            // before these edits.
            Assert.Empty(l_Session.Applet.ValidationMessages);
            Assert.Equal("Y,Y,15,Y,5,N,30,Y,5", Open().User.Preferences.Get("Billing", "MAP", "LoadPreferences"));
        }

        [Fact]
        public void SaveDefaultPreferences_UpdatesTheDefaultRow_AndShowsItOnReopening()
        {
            AppletSession l_Session = Open();
            l_Session.Select("Preferences-Default");
            // Unlike the personal view, the default view shows the Logs last-days number while the
            // box is unchecked.
            Assert.Equal("30", l_Session.Control<EditBox>("ebLogsLastDays").Text);
            l_Session.Check("chkLogsLastDays", true);
            l_Session.Type("ebLogsLastDays", "60");
            l_Session.Check("chkResolvedActivitiesLastDays", false);

            Assert.True(l_Session.Click("OnSaveAccountPageSetup").IsSuccess);

            // The default row is shared, so another user sees the saved values.
            AppletSession l_Reopened = Open(2);
            l_Reopened.Select("Preferences-Default");
            Assert.True(l_Reopened.Control<CheckBox>("chkLogsLastDays").Checked);
            Assert.Equal("60", l_Reopened.Control<EditBox>("ebLogsLastDays").Text);
            Assert.False(l_Reopened.Control<CheckBox>("chkResolvedActivitiesLastDays").Checked);
            // The unchecked Resolved Activities last-days box now shows 0.
            Assert.Equal("0", l_Reopened.Control<EditBox>("ebResolvedActivitiesLastDays").Text);

            // With only the personal preference right, saving a default setup is refused.
            AppletSession l_Refused = Open(2, EAppUserPermission.AccountPagePersonalPreferEdit);
            l_Refused.Select("Preferences-Default");
            l_Refused.Check("chkLogsLastDays", false);
            Result l_Result = l_Refused.Click("OnSaveAccountPageSetup");
            Assert.False(l_Result.IsSuccess);
            Assert.Contains("You have no permission to edit this setup.", l_Result.ToString());
            // Reselecting in the earlier session reads the stored default, which the refused save
            // left as it was.
            l_Reopened.Select("Preferences-Default");
            Assert.True(l_Reopened.Control<CheckBox>("chkLogsLastDays").Checked);
        }

        [Theory]
        [InlineData("Panels-Default")]
        [InlineData("Panels-Personal")]
        [InlineData("Quick Links-Default")]
        [InlineData("Quick Links-Personal")]
        public void Save_AddsTheLayout_ThenUpdatesIt_AndReopensAsSaved(string p_NodeId)
        {
            string[] l_Offered = p_NodeId.StartsWith("Panels") ? s_SummaryGroups : s_QuickLinks;
            // Rows are picked in the order 2, 0, but the reopened right grid lists them in
            // left-grid order: offered[0], then offered[2].
            SaveMovedRight(p_NodeId, 1, 2, 0);

            AppletSession l_Reopened = Open();
            l_Reopened.Select(p_NodeId);
            Assert.Equal(new[] { l_Offered[0], l_Offered[2] }, l_Reopened.Rows("gridRight"));
            // The left grid keeps the rest in offered order, without the two moved rows.
            Assert.Equal(l_Offered.Where((l_Name, l_Index) => l_Index != 0 && l_Index != 2), l_Reopened.Rows("gridLeft"));
            Assert.False(l_Reopened.SaveEnabled);

            l_Reopened.Pick("gridLeft", 0);
            // Row 0 on the left is now offered[1], so the right grid becomes offered[0],
            // offered[2], offered[1]; moving back right row 0 leaves offered[2], offered[1].
            l_Reopened.Click("OnClickMoveRight");
            l_Reopened.Pick("gridRight", 0);
            l_Reopened.Click("OnClickMoveLeft");
            Assert.True(l_Reopened.Click("OnSaveAccountPageSetup").IsSuccess);

            AppletSession l_Updated = Open();
            l_Updated.Select(p_NodeId);
            Assert.Equal(new[] { l_Offered[2], l_Offered[1] }, l_Updated.Rows("gridRight"));
            Assert.Equal(l_Offered.Length, l_Updated.Rows("gridLeft").Length + 2);
            // A row moved back lands at the end of the left grid.
            Assert.Equal(l_Offered[0], l_Updated.Rows("gridLeft").Last());

            // The only grant is the personal preference right, which does not cover the layouts of
            // either kind.
            AppletSession l_Refused = Open(2, EAppUserPermission.AccountPagePersonalPreferEdit);
            l_Refused.Select(p_NodeId);
            l_Refused.Pick("gridLeft", 0);
            l_Refused.Click("OnClickMoveRight");
            Assert.False(l_Refused.Click("OnSaveAccountPageSetup").IsSuccess);

            AppletSession l_OtherUser = Open(2);
            l_OtherUser.Select(p_NodeId);
            // A Default layout is shared, so user 2 sees the two saved rows; a Personal layout
            // belongs to user 1 alone, so user 2 sees none.
            Assert.Equal(p_NodeId.EndsWith("Default") ? 2 : 0, l_OtherUser.Rows("gridRight").Length);
        }

        [Fact]
        public void SavePersonalPanelsThenQuickLinks_AsTheFirstUser_KeepsBoth()
        {
            // Each user saves both personal setups, so each user's panels must survive that user's
            // quick links being saved, and the other way round.
            SaveMovedRight("Panels-Personal", 1, 1);
            SaveMovedRight("Quick Links-Personal", 1, 2);
            SaveMovedRight("Quick Links-Personal", 2, 0);
            SaveMovedRight("Panels-Personal", 2, 4);

            AppletSession l_Reopened = Open(1);
            l_Reopened.Select("Panels-Personal");
            // Row 1 of the panels is Balance, and row 2 of the quick links is View Invoices; for
            // user 2, rows 4 and 0 give Logs and Make a Payment.
            Assert.Equal(new[] { "Balance" }, l_Reopened.Rows("gridRight"));
            l_Reopened.Select("Quick Links-Personal");
            Assert.Equal(new[] { "View Invoices" }, l_Reopened.Rows("gridRight"));
            AppletSession l_Second = Open(2);
            l_Second.Select("Panels-Personal");
            Assert.Equal(new[] { "Logs" }, l_Second.Rows("gridRight"));
            l_Second.Select("Quick Links-Personal");
            Assert.Equal(new[] { "Make a Payment" }, l_Second.Rows("gridRight"));
        }

        [Fact]
        public void Save_ThatFails_RollsBackTheSetup()
        {
            AppletSession l_Session = Open();
            l_Session.Select("Panels-Personal");
            l_Session.Pick("gridLeft", 0);
            l_Session.Click("OnClickMoveRight");
            // Dropping this table makes the save fail partway.
            Assert.True(l_Session.User.GetProvider().Execute("DROP TABLE AccountPageGroupLayout").IsSuccess);

            Result l_Result = l_Session.Click("OnSaveAccountPageSetup");

            Assert.False(l_Result.IsSuccess);
            // After the failure Save stays enabled, so the change can be saved again.
            Assert.True(l_Session.SaveEnabled);
            DataTable l_Rows = new DataTable();
            // SQLite returns COUNT as a 64-bit integer, hence the 0L; the sum is zero only if
            // neither table holds a row after the failed save.
            l_Session.User.GetProvider().Query("SELECT (SELECT COUNT(*) FROM AccountPageGroupSetup) + (SELECT COUNT(*) FROM AccountPagePreference)", l_Rows);
            Assert.Equal(0L, l_Rows.Rows[0][0]);
        }
    }
}
