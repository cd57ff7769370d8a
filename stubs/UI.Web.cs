// Stand-in for the Welririx console framework (Welririx.UI.Web): the applet base that the console runs,
// its commands and its component list. It plays the console's part as far as the applet needs: it builds
// the page and views from their markup, posts the controls' values with each event, and calls the
// applet's handler by name. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Data;
using Welririx.UI.Web.Controls;
using Welririx.UILogic;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web
{
    public enum PageValidationMode
    {
        Server
    }

    /// <summary>
    /// A command that the applet issues to its page
    /// </summary>
    public abstract class Command
    {
        private readonly object[] m_Arguments;

        protected Command(params object[] p_Arguments)
        {
            m_Arguments = p_Arguments;
        }

        internal abstract Result Apply(Page p_Page);

        public override string ToString()
        {
            return GetType().Name + "(" + string.Join(", ", m_Arguments) + ")";
        }

        protected Result NotFound(string p_Name)
        {
            return new Result(this, 0, ResultSeverity.Error, "No control named " + p_Name);
        }
    }

    public class CmdSetInternalButtonDisabled : Command
    {
        private readonly string m_ButtonId;
        private readonly bool m_Disabled;

        public CmdSetInternalButtonDisabled(string p_ButtonId, bool p_Disabled)
            : base(p_ButtonId, p_Disabled)
        {
            m_ButtonId = p_ButtonId;
            m_Disabled = p_Disabled;
        }

        internal override Result Apply(Page p_Page)
        {
            Controls.Button l_Button = p_Page.FindControl(m_ButtonId) as Controls.Button;
            if (l_Button == null)
            {
                return NotFound(m_ButtonId);
            }
            l_Button.Enabled = !m_Disabled;
            return Result.Success;
        }
    }

    /// <summary>
    /// Sets "enabled" or "Required" of a control (true or false), or else an attribute of its markup
    /// </summary>
    public class CmdSetControlAttribute : Command
    {
        private readonly string m_ControlId;
        private readonly string m_Attribute;
        private readonly object m_Value;

        public CmdSetControlAttribute(string p_ControlId, string p_Attribute, object p_Value)
            : base(p_ControlId, p_Attribute, p_Value)
        {
            m_ControlId = p_ControlId;
            m_Attribute = p_Attribute;
            m_Value = p_Value;
        }

        internal override Result Apply(Page p_Page)
        {
            WebControl l_Control = p_Page.FindControl(m_ControlId) as WebControl;
            EditBox l_EditBox = l_Control as EditBox;
            if (l_Control == null)
            {
                return NotFound(m_ControlId);
            }
            if (string.Equals(m_Attribute, "enabled", StringComparison.OrdinalIgnoreCase))
            {
                l_Control.Enabled = Convert.ToBoolean(m_Value);
            }
            else if (l_EditBox != null && string.Equals(m_Attribute, "required", StringComparison.OrdinalIgnoreCase))
            {
                l_EditBox.Required = Convert.ToBoolean(m_Value);
            }
            else
            {
                l_Control.Attributes[m_Attribute] = Convert.ToString(m_Value);
            }
            return Result.Success;
        }
    }

    /// <summary>
    /// Adds a node under a node of a tree ("Root": at the top); a node already there is kept
    /// </summary>
    public class CmdAddTreeNode : Command
    {
        private readonly string m_TreeId;
        private readonly string m_ParentNodeId;
        private readonly TreeNodeWeb m_Node;

        public CmdAddTreeNode(string p_TreeId, string p_ParentNodeId, TreeNodeWeb p_Node)
            : base(p_TreeId, p_ParentNodeId, p_Node.Value)
        {
            m_TreeId = p_TreeId;
            m_ParentNodeId = p_ParentNodeId;
            m_Node = p_Node;
        }

        internal override Result Apply(Page p_Page)
        {
            Tree l_Tree = p_Page.FindControl(m_TreeId) as Tree;
            if (l_Tree == null)
            {
                return NotFound(m_TreeId);
            }
            TreeNodeCollection l_Nodes = l_Tree.Nodes;
            if (m_ParentNodeId != "Root")
            {
                TreeNode l_Parent = l_Tree.FindNode(m_ParentNodeId);
                if (l_Parent == null)
                {
                    return new Result(this, 0, ResultSeverity.Error, "No tree node " + m_ParentNodeId);
                }
                l_Nodes = l_Parent.ChildNodes;
            }
            if (l_Nodes.Cast<TreeNode>().All(l_Node => l_Node.Value != m_Node.Value))
            {
                l_Nodes.Add(m_Node);
            }
            return Result.Success;
        }
    }

    /// <summary>
    /// The business components of an applet, by id
    /// </summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();
        private readonly AppUser m_User;

        public ComponentList(AppUser p_User)
        {
            m_User = p_User;
        }

        public void Add(object p_Component, string p_Id)
        {
            m_Components[p_Id] = p_Component;
        }

        public void Add(string p_Moniker, string p_Id)
        {
            Add(ServerApplication.NewComponent(p_Moniker, m_User), p_Id);
        }

        public object GetByID(string p_Id)
        {
            object l_Component;
            m_Components.TryGetValue(p_Id, out l_Component);
            return l_Component;
        }
    }

    /// <summary>
    /// Base of the console's applets. The console starts one with Start, raises each event with RaiseEvent
    /// and closes it with Close.
    /// </summary>
    public abstract class VisualApplet
    {
        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();
        private readonly Hashtable m_ControlValues = new Hashtable();
        private readonly Dictionary<string, string> m_ValidationMessages = new Dictionary<string, string>();
        private readonly List<string> m_MessageBoxes = new List<string>();
        private readonly EventContext m_Context = new EventContext();
        private string m_ViewContainerId;

        /// <summary>The applet's page</summary>
        protected abstract string PageUrl { get; }

        /// <summary>The folder of the applet's pages and views</summary>
        protected string PagePath
        {
            get { return ServerApplication.PagesFolder; }
        }

        public PageValidationMode PageValidationMode { get; set; }
        public AppUser CurrentUser { get; private set; }
        public Page Page { get; private set; }
        public bool IsClean { get; set; }
        public string TabTitle { get; private set; }

        public IDictionary<string, string> ValidationMessages
        {
            get { return m_ValidationMessages; }
        }

        public IList<string> MessageBoxes
        {
            get { return m_MessageBoxes; }
        }

        protected ComponentList CompList { get; private set; }

        /// <summary>The event being handled</summary>
        protected EventContext VContext
        {
            get { return m_Context; }
        }

        /// <summary>The values posted with the event, by control name: bool for a check box, string for an edit box</summary>
        protected Hashtable ControlValues
        {
            get { return m_ControlValues; }
        }

        /// <summary>
        /// Starts the applet for the signed-in user as the console does
        /// </summary>
        public Result Start(AppUser p_User)
        {
            CurrentUser = p_User;
            CompList = new ComponentList(p_User);
            Result l_Result = SetDefaultValues();
            if (l_Result.IsSuccess)
            {
                l_Result += InitView();
            }
            if (l_Result.IsSuccess)
            {
                l_Result += InitialLoad();
            }
            return l_Result;
        }

        /// <summary>
        /// Posts the values of the page's and the view's controls, then calls the applet's public handler
        /// of that name for the control that raised the event
        /// </summary>
        public Result RaiseEvent(string p_SourceId, string p_Handler, params object[] p_Arguments)
        {
            MethodInfo l_Handler = GetType().GetMethod(p_Handler);
            if (l_Handler == null || l_Handler.ReturnType != typeof(Result))
            {
                return new Result(this, 0, ResultSeverity.Error, "No handler " + p_Handler);
            }
            m_ControlValues.Clear();
            foreach (KeyValuePair<string, Control> l_Named in NamedControls())
            {
                object l_Value = PostedValue(l_Named.Value);
                if (l_Value != null)
                {
                    m_ControlValues[l_Named.Key] = l_Value;
                }
            }
            m_ValidationMessages.Clear();
            m_MessageBoxes.Clear();
            Page.Commands.Clear();
            m_Context.SourceID = p_SourceId;
            return (Result)l_Handler.Invoke(this, (l_Handler.GetParameters().Length == 0) ? null : new object[] { p_Arguments });
        }

        /// <summary>
        /// Closes the applet as the console does
        /// </summary>
        public void Close()
        {
            CleanUpStateSettings();
        }

        /// <summary>
        /// The controls of the page and of its swapped views, each under the name it is posted by
        /// </summary>
        public IEnumerable<KeyValuePair<string, Control>> NamedControls()
        {
            return Named(Page, string.Empty);
        }

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        protected virtual void CleanUpStateSettings()
        {
        }

        public virtual Result InitView()
        {
            return Result.Success;
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        protected void SaveStateValue(string p_Name, object p_Value)
        {
            m_State[p_Name] = p_Value;
        }

        protected object GetStateValue(string p_Name)
        {
            object l_Value;
            m_State.TryGetValue(p_Name, out l_Value);
            return l_Value;
        }

        protected void ClearStateValue(string p_Name)
        {
            m_State.Remove(p_Name);
        }

        /// <summary>
        /// Builds the applet's page from its markup
        /// </summary>
        protected Result SetViewPage(string p_Url)
        {
            Control l_Page;
            Result l_Result = BuildFromMarkup(p_Url, out l_Page);
            if (l_Result.IsSuccess)
            {
                Page = (Page)l_Page;
            }
            return l_Result;
        }

        protected Result SetViewTabTitle(string p_Title)
        {
            TabTitle = p_Title;
            return Result.Success;
        }

        /// <summary>
        /// Builds the view from its markup and puts it into the container, in place of the view there;
        /// nothing is posted for the new view's controls yet
        /// </summary>
        protected Result SwapView(string p_ContainerId, string p_Url)
        {
            Control l_Container = Page.FindControl(p_ContainerId) as UserControlContainer;
            if (l_Container == null)
            {
                return new Result(this, 0, ResultSeverity.Error, "No container " + p_ContainerId);
            }
            Control l_View;
            Result l_Result = BuildFromMarkup(p_Url, out l_View);
            if (l_Result.IsSuccess)
            {
                l_Container.Controls.Clear();
                l_Container.Controls.Add(l_View);
                m_ViewContainerId = p_ContainerId;
                foreach (string l_Name in m_ControlValues.Keys.Cast<string>().Where(l_Key => l_Key.StartsWith(p_ContainerId + "$")).ToList())
                {
                    m_ControlValues.Remove(l_Name);
                }
            }
            return l_Result;
        }

        /// <summary>The value posted for the control of that name; null when none was posted</summary>
        protected object GetControlValue(string p_Name)
        {
            return m_ControlValues[p_Name];
        }

        /// <summary>The name of a control of the swapped view</summary>
        protected string GetDecoratedName(string p_Id)
        {
            return (m_ViewContainerId == null) ? p_Id : m_ViewContainerId + "$" + p_Id;
        }

        protected Control FindControl(string p_Id)
        {
            return Page.FindControl(p_Id);
        }

        protected Result SetControlValueContaining(string p_Id, object p_Value)
        {
            ITextControl l_Control = FindControl(p_Id) as ITextControl;
            if (l_Control == null)
            {
                return new Result(this, 0, ResultSeverity.Error, "No text control " + p_Id);
            }
            l_Control.Text = Convert.ToString(p_Value);
            return Result.Success;
        }

        protected void SetValidationMessage(string p_Name, string p_Message)
        {
            m_ValidationMessages[p_Name] = p_Message;
        }

        /// <summary>
        /// Server-side validation: every required edit box has text
        /// </summary>
        public bool ValidatePageControls()
        {
            return NamedControls().Select(l_Named => l_Named.Value).OfType<EditBox>().All(l_EditBox => !l_EditBox.Required || l_EditBox.Text.Length > 0);
        }

        protected Result OpenMessageBox(string p_Message)
        {
            m_MessageBoxes.Add(p_Message);
            return Result.Success;
        }

        /// <summary>
        /// The rearrange dialog of a grid closed: arrInfo holds the grid's name, then its row indexes in the new order
        /// </summary>
        public Result GridRearrangeClosed(params object[] arrInfo)
        {
            Grid l_Grid = FindControl(Convert.ToString(arrInfo[0])) as Grid;
            if (l_Grid == null)
            {
                return new Result(this, 0, ResultSeverity.Error, "No grid " + arrInfo[0]);
            }
            DataTable l_Rows = l_Grid.Table.Copy();
            l_Grid.Table.Clear();
            foreach (object l_Index in arrInfo.Skip(1))
            {
                l_Grid.Table.ImportRow(l_Rows.Rows[Convert.ToInt32(l_Index)]);
            }
            l_Grid.SelectedRows.Clear();
            return Result.Success;
        }

        private static IEnumerable<KeyValuePair<string, Control>> Named(Control p_Parent, string p_Prefix)
        {
            foreach (Control l_Control in p_Parent.Controls)
            {
                if (l_Control.ID != null)
                {
                    yield return new KeyValuePair<string, Control>(p_Prefix + l_Control.ID, l_Control);
                }
                string l_Prefix = (l_Control is UserControlContainer) ? l_Control.ID + "$" : p_Prefix;
                foreach (KeyValuePair<string, Control> l_Named in Named(l_Control, l_Prefix))
                {
                    yield return l_Named;
                }
            }
        }

        private static object PostedValue(Control p_Control)
        {
            if (p_Control is Controls.CheckBox)
            {
                return ((Controls.CheckBox)p_Control).Checked;
            }
            if (p_Control is EditBox)
            {
                return ((EditBox)p_Control).Text;
            }
            if (p_Control is Grid)
            {
                return new GridState((Grid)p_Control);
            }
            if (p_Control is Tree)
            {
                return new TreeSelectionState(((Tree)p_Control).ActionNodeId);
            }
            return null;
        }

        private Result BuildFromMarkup(string p_Url, out Control p_Root)
        {
            p_Root = null;
            if (!File.Exists(p_Url))
            {
                return new Result(this, 0, ResultSeverity.Error, "No page or view at " + p_Url);
            }
            string l_Markup = File.ReadAllText(p_Url);
            Dictionary<string, string> l_TagNamespaces = new Dictionary<string, string>();
            foreach (Match l_Directive in Regex.Matches(l_Markup, @"<%@\s*(\w+)(.*?)%>", RegexOptions.Singleline))
            {
                Dictionary<string, string> l_Attributes = Attributes(l_Directive.Groups[2].Value);
                if (l_Directive.Groups[1].Value == "Register")
                {
                    l_TagNamespaces[l_Attributes["TagPrefix"]] = l_Attributes["Namespace"];
                }
                else if (l_Attributes.ContainsKey("Inherits"))
                {
                    p_Root = (Control)Activator.CreateInstance(ServerApplication.FindType(l_Attributes["Inherits"]));
                }
            }
            foreach (Match l_Tag in Regex.Matches(l_Markup, @"<(\w+):(\w+)([^>]*)>"))
            {
                Control l_Control = (Control)Activator.CreateInstance(ServerApplication.FindType(l_TagNamespaces[l_Tag.Groups[1].Value] + "." + l_Tag.Groups[2].Value));
                l_Control.ID = Attributes(l_Tag.Groups[3].Value)["ID"];
                p_Root.Controls.Add(l_Control);
                FieldInfo l_Field = p_Root.GetType().GetField(l_Control.ID, BindingFlags.Instance | BindingFlags.NonPublic);
                if (l_Field != null)
                {
                    l_Field.SetValue(p_Root, l_Control);
                }
            }
            return Result.Success;
        }

        private static Dictionary<string, string> Attributes(string p_Text)
        {
            return Regex.Matches(p_Text, "(\\w+)=\"([^\"]*)\"").Cast<Match>().ToDictionary(l_Match => l_Match.Groups[1].Value, l_Match => l_Match.Groups[2].Value);
        }
    }
}
