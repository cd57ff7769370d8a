// Plays the Welririx console's part for the Manage Account Page setup applet: signs in a user, starts the
// applet, then reads one event a line from standard input and prints what the applet made of it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;

namespace ManageAccountPageConsole
{
    public static class Program
    {
        /// <summary>
        /// Maps each button event name, as typed at the start of a line, to the ID of the button
        /// that raises it. Run uses it to find that button, so the button's enabled and visible
        /// state decides whether the event goes through.
        /// </summary>
        private static readonly Dictionary<string, string> s_Buttons = new Dictionary<string, string>
        {
            { "OnClickMoveRight", "btnMoveRight" }, { "OnClickMoveLeft", "btnMoveLeft" }, { "OnClickClear", "btnClear" }, { "OnSaveAccountPageSetup", "btnSave" }
        };

        public static int Main(string[] p_Args)
        {
            // The defaults are a database file, user key 1, and every permission of
            // EAppUserPermission joined by commas. The arguments replace or add to these.
            Dictionary<string, string> l_Options = new Dictionary<string, string> { { "--db", "welririx.db" }, { "--user", "1" }, { "--grant", string.Join(",", Enum.GetNames(typeof(EAppUserPermission))) } };
            // Arguments are read two at a time as an option and its value, and an odd last
            // argument is ignored. For example, "--user 7 --grant A" gives user 7 with permission
            // A only.
            for (int i = 0; i + 1 < p_Args.Length; i += 2)
            {
                l_Options[p_Args[i]] = p_Args[i + 1];
            }
            string l_Folder = AppDomain.CurrentDomain.BaseDirectory;
            ServerApplication.PagesFolder = Path.Combine(l_Folder, "console", "applets", "ManageAccountPageSetup");
            ServerApplication.ConfigFolder = Path.Combine(l_Folder, "config");
            ServerApplication.DatabaseFile = l_Options["--db"];

            AppUser l_User = new AppUser { UserKey = int.Parse(l_Options["--user"]) };
            // Each comma-separated name is trimmed and parsed as a permission. An unknown name
            // makes Enum.Parse throw here, before the loop whose catch prints errors.
            foreach (string l_Grant in l_Options["--grant"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                l_User.Permissions.Add((EAppUserPermission)Enum.Parse(typeof(EAppUserPermission), l_Grant.Trim()));
            }
            // When the database file does not exist yet, the schema script runs through the user's
            // provider before the applet starts.
            if (!File.Exists(ServerApplication.DatabaseFile))
            {
                l_User.GetProvider().Execute(File.ReadAllText(Path.Combine(l_Folder, "Billing", "AccountPageSchema.sql")));
            }

            ManageAccountPageSetupApplet l_Applet = new ManageAccountPageSetupApplet();
            // Start runs before any line is read, and its result and the page it leaves are
            // printed as the "start" event.
            Show(l_Applet, "start", l_Applet.Start(l_User));
            string l_Line;
            // Reading goes on until the end of input, one event a line. An exception from a line
            // is printed with its inner exception's message when there is one, and the next line
            // is still read.
            while ((l_Line = Console.ReadLine()) != null)
            {
                try
                {
                    Run(l_Applet, l_Line.Trim());
                }
                catch (Exception l_Exception)
                {
                    Console.WriteLine("error: " + (l_Exception.InnerException ?? l_Exception).Message);
                }
            }
            return 0;
        }

        private static void Run(ManageAccountPageSetupApplet p_Applet, string p_Line)
        {
            // A line is a verb, usually then a control ID, then arguments, split on spaces. For
            // example, "type txtName My page" gives the words type, txtName, My and page.
            string[] l_Words = p_Line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (l_Words.Length == 0)
            {
                return;
            }
            // This is the line after the verb. It is the node ID for expand and select, and the
            // control ID followed by the text for type.
            string l_Rest = p_Line.Substring(l_Words[0].Length).Trim();
            // The second word names the control the verb acts on. Name turns it into its posted
            // name, so controls inside the swapped view are found too.
            Control l_Control = (l_Words.Length > 1) ? p_Applet.Page.FindControl(Name(p_Applet, l_Words[1])) : null;
            string l_ButtonId;
            // For a button event the control is the button itself, replacing any control named by
            // the second word.
            if (s_Buttons.TryGetValue(l_Words[0], out l_ButtonId))
            {
                l_Control = p_Applet.Page.FindControl(Name(p_Applet, l_ButtonId));
            }
            WebControl l_WebControl = l_Control as WebControl;
            // Only a WebControl is checked, so a control that is not found or is not a WebControl
            // passes on to the switch.
            if (l_WebControl != null && !(l_WebControl.Enabled && l_WebControl.Visible))
            {
                // as in a browser, a disabled or hidden control takes no input
                Console.WriteLine(l_WebControl.ID + " is disabled or hidden, skipped: " + p_Line);
                return;
            }
            switch (l_Words[0])
            {
                // The node ID is set on the tree before the event is raised. Expand and select
                // differ only in the event's name.
                case "expand":
                case "select":
                    ((Tree)p_Applet.Page.FindControl("trAcctPageSetupTree")).ActionNodeId = l_Rest;
                    Show(p_Applet, p_Line, p_Applet.RaiseEvent("trAcctPageSetupTree", (l_Words[0] == "expand") ? "OnExpandNode" : "OnSelectNode"));
                    return;
                case "pick":
                    // Picking only changes the grid's selection and raises no event. Rows are
                    // numbered from 1 on the line and stored from 0, so "pick grdA 1 3" selects
                    // indexes 0 and 2.
                    if (l_Control is Grid)
                    {
                        ((Grid)l_Control).SelectedRows.Clear();
                        ((Grid)l_Control).SelectedRows.AddRange(l_Words.Skip(2).Select(l_Row => int.Parse(l_Row) - 1));
                        Console.WriteLine("picked " + string.Join(" ", l_Words.Skip(2)) + " in " + l_Words[1]);
                        return;
                    }
                    // A verb whose control has the wrong type, or whose line has the wrong words,
                    // leaves the switch and is reported as an unknown line.
                    break;
                case "check":
                    // The line needs exactly three words: the check box, then "on" to check it or
                    // any other word to uncheck it.
                    if (l_Control is Welririx.UI.Web.Controls.CheckBox && l_Words.Length == 3)
                    {
                        ((Welririx.UI.Web.Controls.CheckBox)l_Control).Checked = l_Words[2] == "on";
                        Show(p_Applet, p_Line, p_Applet.RaiseEvent(Name(p_Applet, l_Words[1]), "OnCheckBoxSelectionChange"));
                        return;
                    }
                    break;
                case "type":
                    // The text is everything after the control ID, inner spaces kept, so "type
                    // txtName My page" sets "My page".
                    if (l_Control is EditBox)
                    {
                        ((EditBox)l_Control).Text = l_Rest.Substring(l_Words[1].Length).Trim();
                        Show(p_Applet, p_Line, p_Applet.RaiseEvent(Name(p_Applet, l_Words[1]), "OnEditBoxTextChange"));
                        return;
                    }
                    break;
                case "rearrange":
                    if (l_Control is Grid)
                    {
                        // The event info is the grid's posted name followed by the new row order
                        // as zero-based indexes. For example, "rearrange grdA 2 1 3" gives the
                        // name, then 1, 0 and 2.
                        object[] l_Info = new object[] { Name(p_Applet, l_Words[1]) }.Concat(l_Words.Skip(2).Select(l_Row => (object)(int.Parse(l_Row) - 1))).ToArray();
                        Show(p_Applet, p_Line, p_Applet.RaiseEvent(Name(p_Applet, l_Words[1]), "GridRearrangeClosed", l_Info));
                        return;
                    }
                    break;
                case "close":
                    p_Applet.Close();
                    Console.WriteLine("closed");
                    return;
                default:
                    // Any other verb is raised only when it is a button event listed in s_Buttons
                    // and its button was found. The event is raised under the button's posted
                    // name, with the verb as the event.
                    if (l_ButtonId != null && l_Control != null)
                    {
                        Show(p_Applet, p_Line, p_Applet.RaiseEvent(Name(p_Applet, l_ButtonId), l_Words[0]));
                        return;
                    }
                    break;
            }
            Console.WriteLine("unknown line, skipped: " + p_Line);
        }

        /// <summary>
        /// The name a control is posted by: a control of the swapped view is decorated with its container
        /// </summary>
        private static string Name(ManageAccountPageSetupApplet p_Applet, string p_Id)
        {
            // The first named control whose name is the ID itself, or ends in "$" and the ID, is
            // taken; for example, "btnSave" matches "pnlView$btnSave". With no match the ID comes
            // back unchanged.
            return p_Applet.NamedControls().Select(l_Named => l_Named.Key).FirstOrDefault(l_Name => l_Name == p_Id || l_Name.EndsWith("$" + p_Id)) ?? p_Id;
        }

        /// <summary>
        /// Prints the event and its result, the page's commands, the tab title and the tree. It
        /// then prints the named grids, check boxes, edit boxes and buttons, followed by the
        /// validation messages and message boxes.
        /// </summary>
        private static void Show(ManageAccountPageSetupApplet p_Applet, string p_Event, Result p_Result)
        {
            Console.WriteLine("== " + p_Event);
            Console.WriteLine("result: " + p_Result);
            foreach (object l_Command in p_Applet.Page.Commands)
            {
                Console.WriteLine("command: " + l_Command);
            }
            Console.WriteLine("title: " + p_Applet.TabTitle);
            Console.WriteLine("tree:");
            ShowNodes(((Tree)p_Applet.Page.FindControl("trAcctPageSetupTree")).Nodes, "  ");
            foreach (KeyValuePair<string, Control> l_Named in p_Applet.NamedControls())
            {
                Grid l_Grid = l_Named.Value as Grid;
                WebControl l_Control = l_Named.Value as WebControl;
                if (l_Grid != null)
                {
                    Console.WriteLine(l_Named.Key + ":" + (l_Grid.Enabled ? "" : " (disabled)"));
                    int l_Row = 0;
                    foreach (DataRow l_DataRow in l_Grid.Table.Rows)
                    {
                        // Rows are numbered from 1 for display, while the selection mark tests the
                        // zero-based index. Columns are read by position: column 3 comes first,
                        // then 0, 1 and 2, labelled setup, key and order.
                        Console.WriteLine("  " + (++l_Row) + ". " + l_DataRow[3] + "  [setup " + l_DataRow[0] + ", key " + l_DataRow[1] + ", order " + l_DataRow[2] + "]" + (l_Grid.SelectedRows.Contains(l_Row - 1) ? " *" : ""));
                    }
                }
                else if (l_Named.Value is System.Web.UI.WebControls.CheckBox || l_Named.Value is EditBox || l_Named.Value is Welririx.UI.Web.Controls.Button)
                {
                    EditBox l_EditBox = l_Named.Value as EditBox;
                    System.Web.UI.WebControls.CheckBox l_CheckBox = l_Named.Value as System.Web.UI.WebControls.CheckBox;
                    Console.WriteLine(l_Named.Key + ":"
                        + ((l_CheckBox != null) ? (l_CheckBox.Checked ? " [x]" : " [ ]") : "")
                        + ((l_EditBox != null) ? " '" + l_EditBox.Text + "'" + (l_EditBox.Required ? " required" : "") : "")
                        + (l_Control.Enabled ? " enabled" : " disabled")
                        + (l_Control.Visible ? "" : " hidden"));
                }
            }
            foreach (KeyValuePair<string, string> l_Message in p_Applet.ValidationMessages)
            {
                Console.WriteLine("validation: " + l_Message.Key + ": " + l_Message.Value);
            }
            foreach (string l_Message in p_Applet.MessageBoxes)
            {
                Console.WriteLine("message: " + l_Message);
            }
        }

        /// <summary>
        /// Nodes are printed depth first, each level indented two more spaces, so a child of a root
        /// node starts at four spaces.
        /// </summary>
        private static void ShowNodes(TreeNodeCollection p_Nodes, string p_Indent)
        {
            foreach (TreeNode l_Node in p_Nodes)
            {
                Console.WriteLine(p_Indent + l_Node.Value);
                ShowNodes(l_Node.ChildNodes, p_Indent + "  ");
            }
        }
    }
}
