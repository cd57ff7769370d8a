/*
 * Server-side applet behind the account page setup screen, where panels, quick links and
 * preferences are each configured in a Default and a Personal variant. A tree lists the three
 * setup choices; expanding one adds its two option nodes, and selecting an option swaps in a
 * detail view, records the choice, option and an Add or Update save action in state, and fills
 * either two grids (right: items shown on the account page in display order; left: items not
 * shown) or a set of preference checkboxes and edit boxes. The move, clear, rearrange, checkbox
 * and text handlers rebuild the grids through DataTables or adjust controls, and enable Save. The
 * save handler checks the edit permission for the recorded choice and option, then writes default
 * or personal preferences directly or, inside one transaction, a setup record, its layout
 * collection and, for a new personal setup, the user's page preference record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using static Welririx.Core.ServerApplication;
using Welririx.Data;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.Core.AccessControl;
using Welririx.UI.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.ConfigurationNew.Derived.Billing;

namespace Welririx.Billing
{
    /// <summary>
    /// Applet for setting up the panels, quick links and preferences of the account page.
    /// </summary>
    public class ManageAccountPageSetupApplet : VisualApplet
    {
        #region Element ID constants
        // Define component id constants
        private const string m_PagePreference_Component = "AccountPagePreference";
        /// <summary>
        /// Together with the page preference ID above, these are CompList keys; InitialLoad adds
        /// the page preference component under its key and the save handler fetches it back with
        /// GetByID using the same string.
        /// </summary>
        private const string m_GroupSetup_Component = "AccountPageGroupSetup";
        private const string m_GroupLayout_Component = "AccountPageGroupLayout";
        private const string m_QLinkSetup_Component = "AccountPageQLinkSetup";
        private const string m_QLinkLayout_Component = "AccountPageQLinkLayout";

        /// <summary>
        /// Monikers name the component types that ServerApplication.NewComponent and CompList.Add
        /// create; the save handler creates one new layout component from a layout moniker for
        /// every grid row it writes.
        /// </summary>
        private const string m_PagePreference_ComponentMoniker = "Welririx.Billing.AccountPagePreference";
        private const string m_GroupSetup_ComponentMoniker = "Welririx.Billing.AccountPageGroupSetup";
        private const string m_GroupLayout_ComponentMoniker = "Welririx.Billing.AccountPageGroupLayout";
        private const string m_QLinkSetup_ComponentMoniker = "Welririx.Billing.AccountPageQLinkSetup";
        private const string m_QLinkLayout_ComponentMoniker = "Welririx.Billing.AccountPageQLinkLayout";

        /// <summary>
        /// SetDefaultValues creates the default-preferences component from this moniker and stores
        /// it under m_Preferences_Component; ShowOptionDetail and the save handler fetch it by that
        /// ID, so the two strings must stay paired.
        /// </summary>
        private const string m_Preferences_ComponentMoniker = "Welririx.Billing.MapDefaultPreferences";
        private const string m_Preferences_Component = "MapDefaultPreferences";

        /// <summary>
        /// IDs of the layout and setup collections, kept beside their monikers below.
        /// </summary>
        private const string m_GroupLayout_ComponentCollection = "AccountPageGroupLayoutCollection";
        private const string m_GroupSetup_ComponentCollection = "AccountPageGroupSetupCollection";
        private const string m_QLinkLayout_ComponentCollection = "AccountPageQLinkLayoutCollection";
        private const string m_QLinkSetup_ComponentCollection = "AccountPageQLinkSetupCollection";

        /// <summary>
        /// ShowOptionDetail and the save handler build a layout collection from these monikers on
        /// each call, so every load or save works on a collection created for that request.
        /// </summary>
        private const string m_GroupLayout_ComponentCollectionMoniker = "Welririx.Billing.AccountPageGroupLayoutCollection";
        private const string m_Group_ComponentCollectionMoniker = "Welririx.Billing.AccountPageGroupCollection";
        private const string m_QLinkLayout_ComponentCollectionMoniker = "Welririx.Billing.AccountPageQLinkLayoutCollection";
        private const string m_QLink_ComponentCollectionMoniker = "Welririx.Billing.AccountPageQLinkCollection";

        /// <summary>
        /// The three choice names are at once the tree node text, the root node ID and the value
        /// kept in the selected-choice state, so renaming one changes all three uses together.
        /// </summary>
        private const string m_IconsPath = @"Billing\Account Page Setup\";
        private const string m_PANELS = "Panels";
        private const string m_QUICKLINKS = "Quick Links";
        private const string m_PREFERENCES = "Preferences";

        /// <summary>
        /// Option names: the second half of option node IDs such as "Panels-Default", and the value
        /// kept in the selected-option state; the save handler compares against them exactly, so
        /// spelling and case must match.
        /// </summary>
        private const string m_DEFAULT = "Default";
        private const string m_PERSONAL = "Personal";

        // =========================================================================
        // The overall hierarchy of the Tree setup for Account Page Setup is:
        //	
        //  Setup Titles: This is like the start of the tree.
        //      Panels
        //      Quick Links
        //      Preferences
        //      
        //  Setup Types
        //      Personal and Default
        // 
        // =========================================================================
        private const string m_TreeId = "trAcctPageSetupTree";
        /// <summary>
        /// The right grid holds items shown on the account page in display order, the left grid
        /// items that are not shown. GetControlValue is called with GetDecoratedName for these IDs,
        /// while FindControl takes the raw ID.
        /// </summary>
        private const string m_LeftGridId = "gridLeft";
        private const string m_RightGridId = "gridRight";
        private const string m_GroupSetupTitleId = "ebGroupSetup";
        private const string m_NavigationBarId = "NavTop";
        /// <summary>
        /// Handlers that change the grids or a field re-enable btnSave through
        /// CmdSetInternalButtonDisabled; InitialLoad, loading a detail view and a successful save
        /// disable it again.
        /// </summary>
        private const string m_SaveBtnId = "btnSave";
        private const string m_MoveLeftBtnId = "btnMoveLeft";
        private const string m_MoveRightBtnId = "btnMoveRight";
        private const string m_ClearBtnId = "btnClear";
        /// <summary>
        /// chkUse is made visible only for the Personal option; its checked state becomes the first
        /// field of the personal preference string.
        /// </summary>
        private const string m_UseChkBoxId = "chkUse";

        /// <summary>
        /// State keys: ShowOptionDetail writes the selected choice, option and save action, the
        /// checkbox handler sets the use-default change flag, and the save handler reads all four
        /// to decide what to write.
        /// </summary>
        private const string m_State_SelectChoice = "Selected Choice";
        private const string m_State_SelectOption = "Selected Option";
        private const string m_State_SaveAction = "Save Action";
        private const string m_State_UseDefault_Change = "Use Default Change";

        /// <summary>
        /// Save action values kept under m_State_SaveAction: Add when no stored layout was found
        /// for the opened view, Update when one was loaded and after any successful save.
        /// </summary>
        private const string m_Add = "Add";
        private const string m_Update = "Update";
        #endregion

        #region Result codes
        /// <summary>
        /// Applet result codes
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Component is null
            /// </summary>
            public const long ComponentIsNull = 0;
            /// <summary>
            /// Fail opertion
            /// </summary>
            public const long FAILOperation = 1;
            /// <summary>
            /// Object is null
            /// </summary>
            public const long ObjectIsNull = 2;
            /// <summary>
            /// Invalid opertional request
            /// </summary>
            public const long INVALIDOperation = 3;
            /// <summary>
            /// No Refresh
            /// </summary>
            public const long NORefresh = 4;
        }
        #endregion

        /// <summary>
        /// Holds the three setup choices with their two options and, after ParseTreeNode, the
        /// current selected choice and option; the tree handlers and LoadOptionNodes read its
        /// Selected properties, so parsing must come before option nodes are built.
        /// </summary>
        private AccountPageSetupChoice m_AccountPageSetupChoiceObj;
        /// <summary>
        /// Sizes for the AccountPageSetupChoice constructor; they match the three AddSetupChoice
        /// calls and the two options passed to each AddOption call in
        /// InitializeSetupChoicesAndOptions.
        /// </summary>
        private const int m_ACCTPAGE_CHOICE_COUNT = 3;
        private const int m_SETUP_OPTION_COUNT = 2;

        /// <summary>
        /// The page path
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/ManageAccountPageSetup.aspx";
            }
        }

        /// <summary>
        /// Constructor, initialize AccountPageSetupChoice object with the 3 main setup choices, "Panels",
        /// "Quick links", and "Preferences" and it's two options, "Default" and "Personal".
        /// </summary>
        public ManageAccountPageSetupApplet()
            : base()
        {
            // Each applet instance builds its own choice list; the object must exist before
            // InitializeSetupChoicesAndOptions fills it with choices and options.
            m_AccountPageSetupChoiceObj = new AccountPageSetupChoice(ManageAccountPageSetupApplet.m_ACCTPAGE_CHOICE_COUNT, ManageAccountPageSetupApplet.m_SETUP_OPTION_COUNT);
            InitializeSetupChoicesAndOptions();
        }

        /// <summary>
        /// Sets the page validation mode, resets the use default change flag and
        /// adds the default preferences component.
        /// </summary>
        /// <returns>Result</returns>
        protected override Result SetDefaultValues()
        {
            // Validation runs on the server side, which is where ValidatePageControls is called
            // during the preferences save.
            PageValidationMode = PageValidationMode.Server;
            Result l_ScriptResult = base.SetDefaultValues();

            if (l_ScriptResult.IsSuccess)
            {
                // The save handler unboxes this state value straight to bool, so it is seeded as
                // false here; the checkbox handler is what sets it to true.
                SaveStateValue(ManageAccountPageSetupApplet.m_State_UseDefault_Change, false);

                // Registers the default-preferences component under m_Preferences_Component so the
                // Preferences view and the save handler can later fetch it by that ID.
                CompList.Add(NewComponent(m_Preferences_ComponentMoniker, CurrentUser), m_Preferences_Component);
            }

            return l_ScriptResult;
        }


        /// <summary>
        /// Cleanup State Settings in Query Page
        /// </summary>
        protected override void CleanUpStateSettings()
        {

            // Base cleanup runs first, then the four keys this applet owns are cleared, so a later
            // visit does not start with a stale choice, option, save action or change flag.
            base.CleanUpStateSettings();

            ClearStateValue(m_State_SelectChoice);
            ClearStateValue(m_State_SelectOption);
            ClearStateValue(m_State_SaveAction);
            ClearStateValue(m_State_UseDefault_Change);
        }

        /// <summary> Initiates the View.</summary>
        /// <returns> Result indicates status of Set method. </returns>
        public override Result InitView()
        {
            return SetViewPage(this.PageUrl);
        }


        /// <summary>
        /// Override the InitialLoad the Component in the big loop
        /// </summary>
        /// <returns>Result</returns>
        protected override Result InitialLoad()
        {
            // Each later step runs only while the accumulated Result is still successful.
            Result l_Result = base.InitialLoad();

            if (l_Result.IsSuccess)
            {
                l_Result += SetViewTabTitle("Manage Account Page");
            }

            if (l_Result.IsSuccess)
            {
                // Only the three root nodes are added at load time; option nodes are added under a
                // root when it is expanded.
                l_Result += LoadSetupChoiceNodes();
                if (l_Result.IsSuccess)
                {
                    // Save starts disabled and stays so until a handler records a change.
                    l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, true));
                }
                if (l_Result.IsSuccess)
                {
                    // The current user's page preference record is loaded once and kept in
                    // CompList; the save handler reads its key to decide whether a new personal
                    // setup needs the record added or updated.
                    CompList.Add(m_PagePreference_ComponentMoniker, m_PagePreference_Component);
                    IAccountPagePreference l_PagePreferenceComp = (IAccountPagePreference)CompList.GetByID(m_PagePreference_Component);

                    DBOperativeCollection l_DBO = new DBOperativeCollection();
                    // Filters on the preference's user column, matching the current user's key.
                    l_DBO.Add(new IDOperativeByCommonID("Billing", "AccountPagePreference.User", ComparisonOperator.Equals, CurrentUser.UserKey));

                    l_Result += l_PagePreferenceComp.Load(l_DBO);
                }
            }
            else
            {
                // Reached when the base load or the tab title failed; the NORefresh error is added
                // on top of the failure already in the result.
                l_Result += new Result(this, ResultCodesApplet.NORefresh, ResultSeverity.Error, Strings.LoadLocalString("InitialLoadUnabletoGenerateSetupChoices", this));
                return l_Result;
            }

            return l_Result;
        }

        /// <summary>
        /// Event Handler when GridRearrange is closed.
        /// </summary>
        /// <param name="arrInfo"></param>
        /// <returns></returns>
        public Result GridRearrangeClosed(params object[] arrInfo)
        {
            Result l_Result = Result.Success;

            // The base handler receives the same arguments unchanged before Save is enabled.
            l_Result += base.GridRearrangeClosed(arrInfo);

            if (l_Result.IsSuccess)
            {
                // The save handler numbers layouts by their row position in each grid, so a
                // rearrangement changes what would be saved and counts as a change.
                l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, false));
            }

            return l_Result;
        }


        /// <summary>
        /// Event Handler. Tree Control Node "Select" event
        /// </summary>
        public Result OnSelectNode()
        {
            Result l_Result = Result.Success;

            // The tree's control value is a TreeSelectionState whose ActionNodeId is the ID of the
            // node the user acted on.
            TreeSelectionState l_TreeState = GetControlValue(m_TreeId) as TreeSelectionState;

            if (l_TreeState != null)
            {
                // Root nodes carry the bare choice name, option nodes carry "Choice-Option" as
                // LoadOptionNodes builds it, for example "Quick Links-Personal".
                string l_Data = l_TreeState.ActionNodeId.ToString().Trim();
                // data format: SetupChoice-[Option] for parsing

                if (!l_Data.Equals(string.Empty))
                {

                    // ParseTreeNode updates the selected choice and option on the shared choice
                    // object, which ShowOptionDetail receives next.
                    l_Result += m_AccountPageSetupChoiceObj.ParseTreeNode(l_Data);

                    if (l_Result.IsSuccess)
                    {
                        // An empty option after parsing means the node had no option part, so the
                        // detail area shows the blank control instead of a setup view.
                        if (m_AccountPageSetupChoiceObj.SelectedOption.Equals(string.Empty))
                        {
                            l_Result += SwapView("uccDetailInfo", PagePath + @"/ManageAccountPageSetupBlank.ascx");
                        }
                        else
                        {
                            l_Result += ShowOptionDetail(m_AccountPageSetupChoiceObj.SelectedSetupChoice, m_AccountPageSetupChoiceObj.SelectedOption);
                        }
                    }
                }
                else
                {
                    // A node with an empty ID is reported as an invalid request and returned at
                    // once.
                    l_Result += new Result(this, ResultCodesApplet.INVALIDOperation, ResultSeverity.Error, Strings.LoadLocalString("OnSelectNodeUnabletoGetSelectionID", this));
                    return l_Result;
                }
            }
            else
            {
                // No tree state means the tree value could not be read; the failure is returned
                // without touching the view.
                l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, Strings.LoadLocalString("OnSelectNodeUnabletoFindTree", this));
                return l_Result;
            }

            return l_Result;
        }

        /// <summary>
        /// Event Handler. Tree Control Node ExpandNode event
        /// </summary>
        public Result OnExpandNode()
        {
            Result l_Result = Result.Success;

            TreeSelectionState l_TreeState = GetControlValue(m_TreeId) as TreeSelectionState;

            if (l_TreeState != null)
            {
                // Expanding a root node parses its ID to make that choice the selected one;
                // LoadOptionNodes then adds the two option nodes beneath it.
                string l_Data = l_TreeState.ActionNodeId.ToString().Trim();
                // data format: SetupChoice-[Option] for parsing

                if (!l_Data.Equals(string.Empty))
                {
                    l_Result += m_AccountPageSetupChoiceObj.ParseTreeNode(l_Data);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += LoadOptionNodes();
                    }
                }
                else
                {
                    l_Result += new Result(this, ResultCodesApplet.INVALIDOperation, ResultSeverity.Error, Strings.LoadLocalString("UnabletoGetSelectionID", this));
                    return l_Result;
                }
            }
            else
            {
                l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, Strings.LoadLocalString("UnabletoGenerateSetupTree", this));
                return l_Result;
            }

            return l_Result;
        }


        /// <summary>
        /// Event Handler Move Right button clicked.  Move selected Left grid items to Right grid.
        /// </summary>
        public Result OnClickMoveRight()
        {
            Result l_Result = Result.Success;

            // The order counter is overwritten once the right grid has been read.
            short l_iOrder = NullDefault.ShortDefault;

            GridState l_GridLeft = null;

            // The left table starts empty and is rebuilt from the left grid's unselected rows; the
            // right table is first filled with the right grid's current rows and then extended.
            DataTable l_DTableLeft = DefineLeftDataTable();

            DataTable l_DTableRight = DefineRightDataTable();

            // Copies the right grid's rows as they stand, keeping their setup keys, layout keys
            // and order values.
            l_Result += LoadDataGridToTable(m_RightGridId, ref l_DTableRight);

            if (l_Result.IsSuccess)
            {
                if (l_DTableRight.Rows.Count > 0)
                {
                    // New items continue from the order column (index 2) of the last right row;
                    // with a last order of 3 and two selected left rows, the moved rows get orders
                    // 4 and 5.
                    l_iOrder = (short)Converter.CastToInt(l_DTableRight.Rows[l_DTableRight.Rows.Count - 1][2]);
                }
                else
                {
                    // An empty right grid makes the first moved row order 1.
                    l_iOrder = 0;
                }

                // When the left grid has no state, nothing moves and the left grid is then
                // reloaded from an empty table.
                object l_LeftControlValue = GetControlValue(GetDecoratedName(m_LeftGridId));
                if (l_LeftControlValue != null)
                {
                    l_GridLeft = (GridState)l_LeftControlValue;

                    // Parse Data Table of Left Grid Control and put appropriate items into table
                    int l_iLeftSetupKey;
                    int l_iLeftGroupKey;
                    string l_sLeftName;
                    foreach (DataRow l_DataRow in l_GridLeft.Data.Table.Rows)
                    {
                        // Columns are read by the left grid's names; the setup and layout keys
                        // travel with the row so that an Update save can reload the same stored
                        // layout.
                        l_iLeftSetupKey = Converter.CastToInt(l_DataRow["gcLeftSetupKey"]);
                        l_iLeftGroupKey = Converter.CastToInt(l_DataRow["gcLeftGroupKey"]);
                        l_sLeftName = Converter.CastToString(l_DataRow["gcLeftName"]);

                        // Selected rows go to the end of the right table; the rest stay on the
                        // left with order 0.
                        if (l_GridLeft.RowIsSelected(l_DataRow))
                        {
                            // Put items selected into the Right Data Table
                            l_iOrder++;
                            l_DTableRight.Rows.Add(l_iLeftSetupKey, l_iLeftGroupKey, l_iOrder, l_sLeftName);
                        }
                        else
                        {
                            // Put items not selected into the new Left Data Table
                            l_DTableLeft.Rows.Add(l_iLeftSetupKey, l_iLeftGroupKey, 0, l_sLeftName);
                        }
                    }
                }
            }


            if (l_Result.IsSuccess)
            {
                // Left is reloaded before right, and the right reload is skipped if the left one
                // fails.
                l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_DTableLeft);
            }

            if (l_Result.IsSuccess)
            {
                l_Result += LoadDataTableToGrid(m_RightGridId, ref l_DTableRight);
            }

            //now enable the save button
            if (l_Result.IsSuccess)
            {
                // The move changes which items are displayed, so Save becomes available.
                l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, false));
            }
            return l_Result;
        }


        /// <summary>
        /// Event Handler Move Left button clicked. Move selected Right grid items to Left Grid.
        /// </summary>
        public Result OnClickMoveLeft()
        {
            Result l_Result = Result.Success;
            short l_iOrder = NullDefault.ShortDefault;

            GridState l_GridRight = null;

            DataTable l_DTableLeft = DefineLeftDataTable();

            DataTable l_DTableRight = DefineRightDataTable();

            // The left grid is copied unchanged; selected right rows are appended after its rows
            // with order 0.
            l_Result += LoadDataGridToTable(m_LeftGridId, ref l_DTableLeft);

            if (l_Result.IsSuccess)
            {
                object l_RightControlValue = GetControlValue(GetDecoratedName(m_RightGridId));
                if (l_RightControlValue != null)
                {
                    l_GridRight = (GridState)l_RightControlValue;

                    // Rows that stay on the right are renumbered from 1 in their current sequence:
                    // right orders 1, 2 and 3 with the middle row selected become orders 1 and 2,
                    // and the moved row goes to the end of the left table.
                    l_iOrder = 0;
                    // Parse Data Table of Right Grid Control and put selected items into Left Grid Table
                    int l_iRightSetupKey;
                    int l_iRightGroupKey;
                    string l_sRightName;
                    foreach (DataRow l_DataRow in l_GridRight.Data.Table.Rows)
                    {
                        l_iRightSetupKey = Converter.CastToInt(l_DataRow["gcRightSetupKey"]);
                        l_iRightGroupKey = Converter.CastToInt(l_DataRow["gcRightGroupKey"]);
                        l_sRightName = Converter.CastToString(l_DataRow["gcRightName"]);

                        if (l_GridRight.RowIsSelected(l_DataRow))
                        {
                            // Put items selected into the new Left Data Table
                            l_DTableLeft.Rows.Add(l_iRightSetupKey, l_iRightGroupKey, 0, l_sRightName);
                        }
                        else
                        {
                            // Put everything else into the new Right Data Table
                            l_iOrder++;
                            l_DTableRight.Rows.Add(l_iRightSetupKey, l_iRightGroupKey, l_iOrder, l_sRightName);
                        }
                    }
                }
            }

            if (l_Result.IsSuccess)
            {
                // Both grids are replaced from the rebuilt tables, left first.
                l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_DTableLeft);
            }

            if (l_Result.IsSuccess)
            {
                l_Result += LoadDataTableToGrid(m_RightGridId, ref l_DTableRight);
            }

            //now enable the save button
            if (l_Result.IsSuccess)
            {
                l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, false));
            }
            return l_Result;
        }


        /// <summary>
        /// Event Handler Clear button clicked. Move all right grid items to Left Grid.
        /// </summary>
        public Result OnClickClear()
        {
            Result l_Result = Result.Success;

            GridState l_GridRight = null;

            // Same pattern as moving left with every right row treated as selected, so the right
            // table stays empty and the right grid is cleared.
            DataTable l_DTableLeft = DefineLeftDataTable();

            DataTable l_DTableRight = DefineRightDataTable();

            l_Result += LoadDataGridToTable(m_LeftGridId, ref l_DTableLeft);

            if (l_Result.IsSuccess)
            {
                object l_RightControlValue = GetControlValue(GetDecoratedName(m_RightGridId));
                if (l_RightControlValue != null)
                {
                    l_GridRight = (GridState)l_RightControlValue;

                    // Parse Data Table of Right Grid Control and put all items into Left Grid Table
                    int l_iRightSetupKey;
                    int l_iRightGroupKey;
                    string l_sRightName;
                    foreach (DataRow l_DataRow in l_GridRight.Data.Table.Rows)
                    {
                        l_iRightSetupKey = Converter.CastToInt(l_DataRow["gcRightSetupKey"]);
                        l_iRightGroupKey = Converter.CastToInt(l_DataRow["gcRightGroupKey"]);
                        l_sRightName = Converter.CastToString(l_DataRow["gcRightName"]);

                        // Put everything into the Left Data Table
                        l_DTableLeft.Rows.Add(l_iRightSetupKey, l_iRightGroupKey, 0, l_sRightName);

                    }
                }
            }

            if (l_Result.IsSuccess)
            {
                l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_DTableLeft);
            }

            if (l_Result.IsSuccess)
            {
                l_Result += LoadDataTableToGrid(m_RightGridId, ref l_DTableRight);
            }

            //now enable the save button
            if (l_Result.IsSuccess)
            {
                l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, false));
            }
            return l_Result;
        }

        /// <summary>
        /// Event Handler when text changes in a textBox control
        /// </summary>
        public Result OnEditBoxTextChange()
        {
            Result l_Result = Result.Success;
            // Any text edit counts as a change; the text itself is read only when Save is clicked.
            l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, false));

            return l_Result;
        }

        /// <summary>
        /// Event Handler when Selection Changes in a CheckBox control
        /// </summary>
        public Result OnCheckBoxSelectionChange()
        {
            Result l_Result = Result.Success;
            // The source ID is matched by substring; each option checkbox is paired with the edit
            // box that has the same suffix.
            if (VContext.SourceID.Contains("chkResolvedActivitiesLastDays"))
            {
                // When checked, the paired edit box is enabled and made required, so page
                // validation in the save handler demands a value; when unchecked, both attributes
                // are turned off.
                bool l_bResLastDaysChk = (bool)ControlValues[GetDecoratedName("chkResolvedActivitiesLastDays")];
                if (l_bResLastDaysChk)
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesLastDays"), "enabled", true));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesLastDays"), "Required", "true"));
                }
                else
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesLastDays"), "enabled", false));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesLastDays"), "Required", "false"));
                }
            }
            else if (VContext.SourceID.Contains("chkResolvedActivitiesMostRecent"))
            {
                bool l_bResRecentChk = (bool)ControlValues[GetDecoratedName("chkResolvedActivitiesMostRecent")];
                if (l_bResRecentChk)
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesMostRecent"), "enabled", true));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesMostRecent"), "Required", "true"));
                }
                else
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesMostRecent"), "enabled", false));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebResolvedActivitiesMostRecent"), "Required", "false"));
                }
            }
            else if (VContext.SourceID.Contains("chkLogsLastDays"))
            {
                bool l_bLogsLastDaysChk = (bool)ControlValues[GetDecoratedName("chkLogsLastDays")];
                if (l_bLogsLastDaysChk)
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsLastDays"), "enabled", true));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsLastDays"), "Required", "true"));
                }
                else
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsLastDays"), "enabled", false));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsLastDays"), "Required", "false"));
                }
            }
            else if (VContext.SourceID.Contains("chkLogsMostRecent"))
            {
                bool l_bLogsMostRecentChk = (bool)ControlValues[GetDecoratedName("chkLogsMostRecent")];
                if (l_bLogsMostRecentChk)
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsMostRecent"), "enabled", true));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsMostRecent"), "Required", "true"));
                }
                else
                {
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsMostRecent"), "enabled", false));
                    l_Result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebLogsMostRecent"), "Required", "false"));
                }
            }
            // Runs for every checkbox, including chkUse and any not matched above; the flag makes
            // a panels or quick links save update the page preference record even when no new
            // setup was added.
            SaveStateValue(m_State_UseDefault_Change, true);
            l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, false));
            return l_Result;
        }


        /// <summary>
        /// Event Handler for Save button clicked.
        /// </summary>
        public Result OnSaveAccountPageSetup()
        {
            Result l_Result = Result.Success;
            bool l_bAddPagePref = false;
            bool l_bUpdatePagePref = false;

            // Choice, option and save action come from state written when the view was opened, so
            // Save acts on the last opened view rather than on whatever node the tree now shows.
            string l_sSelectedChoice = (string)GetStateValue(m_State_SelectChoice);
            string l_sSelectedOption = (string)GetStateValue(m_State_SelectOption);
            string l_sSaveAction = (string)GetStateValue(m_State_SaveAction);
            bool l_bUseDefault_Changed = (bool)GetStateValue(m_State_UseDefault_Change);
            // Receives the new setup record's key on the Add path; layouts created in Add mode are
            // attached to it.
            int l_AccountPageSetupKey = NullDefault.IntDefault;
            bool l_ResLastDaysDefChk;
            string l_ResLastDaysTextbox;
            bool l_ResMostRecentDefChk;
            string l_ResMostRecentTextbox;
            bool l_LogsLastDaysDefChk;
            string l_LogsLastDaysTextbox;
            bool l_LogsMostRecentDefChk;
            string l_LogsMostRecentTextbox;

            string l_Pref_Prop_Str;

            //Save only with the edit permission of the selected setup: its controls are disabled without it, a posted event is not
            bool l_bDefault = (l_sSelectedOption == m_DEFAULT);
            // Any choice other than Panels or Quick Links falls through to the preferences
            // permissions, and any option other than Default maps to the personal permission.
            EAppUserPermission l_EditPermission = (l_sSelectedChoice == m_PANELS) ? (l_bDefault ? EAppUserPermission.AccountPageDefaultGroupEdit : EAppUserPermission.AccountPagePersonalGroupEdit)
                : (l_sSelectedChoice == m_QUICKLINKS) ? (l_bDefault ? EAppUserPermission.AccountPageDefaultQuickLinkEdit : EAppUserPermission.AccountPagePersonalQuickLinkEdit)
                : (l_bDefault ? EAppUserPermission.AccountPageDefaultPreferEdit : EAppUserPermission.AccountPagePersonalPreferEdit);
            if (!CurrentUser.HasAccess((int)l_EditPermission))
            {
                return new Result(this, ResultCodesApplet.INVALIDOperation, ResultSeverity.Error, Strings.LoadLocalString("OnSaveNoEditPermission", this));
            }

            // Preferences are written without a transaction; panels and quick links go through the
            // transactional branch below.
            if (l_sSelectedChoice.CompareTo(m_PREFERENCES) == 0)
            {
                // If ValidatePageControls fails, nothing in this branch is written.
                if (ValidatePageControls())
                {
                    // All four checkboxes and edit boxes are read up front because both the
                    // validity check and both save paths use them.
                    l_ResLastDaysDefChk = (bool)ControlValues[GetDecoratedName("chkResolvedActivitiesLastDays")];
                    l_ResLastDaysTextbox = (string)ControlValues[GetDecoratedName("ebResolvedActivitiesLastDays")];
                    l_ResMostRecentDefChk = (bool)ControlValues[GetDecoratedName("chkResolvedActivitiesMostRecent")];
                    l_ResMostRecentTextbox = (string)ControlValues[GetDecoratedName("ebResolvedActivitiesMostRecent")];
                    l_LogsLastDaysDefChk = (bool)ControlValues[GetDecoratedName("chkLogsLastDays")];
                    l_LogsLastDaysTextbox = (string)ControlValues[GetDecoratedName("ebLogsLastDays")];
                    l_LogsMostRecentDefChk = (bool)ControlValues[GetDecoratedName("chkLogsMostRecent")];
                    l_LogsMostRecentTextbox = (string)ControlValues[GetDecoratedName("ebLogsMostRecent")];
                    l_Pref_Prop_Str = NullDefault.StringDefault;

                    bool l_AllValid = true;
                    // A checked option needs a non-zero integer in its box (see IntTryParse); the
                    // text of an unchecked option is not checked. Checked with "0" or "abc" fails,
                    // unchecked with "abc" passes.
                    if ((l_ResLastDaysDefChk == true && IntTryParse(l_ResLastDaysTextbox) == false) ||
                        (l_ResMostRecentDefChk == true && IntTryParse(l_ResMostRecentTextbox) == false) ||
                        (l_LogsLastDaysDefChk == true && IntTryParse(l_LogsLastDaysTextbox) == false) ||
                        (l_LogsMostRecentDefChk == true && IntTryParse(l_LogsMostRecentTextbox) == false))
                    {
                        l_AllValid = false;
                    }
                    if (l_AllValid)
                    {
                        // Default writes to the shared default-preferences component; Personal
                        // writes to the current user's preference store.
                        if (l_sSelectedOption.CompareTo(m_DEFAULT) == 0)
                        {
                            IMapDefaultPreferences l_DefaultPreferencesComp = CompList.GetByID(m_Preferences_Component) as IMapDefaultPreferences;

                            if (l_Result.IsSuccess)
                            {
                                l_DefaultPreferencesComp.Option1 = l_ResLastDaysDefChk;
                                l_DefaultPreferencesComp.Option2 = l_ResMostRecentDefChk;
                                l_DefaultPreferencesComp.Option3 = l_LogsLastDaysDefChk;
                                l_DefaultPreferencesComp.Option4 = l_LogsMostRecentDefChk;
                                // Values are converted only for checked options and stored as 0
                                // otherwise; the check above ensures a checked box holds a
                                // non-zero integer, so "15" becomes 15.
                                l_DefaultPreferencesComp.Value1 = (l_ResLastDaysDefChk == true) ? Converter.ConvertToInt32(l_ResLastDaysTextbox) : 0;
                                l_DefaultPreferencesComp.Value2 = (l_ResMostRecentDefChk == true) ? Converter.ConvertToInt32(l_ResMostRecentTextbox) : 0;
                                l_DefaultPreferencesComp.Value3 = (l_LogsLastDaysDefChk == true) ? Converter.ConvertToInt32(l_LogsLastDaysTextbox) : 0;
                                l_DefaultPreferencesComp.Value4 = (l_LogsMostRecentDefChk == true) ? Converter.ConvertToInt32(l_LogsMostRecentTextbox) : 0;

                                // Update persists the four flags and four values on the
                                // default-preferences component.
                                l_Result += l_DefaultPreferencesComp.Update();
                            }
                        }
                        else if (l_sSelectedOption.CompareTo(m_PERSONAL) == 0)
                        {
                            //Join booleans and integers together to create a string for the preferences...
                            bool l_UseDefaultSettings = (bool)ControlValues[GetDecoratedName(m_UseChkBoxId)];
                            // Builds nine comma-separated fields in the order the Personal view
                            // splits them: the use-default flag, then for each of the four options
                            // a Y/N flag followed by its raw text. Use checked, the first option
                            // checked with 15 and the rest unchecked and empty gives
                            // "Y,Y,15,N,,N,,N,".
                            l_Pref_Prop_Str += (l_UseDefaultSettings == true) ? "Y" : "N";
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += (l_ResLastDaysDefChk == true) ? "Y" : "N";
                            l_Pref_Prop_Str += ",";
                            // The text is stored as typed, also for unchecked options; the
                            // Personal view shows it only when the flag is Y.
                            l_Pref_Prop_Str += l_ResLastDaysTextbox;
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += (l_ResMostRecentDefChk == true) ? "Y" : "N";
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += l_ResMostRecentTextbox;
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += (l_LogsLastDaysDefChk == true) ? "Y" : "N";
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += l_LogsLastDaysTextbox;
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += (l_LogsMostRecentDefChk == true) ? "Y" : "N";
                            l_Pref_Prop_Str += ",";
                            l_Pref_Prop_Str += l_LogsMostRecentTextbox;

                            // Stored under Billing, MAP, LoadPreferences, the same key the
                            // Personal preferences view reads; Save then persists the set value.
                            CurrentUser.Preferences.Set(l_Pref_Prop_Str, "Billing", "MAP", "LoadPreferences");
                            CurrentUser.Preferences.Save();
                        }
                    }
                    else
                    {
                        // Only the first failing box gets the message, tested in the same order as
                        // the check above.
                        string l_ValidMsg = "Entry is invalid.";
                        if (l_ResLastDaysDefChk == true && IntTryParse(l_ResLastDaysTextbox) == false)
                        {
                            SetValidationMessage(GetDecoratedName("ebResolvedActivitiesLastDays"), l_ValidMsg);
                        }
                        else if (l_ResMostRecentDefChk == true && IntTryParse(l_ResMostRecentTextbox) == false)
                        {
                            SetValidationMessage(GetDecoratedName("ebResolvedActivitiesMostRecent"), l_ValidMsg);
                        }
                        else if (l_LogsLastDaysDefChk == true && IntTryParse(l_LogsLastDaysTextbox) == false)
                        {
                            SetValidationMessage(GetDecoratedName("ebLogsLastDays"), l_ValidMsg);
                        }
                        else if (l_LogsMostRecentDefChk == true && IntTryParse(l_LogsMostRecentTextbox) == false)
                        {
                            SetValidationMessage(GetDecoratedName("ebLogsMostRecent"), l_ValidMsg);
                        }
                    }
                }
            }
            else
            {
                // BeginTransaction, Commit and Rollback are paired by this tag.
                const string l_TransactionTag = "Save Setup";

                //Start a new Transaction
                l_Result += CurrentUser.GetProvider().BeginTransaction(l_TransactionTag);

                //Get the page preference component
                IAccountPagePreference l_AccountPagePrefComp = (IAccountPagePreference)CompList.GetByID(m_PagePreference_Component);

                #region "Save Setup Block"
                //Update the corresponding information based on the selected setup choice and option
                if (l_Result.IsSuccess)
                {
                    // Panels and Quick Links follow the same steps with their own component types:
                    // add a setup in Add mode, build a layout collection from both grids, write
                    // it, then handle the page preference.
                    if (l_sSelectedChoice.CompareTo(m_PANELS) == 0)
                    {
                        // Save Group Setup object
                        if (l_sSaveAction.CompareTo(m_Add) == 0)
                        {
                            // In Add mode the setup record is created first because every layout
                            // row written below needs its key.
                            IAccountPageGroupSetup l_AccountPageGroupSetupComp = (IAccountPageGroupSetup)Welririx.Core.ServerApplication.NewComponent(m_GroupSetup_ComponentMoniker, CurrentUser);

                            if (l_sSelectedOption.CompareTo(m_DEFAULT) == 0)
                            {
                                // IsDefault is "Y" for the Default option and "N" otherwise; the
                                // "N" case decides below whether the user's page preference is
                                // linked to the new setup.
                                l_AccountPageGroupSetupComp.IsDefault = "Y";
                            }
                            else
                            {
                                l_AccountPageGroupSetupComp.IsDefault = "N";
                            }

                            l_Result += l_AccountPageGroupSetupComp.Add();

                            if (l_Result.IsSuccess)
                            {
                                l_AccountPageSetupKey = l_AccountPageGroupSetupComp.AccountPageGroupSetupKey;
                            }

                            // Only a personal setup is tied to the user through the page
                            // preference record; a default setup is not linked to any user here.
                            if (l_Result.IsSuccess && l_AccountPageGroupSetupComp.IsDefault.CompareTo("N") == 0)
                            {
                                l_AccountPagePrefComp.AccountPageGroupSetup.AccountPageGroupSetupKey = l_AccountPageGroupSetupComp.AccountPageGroupSetupKey;
                                l_AccountPagePrefComp.User.UserKey = CurrentUser.UserKey;

                                // A positive preference key from the record loaded in InitialLoad
                                // leads to an Update and zero leads to an Add; any other value
                                // sets neither flag.
                                if (l_AccountPagePrefComp.AccountPagePreferenceKey > 0)
                                {
                                    l_bUpdatePagePref = true;
                                }
                                else if (l_AccountPagePrefComp.AccountPagePreferenceKey == 0)
                                {
                                    l_bAddPagePref = true;
                                }
                            }
                        }

                        // Save Group Layout Collection
                        if (l_Result.IsSuccess)
                        {
                            // A fresh collection receives one layout per grid row and is written
                            // in a single Add or Update call below.
                            IAccountPageGroupLayoutCollection l_AccountPageGroupLayoutCollComp = (IAccountPageGroupLayoutCollection)Welririx.Core.ServerApplication.NewComponent(m_GroupLayout_ComponentCollectionMoniker, CurrentUser);

                            // If the right grid has no state, no layouts are written and the save
                            // goes on to the preference step.
                            object l_RightControlValue = GetControlValue(GetDecoratedName(m_RightGridId));
                            if (l_RightControlValue != null)
                            {
                                // Parse Table of Right Grid Control and add selected items to Group Layout collection
                                short l_iOrder = NullDefault.ShortDefault;
                                GridState l_GridRight = (GridState)l_RightControlValue;

                                // Right-grid rows become displayed layouts numbered in grid order,
                                // which is why moving or rearranging rows changes what is saved.
                                foreach (DataRow l_DataRow in l_GridRight.Data.Table.Rows)
                                {
                                    IAccountPageGroupLayout l_AccountPageGroupLayoutComp = (IAccountPageGroupLayout)Welririx.Core.ServerApplication.NewComponent(m_GroupLayout_ComponentMoniker, CurrentUser);

                                    // Add mode builds a new layout from the row's name under the
                                    // new setup key, ignoring the row's own keys (rows seeded from
                                    // configuration carry setup key 1 and keys from 1001 upward).
                                    // Update mode reloads the stored layout by the row's setup and
                                    // layout keys and keeps its stored name.
                                    if (l_sSaveAction.CompareTo(m_Add) == 0)
                                    {
                                        l_AccountPageGroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey = l_AccountPageSetupKey;
                                        l_AccountPageGroupLayoutComp.AccountPageGroupLayoutKey = NullDefault.IntDefault;
                                        l_AccountPageGroupLayoutComp.GroupName = Converter.CastToString(l_DataRow["gcRightName"]);
                                    }
                                    else
                                    {
                                        l_AccountPageGroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey = Converter.CastToInt(l_DataRow["gcRightSetupKey"]);
                                        l_AccountPageGroupLayoutComp.AccountPageGroupLayoutKey = Converter.CastToInt(l_DataRow["gcRightGroupKey"]);
                                        l_Result += l_AccountPageGroupLayoutComp.LoadByKey();
                                    }

                                    if (l_Result.IsSuccess)
                                    {
                                        l_AccountPageGroupLayoutComp.IsDisplayed = true;
                                        // Pre-increment numbers the displayed rows consecutively
                                        // in grid order.
                                        l_AccountPageGroupLayoutComp.DisplayOrder = ++l_iOrder;
                                        l_Result += l_AccountPageGroupLayoutCollComp.Add(l_AccountPageGroupLayoutComp);
                                    }

                                    if (!l_Result.IsSuccess)
                                    {
                                        // The first failure stops the loop; later steps test the
                                        // result and the transaction is rolled back.
                                        break;
                                    }
                                }

                                // Parse Table of Left Grid Control and add unselected items to Group Layout collection
                                if (l_Result.IsSuccess)
                                {
                                    // The counter restarts for the hidden rows, so hidden layouts
                                    // get their own sequence starting from the same value as the
                                    // displayed ones.
                                    l_iOrder = NullDefault.ShortDefault;

                                    object l_LeftControlValue = GetControlValue(GetDecoratedName(m_LeftGridId));
                                    if (l_LeftControlValue != null)
                                    {
                                        GridState l_GridLeft = (GridState)l_LeftControlValue;

                                        foreach (DataRow l_DataRow in l_GridLeft.Data.Table.Rows)
                                        {
                                            IAccountPageGroupLayout l_AccountPageGroupLayoutComp = (IAccountPageGroupLayout)Welririx.Core.ServerApplication.NewComponent(m_GroupLayout_ComponentMoniker, CurrentUser);

                                            if (l_sSaveAction.CompareTo(m_Add) == 0)
                                            {
                                                l_AccountPageGroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey = l_AccountPageSetupKey;
                                                l_AccountPageGroupLayoutComp.AccountPageGroupLayoutKey = NullDefault.IntDefault;
                                                l_AccountPageGroupLayoutComp.GroupName = Converter.CastToString(l_DataRow["gcLeftName"]);
                                            }
                                            else
                                            {
                                                l_AccountPageGroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey = Converter.CastToInt(l_DataRow["gcLeftSetupKey"]);
                                                l_AccountPageGroupLayoutComp.AccountPageGroupLayoutKey = Converter.CastToInt(l_DataRow["gcLeftGroupKey"]);
                                                l_Result += l_AccountPageGroupLayoutComp.LoadByKey();
                                            }

                                            if (l_Result.IsSuccess)
                                            {
                                                // Left-grid rows are stored as not displayed, with
                                                // their own display order.
                                                l_AccountPageGroupLayoutComp.IsDisplayed = false;
                                                l_AccountPageGroupLayoutComp.DisplayOrder = ++l_iOrder;
                                                l_Result += l_AccountPageGroupLayoutCollComp.Add(l_AccountPageGroupLayoutComp);
                                            }

                                            if (!l_Result.IsSuccess)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (l_Result.IsSuccess)
                                {
                                    // Only the Update action updates; any other action, Add
                                    // included, inserts the collection.
                                    if (l_sSaveAction.CompareTo(m_Update) == 0)
                                    {
                                        l_Result += l_AccountPageGroupLayoutCollComp.UpdateAccountPageGroupLayoutCollection();
                                    }
                                    else
                                    {
                                        l_Result += l_AccountPageGroupLayoutCollComp.AddAccountPageGroupLayoutCollection();
                                    }
                                }
                            }
                        }
                    }
                    else if (l_sSelectedChoice.CompareTo(m_QUICKLINKS) == 0)
                    {
                        // Save QuickLink Setup object
                        if (l_sSaveAction.CompareTo(m_Add) == 0)
                        {
                            // Mirrors the Panels branch with quick-link components: the grid name
                            // goes to QuickLink and the row's group-key column holds the
                            // quick-link layout key.
                            IAccountPageQLinkSetup l_AccountPageQuickLinkSetupComp = (IAccountPageQLinkSetup)Welririx.Core.ServerApplication.NewComponent(m_QLinkSetup_ComponentMoniker, CurrentUser);

                            if (l_sSelectedOption.CompareTo(m_DEFAULT) == 0)
                            {
                                l_AccountPageQuickLinkSetupComp.IsDefault = "Y";
                            }
                            else
                            {
                                l_AccountPageQuickLinkSetupComp.IsDefault = "N";
                            }

                            l_Result += l_AccountPageQuickLinkSetupComp.Add();

                            if (l_Result.IsSuccess)
                            {
                                // The new quick-link setup key feeds every layout built below in
                                // Add mode.
                                l_AccountPageSetupKey = l_AccountPageQuickLinkSetupComp.AccountPageQLinkSetupKey;
                            }

                            if (l_Result.IsSuccess && l_AccountPageQuickLinkSetupComp.IsDefault.CompareTo("N") == 0)
                            {
                                if (l_Result.IsSuccess)
                                {
                                    // A personal quick-link setup is linked to the user through
                                    // the same page preference record that holds the group setup
                                    // key.
                                    l_AccountPagePrefComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey = l_AccountPageQuickLinkSetupComp.AccountPageQLinkSetupKey;
                                    l_AccountPagePrefComp.User.UserKey = CurrentUser.UserKey;

                                    if (l_AccountPagePrefComp.AccountPagePreferenceKey > 0)
                                    {
                                        l_bUpdatePagePref = true;
                                    }
                                    else if (l_AccountPagePrefComp.AccountPagePreferenceKey == 0)
                                    {
                                        l_bAddPagePref = true;
                                    }
                                }
                            }
                        }

                        // Save QuickLink Layout Collection
                        if (l_Result.IsSuccess)
                        {
                            // Built and written exactly as the panels collection, with the right
                            // grid displayed and the left grid hidden.
                            IAccountPageQLinkLayoutCollection l_AccountPageQuickLinkLayoutCollComp = (IAccountPageQLinkLayoutCollection)Welririx.Core.ServerApplication.NewComponent(m_QLinkLayout_ComponentCollectionMoniker, CurrentUser);

                            object l_RightControlValue = GetControlValue(GetDecoratedName(m_RightGridId));
                            if (l_RightControlValue != null)
                            {
                                //Parse Table of Right Grid Control and add selected items to QuickLink Layout collection
                                short l_iOrder = NullDefault.ShortDefault;
                                GridState l_GridRight = (GridState)l_RightControlValue;

                                foreach (DataRow l_DataRow in l_GridRight.Data.Table.Rows)
                                {
                                    IAccountPageQLinkLayout l_AccountPageQuickLinkLayoutComp = (IAccountPageQLinkLayout)Welririx.Core.ServerApplication.NewComponent(m_QLinkLayout_ComponentMoniker, CurrentUser);

                                    if (l_sSaveAction.CompareTo(m_Add) == 0)
                                    {
                                        l_AccountPageQuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey = l_AccountPageSetupKey;
                                        l_AccountPageQuickLinkLayoutComp.AccountPageQLinkLayoutKey = NullDefault.IntDefault;
                                        l_AccountPageQuickLinkLayoutComp.QuickLink = Converter.CastToString(l_DataRow["gcRightName"]);
                                    }
                                    else
                                    {
                                        l_AccountPageQuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey = Converter.CastToInt(l_DataRow["gcRightSetupKey"]);
                                        l_AccountPageQuickLinkLayoutComp.AccountPageQLinkLayoutKey = Converter.CastToInt(l_DataRow["gcRightGroupKey"]);
                                        // Update mode reloads the stored quick link by the row's
                                        // keys before the display fields are overwritten.
                                        l_Result += l_AccountPageQuickLinkLayoutComp.LoadByKey();
                                    }

                                    if (l_Result.IsSuccess)
                                    {
                                        l_AccountPageQuickLinkLayoutComp.IsDisplayed = true;
                                        l_AccountPageQuickLinkLayoutComp.DisplayOrder = ++l_iOrder;
                                        l_Result += l_AccountPageQuickLinkLayoutCollComp.Add(l_AccountPageQuickLinkLayoutComp);
                                    }

                                    if (!l_Result.IsSuccess)
                                    {
                                        break;
                                    }
                                }

                                // Parse Table of Left Grid Control and add unselected items to QuickLink Layout collection
                                if (l_Result.IsSuccess)
                                {
                                    l_iOrder = NullDefault.ShortDefault;

                                    object l_LeftControlValue = GetControlValue(GetDecoratedName(m_LeftGridId));
                                    if (l_LeftControlValue != null)
                                    {
                                        GridState l_GridLeft = (GridState)l_LeftControlValue;

                                        foreach (DataRow l_DataRow in l_GridLeft.Data.Table.Rows)
                                        {
                                            IAccountPageQLinkLayout l_AccountPageQuickLinkLayoutComp = (IAccountPageQLinkLayout)Welririx.Core.ServerApplication.NewComponent(m_QLinkLayout_ComponentMoniker, CurrentUser);

                                            if (l_sSaveAction.CompareTo(m_Add) == 0)
                                            {
                                                l_AccountPageQuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey = l_AccountPageSetupKey;
                                                l_AccountPageQuickLinkLayoutComp.AccountPageQLinkLayoutKey = NullDefault.IntDefault;
                                                l_AccountPageQuickLinkLayoutComp.QuickLink = Converter.CastToString(l_DataRow["gcLeftName"]);
                                            }
                                            else
                                            {
                                                l_AccountPageQuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey = Converter.CastToInt(l_DataRow["gcLeftSetupKey"]);
                                                l_AccountPageQuickLinkLayoutComp.AccountPageQLinkLayoutKey = Converter.CastToInt(l_DataRow["gcLeftGroupKey"]);
                                                l_Result += l_AccountPageQuickLinkLayoutComp.LoadByKey();
                                            }

                                            if (l_Result.IsSuccess)
                                            {
                                                l_AccountPageQuickLinkLayoutComp.IsDisplayed = false;
                                                l_AccountPageQuickLinkLayoutComp.DisplayOrder = ++l_iOrder;
                                                l_Result += l_AccountPageQuickLinkLayoutCollComp.Add(l_AccountPageQuickLinkLayoutComp);
                                            }

                                            if (!l_Result.IsSuccess)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (l_Result.IsSuccess)
                                {
                                    if (l_sSaveAction.CompareTo(m_Update) == 0)
                                    {
                                        // Update writes the changed quick-link layouts; any other
                                        // action inserts them.
                                        l_Result += l_AccountPageQuickLinkLayoutCollComp.UpdateAccountPageQLinkLayoutCollection();
                                    }
                                    else
                                    {
                                        l_Result += l_AccountPageQuickLinkLayoutCollComp.AddAccountPageQLinkLayoutCollection();
                                    }
                                }
                            }
                        }
                    }

                    // Save the Setup Page Preferences
                    if (l_Result.IsSuccess)
                    {
                        // Add wins over Update; Update also runs when the checkbox handler set the
                        // change flag, even if no new setup was created.
                        if (l_bAddPagePref)
                        {
                            l_Result += l_AccountPagePrefComp.Add();
                        }
                        else if (l_bUpdatePagePref || l_bUseDefault_Changed)
                        {
                            l_Result += l_AccountPagePrefComp.Update();
                        }
                    }

                    if (l_Result.IsSuccess)
                    {
                        // Commit only when every step succeeded; any failure rolls back the tagged
                        // transaction.
                        l_Result += CurrentUser.GetProvider().Commit(l_TransactionTag);
                    }
                    else
                    {
                        l_Result += CurrentUser.GetProvider().Rollback(l_TransactionTag);
                    }
                }
                #endregion
            }
            #region "Final Checks"
            if (l_Result.IsSuccess)
            {
                // A successful save marks the page clean.
                IsClean = true;

                // After any successful save the action becomes Update and Save is disabled until
                // the next change.
                SaveStateValue(m_State_SaveAction, m_Update);
                l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, true));
            }
            #endregion

            return l_Result;
        }

        /// <summary>
        /// Validate Page controls
        /// </summary>
        public bool ValidatePageControls()
        {
            // Exposes the base validation result unchanged; the preferences save relies on it
            // before reading the controls.
            return base.ValidatePageControls();
        }

        #region Utility Methods
        /// <summary>
        /// Accepts only strings that parse as a non-zero int: "15" and "-3" pass, while "0", "",
        /// null and "1.5" fail.
        /// </summary>
        private bool IntTryParse(string sInteger)
        {
            try
            {
                int i;
                if (int.TryParse(sInteger, out i))
                {
                    // Zero is rejected, so a checked option cannot be saved with the value 0.
                    if (i == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Load the setup choices tree nodes
        /// </summary>
        private Result LoadSetupChoiceNodes()
        {
            // Builds the root level of the tree from the choice list in index order.
            Result l_Result = Result.Success;

            // Add single indent level nodes - setup choices
            for (int nResultIdx = 0; nResultIdx < m_AccountPageSetupChoiceObj.TotalSetupChoices; nResultIdx++)
            {
                // Node ID and text are both the choice name, so the tree handlers get the bare
                // name back as ActionNodeId.
                TreeNodeWeb l_treeNode = new TreeNodeWeb(m_AccountPageSetupChoiceObj[nResultIdx], m_AccountPageSetupChoiceObj[nResultIdx]);
                if (l_treeNode != null)
                {
                    // Each of the first three choices gets no icon; a choice at a higher index
                    // would keep the default icon.
                    if (nResultIdx.Equals(0))
                    {
                        l_treeNode.IconUrl = "none";
                    }
                    else if (nResultIdx.Equals(1))
                    {
                        l_treeNode.IconUrl = "none";
                    }
                    else if (nResultIdx.Equals(2))
                    {
                        l_treeNode.IconUrl = "none";
                    }

                    // Root nodes are added under the tree's "Root" node, and the loop stops at the
                    // first failed add.
                    l_Result += Page.AddCommand(new CmdAddTreeNode(m_TreeId, "Root", l_treeNode));
                }
                else
                {
                    l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, Strings.LoadLocalString("LoadSetupChoiceNodesUnabletoGetTreeNote", this));
                    return l_Result;
                }


                if (!l_Result.IsSuccess)
                {
                    break;
                }
            }
            return l_Result;
        }

        /// <summary>
        /// Load the option nodes for the selected setup choice
        /// </summary>
        private Result LoadOptionNodes()
        {
            Result l_Result = Result.Success;

            // Add second indent level nodes - options
            for (int nResultIdx = 0; nResultIdx < m_AccountPageSetupChoiceObj.TotalOptionsInChoice; nResultIdx++)
            {
                // Option IDs join choice and option with '-': "Panels" and "Default" give
                // "Panels-Default", the form the select handler parses.
                string l_Data = m_AccountPageSetupChoiceObj.SelectedSetupChoice + '-' + m_AccountPageSetupChoiceObj.GetOption(nResultIdx);

                TreeNodeWeb l_treeNode = new TreeNodeWeb(l_Data, m_AccountPageSetupChoiceObj.GetOption(nResultIdx));
                if (l_treeNode != null)
                {
                    l_treeNode.IconUrl = "none";
                    // Option nodes are leaves, so they cannot be expanded further.
                    l_treeNode.MightHaveChildren = false;

                    // Added under the node whose ID is the selected choice name; the result is
                    // assigned, not accumulated, so each iteration starts from this call's
                    // outcome.
                    l_Result = Page.AddCommand(new CmdAddTreeNode(m_TreeId, m_AccountPageSetupChoiceObj.SelectedSetupChoice, l_treeNode));

                    if (!l_Result.IsSuccess)
                    {
                        l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, Strings.LoadLocalString("UnabletoAddOptionNode", this));
                        return l_Result;
                    }
                }
                else
                {
                    l_Result += new Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, Strings.LoadLocalString("LoadOptionNodesUnabletoGetTreeNode", this));
                    return l_Result;
                }


                if (!l_Result.IsSuccess)
                {
                    break;
                }
            }
            return l_Result;
        }

        /// <summary>
        /// Show option detail under the selected setup choice
        /// </summary>
        /// <param name="p_SetupChoice">Selected setup choice</param>
        /// <param name="p_Option">Selected option of the setup choice</param>
        /// <returns></returns>
        private Result ShowOptionDetail(string p_SetupChoice, string p_Option)
        {
            Result l_Result = Result.Success;
            // Empty tables with the grid column layouts; they are filled from stored layouts or
            // from configuration and then loaded into the grids.
            DataTable l_dtGridRight = DefineRightDataTable();
            DataTable l_dtGridLeft = DefineLeftDataTable();

            //first disable the save button
            l_Result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SaveBtnId, true));

            if (p_SetupChoice.Equals(m_PANELS))
            {
                // The panels detail control must be swapped in before its buttons and grids can be
                // found below.
                l_Result += SwapView("uccDetailInfo", PagePath + @"/AccountPageGroupSetupSwap.ascx");

                IAccountPageGroupLayoutCollection l_GroupLayoutColl = (IAccountPageGroupLayoutCollection)Welririx.Core.ServerApplication.NewComponent(m_GroupLayout_ComponentCollectionMoniker, CurrentUser);

                if (l_Result.IsSuccess)
                {
                    // The choice is recorded only after a successful swap; the save handler reads
                    // it back.
                    SaveStateValue(m_State_SelectChoice, m_PANELS);
                }

                if (l_Result.IsSuccess)
                {
                    if (p_Option.Equals(m_DEFAULT))
                    {
                        SaveStateValue(m_State_SelectOption, m_DEFAULT);

                        if (l_Result.IsSuccess)
                        {
                            // The title joins the upper-cased names, for example "PANELS SETUP -
                            // DEFAULT".
                            l_Result += SetControlValueContaining(m_GroupSetupTitleId, p_SetupChoice.ToUpper() + " SETUP - " + p_Option.ToUpper());
                        }

                        if (l_Result.IsSuccess)
                        {
                            // Controls are looked up by raw ID inside the swapped-in view.
                            Button l_RightControl = (Button)FindControl(m_MoveRightBtnId);
                            Button l_LeftControl = (Button)FindControl(m_MoveLeftBtnId);
                            Button l_ClearControl = (Button)FindControl(m_ClearBtnId);
                            Grid l_RightGridControl = (Grid)FindControl(m_RightGridId);
                            CheckBox l_UseChkBox = (CheckBox)FindControl(m_UseChkBoxId);
                            // chkUse is hidden for the Default option; it only applies to personal
                            // setups.
                            l_UseChkBox.Visible = false;
                            // Without the edit permission, the move buttons, the clear button and
                            // the right grid are disabled; the save handler checks the same
                            // permission again.
                            if (CurrentUser.HasAccess((int)EAppUserPermission.AccountPageDefaultGroupEdit))
                            {
                                l_RightControl.Enabled = true;
                                l_LeftControl.Enabled = true;
                                l_ClearControl.Enabled = true;
                                l_RightGridControl.Enabled = true;
                            }
                            else
                            {
                                l_RightControl.Enabled = false;
                                l_LeftControl.Enabled = false;
                                l_ClearControl.Enabled = false;
                                l_RightGridControl.Enabled = false;
                            }

                            // LoadDefault fills the collection with the default layout; a no-data
                            // result means none is stored yet.
                            l_Result += l_GroupLayoutColl.LoadDefault();

                            // No stored layout: the action becomes Add and the left grid is seeded
                            // from the MAPSummaryGroups types in configuration.
                            if (l_Result.IsNoDataFound)
                            {
                                SaveStateValue(m_State_SaveAction, m_Add);

                                if (l_Result.IsSuccess)
                                {
                                    // Seeded rows get setup key 1, layout keys counting up from
                                    // 1001 (1001, 1002, ...), order 0 and the type's Value as
                                    // name; in Add mode Save uses only the name.
                                    int l_iEmpKey = 1000;

                                    BillingConfig l_ObjConfig = (BillingConfig)ConfigContext.GetConfig("Billing");
                                    TypesConfigElement l_TypesConfigElement = l_ObjConfig.Config.Items.GetTypesElement("MAPSummaryGroups");
                                    foreach (Welririx.Core.ConfigurationNew.Derived.Billing.TypeConfigElement l_TypeConfigElement in l_TypesConfigElement.Types)
                                    {
                                        l_iEmpKey++;
                                        l_dtGridLeft.Rows.Add(1, l_iEmpKey, 0, l_TypeConfigElement.Value);
                                    }
                                }
                            }
                            else if (l_Result.IsSuccess)
                            {
                                // A stored layout exists: the action becomes Update, displayed
                                // rows go right, numbered in collection order, and the others go
                                // left with order 0.
                                SaveStateValue(m_State_SaveAction, m_Update);

                                int l_iGroupSetupKey = NullDefault.IntDefault;
                                int l_iGroupLayoutKey = NullDefault.IntDefault;
                                short l_iDisplayOrder = NullDefault.ShortDefault;
                                string l_sName = NullDefault.StringDefault;
                                foreach (IAccountPageGroupLayout l_GroupLayoutComp in l_GroupLayoutColl)
                                {
                                    // IsDisplayed decides the grid, mirroring how the save handler
                                    // writes right rows as displayed and left rows as hidden.
                                    if (l_GroupLayoutComp.IsDisplayed)
                                    {
                                        l_iGroupSetupKey = l_GroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey;
                                        l_iGroupLayoutKey = l_GroupLayoutComp.AccountPageGroupLayoutKey;
                                        l_iDisplayOrder += 1;
                                        l_sName = l_GroupLayoutComp.GroupName;
                                        l_dtGridRight.Rows.Add(l_iGroupSetupKey,
                                            l_iGroupLayoutKey,
                                            l_iDisplayOrder,
                                            l_sName);
                                    }
                                    else
                                    {
                                        l_iGroupSetupKey = l_GroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey;
                                        l_iGroupLayoutKey = l_GroupLayoutComp.AccountPageGroupLayoutKey;
                                        l_sName = l_GroupLayoutComp.GroupName;
                                        l_dtGridLeft.Rows.Add(l_iGroupSetupKey,
                                            l_iGroupLayoutKey,
                                            0,
                                            l_sName);
                                    }
                                }
                            }

                            // The right grid is loaded before the left one, and the left load is
                            // skipped if the right one fails.
                            l_Result += LoadDataTableToGrid(m_RightGridId, ref l_dtGridRight);
                            if (l_Result.IsSuccess)
                            {
                                l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_dtGridLeft);
                            }
                        }
                    }
                    else if (p_Option.Equals(m_PERSONAL))
                    {
                        // Personal follows the default path but loads the current user's layout
                        // and shows chkUse.
                        SaveStateValue(m_State_SelectOption, m_PERSONAL);

                        if (l_Result.IsSuccess)
                        {
                            l_Result += SetControlValueContaining(m_GroupSetupTitleId, p_SetupChoice.ToUpper() + " SETUP - " + p_Option.ToUpper());
                        }

                        if (l_Result.IsSuccess)
                        {
                            Button l_RightControl = (Button)FindControl(m_MoveRightBtnId);
                            Button l_LeftControl = (Button)FindControl(m_MoveLeftBtnId);
                            Button l_ClearControl = (Button)FindControl(m_ClearBtnId);
                            Grid l_RightGridControl = (Grid)FindControl(m_RightGridId);
                            CheckBox l_UseChkBox = (CheckBox)FindControl(m_UseChkBoxId);
                            // chkUse is shown for personal setups and follows the personal edit
                            // permission.
                            l_UseChkBox.Visible = true;
                            if (CurrentUser.HasAccess((int)EAppUserPermission.AccountPagePersonalGroupEdit))
                            {
                                l_RightControl.Enabled = true;
                                l_LeftControl.Enabled = true;
                                l_ClearControl.Enabled = true;
                                l_RightGridControl.Enabled = true;
                                l_UseChkBox.Enabled = true;
                            }
                            else
                            {
                                l_RightControl.Enabled = false;
                                l_LeftControl.Enabled = false;
                                l_ClearControl.Enabled = false;
                                l_RightGridControl.Enabled = false;
                                l_UseChkBox.Enabled = false;
                            }


                            // LoadByCurrentUser fetches this user's personal layout; no data leads
                            // to the same configuration seeding as the default path.
                            l_Result += l_GroupLayoutColl.LoadByCurrentUser();

                            if (l_Result.IsNoDataFound)
                            {
                                SaveStateValue(m_State_SaveAction, m_Add);

                                if (l_Result.IsSuccess)
                                {
                                    int l_iEmpKey = 1000;

                                    BillingConfig l_ObjConfig = (BillingConfig)ConfigContext.GetConfig("Billing");
                                    TypesConfigElement l_TypesConfigElement = l_ObjConfig.Config.Items.GetTypesElement("MAPSummaryGroups");
                                    foreach (Welririx.Core.ConfigurationNew.Derived.Billing.TypeConfigElement l_TypeConfigElement in l_TypesConfigElement.Types)
                                    {
                                        l_iEmpKey++;
                                        l_dtGridLeft.Rows.Add(1, l_iEmpKey, 0, l_TypeConfigElement.Value);
                                    }
                                }
                            }
                            else if (l_Result.IsSuccess)
                            {
                                SaveStateValue(m_State_SaveAction, m_Update);

                                int l_iGroupSetupKey = NullDefault.IntDefault;
                                int l_iGroupLayoutKey = NullDefault.IntDefault;
                                short l_iDisplayOrder = NullDefault.ShortDefault;
                                string l_sName = NullDefault.StringDefault;
                                foreach (IAccountPageGroupLayout l_GroupLayoutComp in l_GroupLayoutColl)
                                {
                                    if (l_GroupLayoutComp.IsDisplayed)
                                    {
                                        l_iGroupSetupKey = l_GroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey;
                                        l_iGroupLayoutKey = l_GroupLayoutComp.AccountPageGroupLayoutKey;
                                        l_iDisplayOrder += 1;
                                        l_sName = l_GroupLayoutComp.GroupName;
                                        l_dtGridRight.Rows.Add(l_iGroupSetupKey,
                                            l_iGroupLayoutKey,
                                            l_iDisplayOrder,
                                            l_sName);
                                    }
                                    else
                                    {
                                        l_iGroupSetupKey = l_GroupLayoutComp.AccountPageGroupSetup.AccountPageGroupSetupKey;
                                        l_iGroupLayoutKey = l_GroupLayoutComp.AccountPageGroupLayoutKey;
                                        l_sName = l_GroupLayoutComp.GroupName;
                                        l_dtGridLeft.Rows.Add(l_iGroupSetupKey,
                                            l_iGroupLayoutKey,
                                            0,
                                            l_sName);
                                    }
                                }
                            }

                            l_Result += LoadDataTableToGrid(m_RightGridId, ref l_dtGridRight);
                            if (l_Result.IsSuccess)
                            {
                                l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_dtGridLeft);
                            }
                        }
                    }
                }
            }
            else if (p_SetupChoice.Equals(m_QUICKLINKS))
            {
                // Quick links use the same two-grid view flow as panels but seed from the
                // QuickLinks links configuration, naming rows by link Name.
                l_Result += SwapView("uccDetailInfo", PagePath + @"/AccountPageQLinkSetupSwap.ascx");

                // The quick-links choice is written right after the swap, without waiting for the
                // swap result.
                SaveStateValue(m_State_SelectChoice, m_QUICKLINKS);

                IAccountPageQLinkLayoutCollection l_QuickLinkLayoutColl = (IAccountPageQLinkLayoutCollection)Welririx.Core.ServerApplication.NewComponent(m_QLinkLayout_ComponentCollectionMoniker, CurrentUser);

                if (p_Option.Equals(m_DEFAULT))
                {
                    SaveStateValue(m_State_SelectOption, m_DEFAULT);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += SetControlValueContaining(m_GroupSetupTitleId, p_SetupChoice.ToUpper() + " SETUP - " + p_Option.ToUpper());
                    }

                    if (l_Result.IsSuccess)
                    {
                        Button l_RightControl = (Button)FindControl(m_MoveRightBtnId);
                        Button l_LeftControl = (Button)FindControl(m_MoveLeftBtnId);
                        Button l_ClearControl = (Button)FindControl(m_ClearBtnId);
                        Grid l_RightGridControl = (Grid)FindControl(m_RightGridId);
                        CheckBox l_UseChkBox = (CheckBox)FindControl(m_UseChkBoxId);
                        l_UseChkBox.Visible = false;
                        if (CurrentUser.HasAccess((int)EAppUserPermission.AccountPageDefaultQuickLinkEdit))
                        {
                            l_RightControl.Enabled = true;
                            l_LeftControl.Enabled = true;
                            l_ClearControl.Enabled = true;
                            l_RightGridControl.Enabled = true;
                        }
                        else
                        {
                            l_RightControl.Enabled = false;
                            l_LeftControl.Enabled = false;
                            l_ClearControl.Enabled = false;
                            l_RightGridControl.Enabled = false;
                        }

                        l_Result += l_QuickLinkLayoutColl.LoadDefault();

                        // No stored default quick-link layout: the action becomes Add and the
                        // configured links fill the left grid.
                        if (l_Result.IsNoDataFound)
                        {
                            SaveStateValue(m_State_SaveAction, m_Add);

                            BillingConfig l_ObjConfig = (BillingConfig)ConfigContext.GetConfig("Billing");
                            LinksTypesConfigElement l_LinksTypesConfigElement = l_ObjConfig.Config.Links.GetTypesElement("QuickLinks");

                            if (l_Result.IsSuccess)
                            {

                                int l_iEmpKey = 1000;

                                // Seeded links get setup key 1, keys from 1001 upward and order 0;
                                // Add mode saves them by name.
                                foreach (Welririx.Core.ConfigurationNew.Derived.Billing.LinksTypeConfigElement l_LinksTypeConfigElement in l_LinksTypesConfigElement.Types)
                                {
                                    l_iEmpKey++;
                                    l_dtGridLeft.Rows.Add(1, l_iEmpKey, 0, l_LinksTypeConfigElement.Name);
                                }
                            }
                        }
                        else if (l_Result.IsSuccess)
                        {
                            // A stored quick-link layout splits into the displayed (right) and
                            // hidden (left) grids, as for panels.
                            SaveStateValue(m_State_SaveAction, m_Update);

                            int l_iQLinkSetupKey = NullDefault.IntDefault;
                            int l_iQLinkLayoutKey = NullDefault.IntDefault;
                            short l_iDisplayOrder = NullDefault.ShortDefault;
                            string l_sName = NullDefault.StringDefault;
                            foreach (IAccountPageQLinkLayout l_QuickLinkLayoutComp in l_QuickLinkLayoutColl)
                            {

                                if (l_QuickLinkLayoutComp.IsDisplayed)
                                {
                                    l_iQLinkSetupKey = l_QuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey;
                                    l_iQLinkLayoutKey = l_QuickLinkLayoutComp.AccountPageQLinkLayoutKey;
                                    l_iDisplayOrder += 1;
                                    l_sName = l_QuickLinkLayoutComp.QuickLink;
                                    l_dtGridRight.Rows.Add(l_iQLinkSetupKey,
                                        l_iQLinkLayoutKey,
                                        l_iDisplayOrder,
                                        l_sName);
                                }
                                else
                                {
                                    l_iQLinkSetupKey = l_QuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey;
                                    l_iQLinkLayoutKey = l_QuickLinkLayoutComp.AccountPageQLinkLayoutKey;
                                    l_sName = l_QuickLinkLayoutComp.QuickLink;
                                    l_dtGridLeft.Rows.Add(l_iQLinkSetupKey,
                                        l_iQLinkLayoutKey,
                                        0,
                                        l_sName);
                                }
                            }
                        }

                        l_Result += LoadDataTableToGrid(m_RightGridId, ref l_dtGridRight);
                        if (l_Result.IsSuccess)
                        {
                            l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_dtGridLeft);
                        }
                    }
                }
                else if (p_Option.Equals(m_PERSONAL))
                {
                    SaveStateValue(m_State_SelectOption, m_PERSONAL);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += SetControlValueContaining(m_GroupSetupTitleId, p_SetupChoice.ToUpper() + " SETUP - " + p_Option.ToUpper());
                    }

                    if (l_Result.IsSuccess)
                    {
                      
                        Button l_RightControl = (Button)FindControl(m_MoveRightBtnId);
                        Button l_LeftControl = (Button)FindControl(m_MoveLeftBtnId);
                        Button l_ClearControl = (Button)FindControl(m_ClearBtnId);
                        Grid l_RightGridControl = (Grid)FindControl(m_RightGridId);
                        CheckBox l_UseChkBox = (CheckBox)FindControl(m_UseChkBoxId);
                        l_UseChkBox.Visible = true;
                        if (CurrentUser.HasAccess((int)EAppUserPermission.AccountPagePersonalQuickLinkEdit))
                        {
                            l_RightControl.Enabled = true;
                            l_LeftControl.Enabled = true;
                            l_ClearControl.Enabled = true;
                            l_RightGridControl.Enabled = true;
                            l_UseChkBox.Enabled = true;
                        }
                        else
                        {
                            l_RightControl.Enabled = false;
                            l_LeftControl.Enabled = false;
                            l_ClearControl.Enabled = false;
                            l_RightGridControl.Enabled = false;
                            l_UseChkBox.Enabled = false;
                        }

                        // LoadByCurrentUser reads this user's personal quick-link layout.
                        l_Result += l_QuickLinkLayoutColl.LoadByCurrentUser();

                        if (l_Result.IsNoDataFound)
                        {
                            SaveStateValue(m_State_SaveAction, m_Add);

                            BillingConfig l_ObjConfig = (BillingConfig)ConfigContext.GetConfig("Billing");
                            LinksTypesConfigElement l_LinksTypesConfigElement = l_ObjConfig.Config.Links.GetTypesElement("QuickLinks");
                            if (l_Result.IsSuccess)
                            {

                                int l_iEmpKey = 1000;
                                foreach (Welririx.Core.ConfigurationNew.Derived.Billing.LinksTypeConfigElement l_LinksTypeConfigElement in l_LinksTypesConfigElement.Types)
                                {
                                    l_iEmpKey++;
                                    l_dtGridLeft.Rows.Add(1, l_iEmpKey,0, l_LinksTypeConfigElement.Name);
                                }
                            }
                        }
                        else if (l_Result.IsSuccess)
                        {
                            SaveStateValue(m_State_SaveAction, m_Update);

                            int l_iQLinkSetupKey = NullDefault.IntDefault;
                            int l_iQLinkLayoutKey = NullDefault.IntDefault;
                            short l_iDisplayOrder = NullDefault.ShortDefault;
                            string l_sName = NullDefault.StringDefault;
                            foreach (IAccountPageQLinkLayout l_QuickLinkLayoutComp in l_QuickLinkLayoutColl)
                            {

                                if (l_QuickLinkLayoutComp.IsDisplayed)
                                {
                                    l_iQLinkSetupKey = l_QuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey;
                                    l_iQLinkLayoutKey = l_QuickLinkLayoutComp.AccountPageQLinkLayoutKey;
                                    l_iDisplayOrder += 1;
                                    l_sName = l_QuickLinkLayoutComp.QuickLink;
                                    l_dtGridRight.Rows.Add(l_iQLinkSetupKey,
                                        l_iQLinkLayoutKey,
                                        l_iDisplayOrder,
                                        l_sName);
                                }
                                else
                                {
                                    l_iQLinkSetupKey = l_QuickLinkLayoutComp.AccountPageQLinkSetup.AccountPageQLinkSetupKey;
                                    l_iQLinkLayoutKey = l_QuickLinkLayoutComp.AccountPageQLinkLayoutKey;
                                    l_sName = l_QuickLinkLayoutComp.QuickLink;
                                    l_dtGridLeft.Rows.Add(l_iQLinkSetupKey,
                                        l_iQLinkLayoutKey,
                                        0,
                                        l_sName);
                                }
                            }
                        }

                        l_Result += LoadDataTableToGrid(m_RightGridId, ref l_dtGridRight);
                        if (l_Result.IsSuccess)
                        {
                            l_Result += LoadDataTableToGrid(m_LeftGridId, ref l_dtGridLeft);
                        }
                    }
                }
            }
            else if (p_SetupChoice.Equals(m_PREFERENCES))
            {
                // Preferences use a form of checkboxes and edit boxes instead of grids.
                l_Result += SwapView("uccDetailInfo", PagePath + @"/AccountPagePreferencesSetupSwap.ascx");

                SaveStateValue(m_State_SelectChoice, m_PREFERENCES);

                if (p_Option.Equals(m_DEFAULT))
                {
                    SaveStateValue(m_State_SelectOption, m_DEFAULT);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += SetControlValueContaining(m_GroupSetupTitleId, p_SetupChoice.ToUpper() + " SETUP - " + p_Option.ToUpper());
                    }

                    if (l_Result.IsSuccess)
                    {
                        CheckBox l_UseChkBox = (CheckBox)FindControl(m_UseChkBoxId);
                        CheckBox l_ResLastDaysChk = (CheckBox)FindControl("chkResolvedActivitiesLastDays");
                        EditBox l_ResLastDaysTextBox = (EditBox)FindControl("ebResolvedActivitiesLastDays");
                        CheckBox l_ResRecentChk = (CheckBox)FindControl("chkResolvedActivitiesMostRecent");
                        EditBox l_ResRecentTextBox = (EditBox)FindControl("ebResolvedActivitiesMostRecent");
                        CheckBox l_LogsLastDaysChk = (CheckBox)FindControl("chkLogsLastDays");
                        EditBox l_LogsLastDaysTextBox = (EditBox)FindControl("ebLogsLastDays");
                        CheckBox l_LogsRecentChk = (CheckBox)FindControl("chkLogsMostRecent");
                        EditBox l_LogsRecentTextBox = (EditBox)FindControl("ebLogsMostRecent");
                        // chkUse is hidden for default preferences.
                        l_UseChkBox.Visible = false;

                        IMapDefaultPreferences l_DefaultPreferencesComp = CompList.GetByID(m_Preferences_Component) as IMapDefaultPreferences;

                        // Fills the component registered in SetDefaultValues; its four flags
                        // become checkbox states and its four values become edit box text.
                        l_DefaultPreferencesComp.LoadDefaultPreferences();

                        if (l_DefaultPreferencesComp != null)
                        {

                            // The default preferences edit permission decides whether every
                            // checkbox and edit box can be changed.
                            if (CurrentUser.HasAccess((int)EAppUserPermission.AccountPageDefaultPreferEdit))
                            {
                                l_ResLastDaysChk.Enabled = true;
                                l_ResRecentChk.Enabled = true;
                                l_LogsLastDaysChk.Enabled = true;
                                l_LogsRecentChk.Enabled = true;
                                l_ResLastDaysTextBox.Enabled = true;
                                l_ResRecentTextBox.Enabled = true;
                                l_LogsLastDaysTextBox.Enabled = true;
                                l_LogsRecentTextBox.Enabled = true;
                            }
                            else
                            {
                                l_ResLastDaysChk.Enabled = false;
                                l_ResRecentChk.Enabled = false;
                                l_LogsLastDaysChk.Enabled = false;
                                l_LogsRecentChk.Enabled = false;
                                l_ResLastDaysTextBox.Enabled = false;
                                l_ResRecentTextBox.Enabled = false;
                                l_LogsLastDaysTextBox.Enabled = false;
                                l_LogsRecentTextBox.Enabled = false;
                            }

                            // Flags and values map one to one onto the four option controls, in
                            // the same order the save handler writes them back.
                            l_ResLastDaysChk.Checked = l_DefaultPreferencesComp.Option1;
                            l_ResRecentChk.Checked = l_DefaultPreferencesComp.Option2;
                            l_LogsLastDaysChk.Checked = l_DefaultPreferencesComp.Option3;
                            l_LogsRecentChk.Checked = l_DefaultPreferencesComp.Option4;
                            l_ResLastDaysTextBox.Text = Converter.CastToString(l_DefaultPreferencesComp.Value1);
                            l_ResRecentTextBox.Text = Converter.CastToString(l_DefaultPreferencesComp.Value2);
                            l_LogsLastDaysTextBox.Text = Converter.CastToString(l_DefaultPreferencesComp.Value3);
                            l_LogsRecentTextBox.Text = Converter.CastToString(l_DefaultPreferencesComp.Value4);
                        }
                    }
                }
                else if (p_Option.Equals(m_PERSONAL))
                {
                    // Personal preferences are read from the user's preference store instead of a
                    // component.
                    SaveStateValue(m_State_SelectOption, m_PERSONAL);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += SetControlValueContaining(m_GroupSetupTitleId, p_SetupChoice.ToUpper() + " SETUP - " + p_Option.ToUpper());
                    }


                    if (l_Result.IsSuccess)
                    {
                        // One comma-separated string written by the save handler under this same
                        // key.
                        string l_sPref = (string)CurrentUser.Preferences.Get("Billing", "MAP", "LoadPreferences");

                        // A missing entry is replaced by a built-in nine-field default and saved
                        // at once, so later visits read a stored value.
                        if (l_sPref == null)
                        {
                            l_sPref = "Y,Y,15,Y,5,N,30,Y,5";
                            CurrentUser.Preferences.Set(l_sPref, "Billing", "MAP", "LoadPreferences");
                            CurrentUser.Preferences.Save();
                        }

                        // Fields by index: 0 is the use-default flag; 1/2, 3/4, 5/6 and 7/8 are
                        // the flag and value of the four options in control order. The string
                        // needs all nine fields for the indexing below.
                        string[] l_FromSplit = l_sPref.Split(',');

                        if (l_FromSplit != null)
                        {
                            CheckBox l_UseChkBox = (CheckBox)FindControl(m_UseChkBoxId);
                            CheckBox l_ResLastDaysChk = (CheckBox)FindControl("chkResolvedActivitiesLastDays");
                            EditBox l_ResLastDaysTextBox = (EditBox)FindControl("ebResolvedActivitiesLastDays");
                            CheckBox l_ResRecentChk = (CheckBox)FindControl("chkResolvedActivitiesMostRecent");
                            EditBox l_ResRecentTextBox = (EditBox)FindControl("ebResolvedActivitiesMostRecent");
                            CheckBox l_LogsLastDaysChk = (CheckBox)FindControl("chkLogsLastDays");
                            EditBox l_LogsLastDaysTextBox = (EditBox)FindControl("ebLogsLastDays");
                            CheckBox l_LogsRecentChk = (CheckBox)FindControl("chkLogsMostRecent");
                            EditBox l_LogsRecentTextBox = (EditBox)FindControl("ebLogsMostRecent");
                            l_UseChkBox.Visible = true;
                            // A flag counts as set only when the field is exactly "Y".
                            l_UseChkBox.Checked = l_FromSplit[0] == "Y";
                            l_ResLastDaysChk.Checked = l_FromSplit[1] == "Y";
                            // An unchecked option's box is disabled, not required and emptied,
                            // matching what the checkbox handler does.
                            l_ResLastDaysTextBox.Enabled = l_FromSplit[1] == "Y";
                            l_ResLastDaysTextBox.Required = l_FromSplit[1] == "Y";
                            l_ResLastDaysTextBox.Text = (l_FromSplit[1] == "Y") ? l_FromSplit[2] : "";
                            l_ResRecentChk.Checked = l_FromSplit[3] == "Y";
                            l_ResRecentTextBox.Enabled = l_FromSplit[3] == "Y";
                            l_ResRecentTextBox.Required = l_FromSplit[3] == "Y";
                            l_ResRecentTextBox.Text = (l_FromSplit[3] == "Y") ? l_FromSplit[4] : "";
                            l_LogsLastDaysChk.Checked = l_FromSplit[5] == "Y";
                            l_LogsLastDaysTextBox.Enabled = l_FromSplit[5] == "Y";
                            l_LogsLastDaysTextBox.Required = l_FromSplit[5] == "Y";
                            l_LogsLastDaysTextBox.Text = (l_FromSplit[5] == "Y") ? l_FromSplit[6] : "";
                            l_LogsRecentChk.Checked = l_FromSplit[7] == "Y";
                            l_LogsRecentTextBox.Enabled = l_FromSplit[7] == "Y";
                            l_LogsRecentTextBox.Required = l_FromSplit[7] == "Y";
                            l_LogsRecentTextBox.Text = (l_FromSplit[7] == "Y") ? l_FromSplit[8] : "";

                            // The permission then overrides the enabled state set above: with edit
                            // rights every box is enabled even when its option is unchecked, and
                            // without them all are disabled.
                            if (CurrentUser.HasAccess((int)EAppUserPermission.AccountPagePersonalPreferEdit))
                            {
                                l_ResLastDaysChk.Enabled = true;
                                l_ResRecentChk.Enabled = true;
                                l_LogsLastDaysChk.Enabled = true;
                                l_LogsRecentChk.Enabled = true;
                                l_ResLastDaysTextBox.Enabled = true;
                                l_ResRecentTextBox.Enabled = true;
                                l_LogsLastDaysTextBox.Enabled = true;
                                l_LogsRecentTextBox.Enabled = true;
                                l_UseChkBox.Enabled = true;
                            }
                            else
                            {
                                l_ResLastDaysChk.Enabled = false;
                                l_ResRecentChk.Enabled = false;
                                l_LogsLastDaysChk.Enabled = false;
                                l_LogsRecentChk.Enabled = false;
                                l_ResLastDaysTextBox.Enabled = false;
                                l_ResRecentTextBox.Enabled = false;
                                l_LogsLastDaysTextBox.Enabled = false;
                                l_LogsRecentTextBox.Enabled = false;
                                l_UseChkBox.Enabled = false;
                            }
                        }
                    }
                }
            }

            return l_Result;
        }

        /// <summary>
        /// Load the Setup Choices and Options into the data structure
        /// </summary>
        private Result InitializeSetupChoicesAndOptions()
        {
            // Choices are added before any options, and each add runs only if the previous one
            // succeeded.
            Result l_Result = Result.Success;

            l_Result += m_AccountPageSetupChoiceObj.AddSetupChoice(m_PANELS);
            if (l_Result.IsSuccess)
            {
                l_Result += m_AccountPageSetupChoiceObj.AddSetupChoice(m_QUICKLINKS);
            }
            if (l_Result.IsSuccess)
            {
                l_Result += m_AccountPageSetupChoiceObj.AddSetupChoice(m_PREFERENCES);
            }

            if (l_Result.IsSuccess)
            {
                // Each choice receives the same pair of options, Default then Personal.
                l_Result += m_AccountPageSetupChoiceObj.AddOption(m_PANELS, m_DEFAULT, m_PERSONAL);

                if (l_Result.IsSuccess)
                {
                    l_Result += m_AccountPageSetupChoiceObj.AddOption(m_QUICKLINKS, m_DEFAULT, m_PERSONAL);

                    if (l_Result.IsSuccess)
                    {
                        l_Result += m_AccountPageSetupChoiceObj.AddOption(m_PREFERENCES, m_DEFAULT, m_PERSONAL);
                    }
                }
            }

            return l_Result;
        }

        /// <summary>
        /// Load data information from data table to a particular grid
        /// </summary>
        /// <param name="p_sGridControlID"></param>
        /// <param name="p_dTable"></param>
        private Result LoadDataTableToGrid(string p_sGridControlID, ref DataTable p_dTable)
        {
            // Replaces the rows of one grid with the table's rows.
            Result l_Result = Result.Success;

            //Refresh the grid
            object l_GridCntlValue = GetControlValue(GetDecoratedName(p_sGridControlID));
            // When the grid has a state value it is cleared, filled and refreshed; otherwise the
            // control itself is found and filled directly.
            if (l_GridCntlValue != null)
            {
                GridState l_GridControl = (GridState)l_GridCntlValue;

                l_Result += l_GridControl.ClearData();
                if (l_Result.IsSuccess)
                {
                    // The add runs only after a successful clear, so rows are never appended to
                    // stale ones.
                    l_Result += l_GridControl.AddData(p_dTable, false);
                }

                // Refresh is called whatever the outcome of the clear and add.
                l_Result += l_GridControl.Refresh(true);
            }
            else
            {
                // With no grid state and no control found, nothing is loaded and the result stays
                // successful.
                object l_oGrid = FindControl(p_sGridControlID);

                if (l_oGrid != null)
                {
                    Grid l_GridControl = (Grid)l_oGrid;

                    l_Result += l_GridControl.AddData(p_dTable);
                }

            }

            return l_Result;
        }


        /// <summary>
        /// Define the columns of the Right grid data table
        /// </summary>
        /// <returns></returns>
        private DataTable DefineRightDataTable()
        {
            // Column order matters: every Rows.Add in this class passes setup key, layout key,
            // order and name by position, and LoadDataGridToTable reads indexes 0 to 3.
            DataTable l_dTable = new DataTable();

            l_dTable.Columns.Add(new DataColumn("gcRightSetupKey", typeof(int)));
            l_dTable.Columns.Add(new DataColumn("gcRightGroupKey", typeof(int)));
            l_dTable.Columns.Add(new DataColumn("gcRightOrder", typeof(short)));
            l_dTable.Columns.Add(new DataColumn("gcRightName", typeof(string)));

            return l_dTable;
        }

        /// <summary>
        /// Define the columns of the Left grid data table
        /// </summary>
        /// <returns></returns>
        private DataTable DefineLeftDataTable()
        {
            // Same layout as the right table under left names, which the move, clear and save
            // handlers use to read left rows by column name.
            DataTable l_dTable = new DataTable();

            l_dTable.Columns.Add(new DataColumn("gcLeftSetupKey", typeof(int)));
            l_dTable.Columns.Add(new DataColumn("gcLeftGroupKey", typeof(int)));
            l_dTable.Columns.Add(new DataColumn("gcLeftOrder", typeof(short)));
            l_dTable.Columns.Add(new DataColumn("gcLeftName", typeof(string)));

            return l_dTable;
        }

        /// <summary>
        /// Load grid control information into the data table
        /// </summary>
        /// <param name="p_sGridControlID"></param>
        /// <param name="p_dTable"></param>
        /// <returns></returns>
        private Result LoadDataGridToTable(string p_sGridControlID, ref DataTable p_dTable)
        {
            // Copies by position, so it serves both grids; rows are appended to whatever the table
            // already holds.
            Result l_Result = Result.Success;

            object l_Value = GetControlValue(GetDecoratedName(p_sGridControlID));

            // A grid with no state leaves the table untouched and the result successful.
            if (l_Value != null)
            {
                GridState l_GridControl = (GridState)l_Value;

                int l_iSetupKey;
                int l_iGroupKey;
                int l_iOrder;
                string l_sName;
                foreach (DataRow l_DataRow in l_GridControl.Data.Table.Rows)
                {
                    l_iSetupKey = Converter.CastToInt(l_DataRow[0]);
                    l_iGroupKey = Converter.CastToInt(l_DataRow[1]);
                    l_iOrder = Converter.CastToInt(l_DataRow[2]);
                    l_sName = Converter.CastToString(l_DataRow[3]);

                    p_dTable.Rows.Add(l_iSetupKey, l_iGroupKey, l_iOrder, l_sName);
                }
            }

            return l_Result;
        }

        private Result DisplayMessage(string p_sMessageID)
        {
            Result l_Result = Result.Success;

            // The message ID also serves as the text when no translation replaces it.
            string l_TranslatedMsg = p_sMessageID;
            Welririx.Core.ServerApplication.Strings.LoadLocalString(ref l_TranslatedMsg, this, p_sMessageID, new string[] { });
            // A failure to open the box is logged together with the message text.
            l_Result = OpenMessageBox(l_TranslatedMsg);
            if (!l_Result.IsSuccess)
            {
                ServerApplication.LogEntry(l_TranslatedMsg, l_Result);
            }

            return l_Result;
        }


        #endregion

    }
}
