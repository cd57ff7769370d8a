// Test helper: plays the console's part for one user's session of the applet on a test database.
using System;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
    /// <summary>
    /// Each instance starts its own applet, so a new session over the same database sees only what
    /// earlier sessions saved. The folders and database file are static ServerApplication fields
    /// shared by every session, and the assembly attribute above turns off parallel test runs.
    /// </summary>
    internal sealed class AppletSession
    {
        public AppletSession(string p_Database, int p_UserKey = 1, params EAppUserPermission[] p_Grants)
        {
            string l_Folder = AppDomain.CurrentDomain.BaseDirectory;
            ServerApplication.PagesFolder = Path.Combine(l_Folder, "console", "applets", "ManageAccountPageSetup");
            ServerApplication.ConfigFolder = Path.Combine(l_Folder, "config");
            ServerApplication.DatabaseFile = p_Database;
            User = new AppUser { UserKey = p_UserKey };
            // With no grants the user gets every value of EAppUserPermission; any grant passed
            // replaces that full set rather than adding to it.
            foreach (EAppUserPermission l_Grant in p_Grants.Length > 0 ? p_Grants : (EAppUserPermission[])Enum.GetValues(typeof(EAppUserPermission)))
            {
                User.Permissions.Add(l_Grant);
            }
            Applet = new ManageAccountPageSetupApplet();
            // Start runs inside the constructor, so a failed start shows only through StartResult.
            StartResult = Applet.Start(User);
        }

        public AppUser User { get; private set; }
        public ManageAccountPageSetupApplet Applet { get; private set; }
        public Result StartResult { get; private set; }

        /// <summary>
        /// A new database file with the project's schema
        /// </summary>
        public static string NewDatabase()
        {
            // The GUID gives each call its own file in the temp folder.
            string l_File = Path.Combine(Path.GetTempPath(), "welririx-test-" + Guid.NewGuid().ToString("N") + ".db");
            // The file name is set before the provider is fetched and the schema script from the
            // output folder is run through it; a failing script fails the calling test at once.
            ServerApplication.DatabaseFile = l_File;
            Assert.True(new AppUser().GetProvider().Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Billing", "AccountPageSchema.sql"))).IsSuccess);
            return l_File;
        }

        public Result Select(string p_NodeId)
        {
            // ActionNodeId is set first so that the event raised next has a node to act on.
            Control<Tree>("trAcctPageSetupTree").ActionNodeId = p_NodeId;
            return Applet.RaiseEvent("trAcctPageSetupTree", "OnSelectNode");
        }

        public Result Expand(string p_NodeId)
        {
            Control<Tree>("trAcctPageSetupTree").ActionNodeId = p_NodeId;
            return Applet.RaiseEvent("trAcctPageSetupTree", "OnExpandNode");
        }

        public Result Click(string p_Handler)
        {
            // The handler name is passed as both the event source and the event name.
            return Applet.RaiseEvent(p_Handler, p_Handler);
        }

        /// <summary>Selects the rows (from 0) of a grid of the view</summary>
        public void Pick(string p_GridId, params int[] p_Rows)
        {
            // Appends to the grid's current selection; this method clears nothing.
            Control<Grid>(p_GridId).SelectedRows.AddRange(p_Rows);
        }

        public Result Check(string p_CheckBoxId, bool p_Checked)
        {
            Control<CheckBox>(p_CheckBoxId).Checked = p_Checked;
            // The control is found by its bare id, but the event source carries the uccDetailInfo$
            // prefix of the container that holds it.
            return Applet.RaiseEvent("uccDetailInfo$" + p_CheckBoxId, "OnCheckBoxSelectionChange");
        }

        public Result Type(string p_EditBoxId, string p_Text)
        {
            Control<EditBox>(p_EditBoxId).Text = p_Text;
            return Applet.RaiseEvent("uccDetailInfo$" + p_EditBoxId, "OnEditBoxTextChange");
        }

        public T Control<T>(string p_Id) where T : class
        {
            // Gives null when no control has the id or it is of another type, which tests use to
            // check that a grid is gone.
            return Applet.Page.FindControl(p_Id) as T;
        }

        /// <summary>The names in a grid of the view, in order</summary>
        public string[] Rows(string p_GridId)
        {
            // Column 3 of each row holds the name.
            return Control<Grid>(p_GridId).Table.Rows.Cast<DataRow>().Select(l_Row => (string)l_Row[3]).ToArray();
        }

        public bool SaveEnabled
        {
            get { return Control<Button>("btnSave").Enabled; }
        }
    }
}
