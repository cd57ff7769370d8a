// Stand-in for the Welririx console framework (Welririx.UI.Web.Controls): its server controls, each on
// its ASP.NET counterpart. See README.md.
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    /// <summary>
    /// A page of the console: it applies the applet's commands to its controls and keeps them for the host
    /// </summary>
    public class Page : System.Web.UI.Page
    {
        private readonly List<Command> m_Commands = new List<Command>();

        /// <summary>The commands applied since the host last cleared them</summary>
        public List<Command> Commands
        {
            get { return m_Commands; }
        }

        public Result AddCommand(Command p_Command)
        {
            Result l_Result = p_Command.Apply(this);
            if (l_Result.IsSuccess)
            {
                m_Commands.Add(p_Command);
            }
            return l_Result;
        }

        /// <summary>
        /// Finds a control by its ID, on the page first and then in the swapped views,
        /// or by the decorated name "container$ID" of a control in a swapped view
        /// </summary>
        public override Control FindControl(string p_Name)
        {
            int l_Separator = p_Name.IndexOf('$');
            Control l_Root = (l_Separator < 0) ? this : Find(this, p_Name.Substring(0, l_Separator));
            return (l_Root == null) ? null : Find(l_Root, p_Name.Substring(l_Separator + 1));
        }

        private static Control Find(Control p_Root, string p_Id)
        {
            foreach (Control l_Control in p_Root.Controls)
            {
                if (l_Control.ID == p_Id)
                {
                    return l_Control;
                }
            }
            foreach (Control l_Control in p_Root.Controls)
            {
                Control l_Found = Find(l_Control, p_Id);
                if (l_Found != null)
                {
                    return l_Found;
                }
            }
            return null;
        }
    }

    public class Button : System.Web.UI.WebControls.Button
    {
    }

    public class CheckBox : System.Web.UI.WebControls.CheckBox
    {
    }

    /// <summary>
    /// A text box that may be required
    /// </summary>
    public class EditBox : TextBox
    {
        public bool Required { get; set; }
    }

    /// <summary>
    /// A grid of rows, several of which may be selected
    /// </summary>
    public class Grid : GridView
    {
        private readonly DataTable m_Table = new DataTable();
        private readonly List<int> m_SelectedRows = new List<int>();

        public DataTable Table
        {
            get { return m_Table; }
        }

        /// <summary>Indexes of the selected rows</summary>
        public List<int> SelectedRows
        {
            get { return m_SelectedRows; }
        }

        public Result AddData(DataTable p_Table)
        {
            m_Table.Merge(p_Table);
            return Result.Success;
        }
    }

    /// <summary>
    /// A tree; the host sets the node that an event acts on
    /// </summary>
    public class Tree : TreeView
    {
        private string m_ActionNodeId = string.Empty;

        public string ActionNodeId
        {
            get { return m_ActionNodeId; }
            set { m_ActionNodeId = value; }
        }
    }

    /// <summary>
    /// A node of a tree: its id is the node's value
    /// </summary>
    public class TreeNodeWeb : TreeNode
    {
        public TreeNodeWeb(string p_Id, string p_Text)
            : base(p_Text, p_Id)
        {
        }

        public string IconUrl
        {
            get { return ImageUrl; }
            set { ImageUrl = value; }
        }

        public bool MightHaveChildren
        {
            get { return PopulateOnDemand; }
            set { PopulateOnDemand = value; }
        }
    }

    public class GroupArea : Panel
    {
    }

    public class GroupBox : Panel
    {
    }

    public class Splitter : Panel
    {
    }

    public class NavigationBar : Menu
    {
    }

    /// <summary>
    /// The place on a page that a view is swapped into
    /// </summary>
    public class UserControlContainer : PlaceHolder
    {
    }
}
