/*
 * Code-behind for a user control that only declares its child controls and subscribes an empty
 * load handler, so all of its behaviour comes from the markup and those controls. The children are
 * an edit box, left and right grids with move-right, move-left and clear buttons, a check box and
 * a group area.
 */
namespace Welririx.Billing
{
    using System;
    using System.Web.UI;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Welririx.Core;
    using Welririx.UILogic;
    using Welririx.UI.Web.Controls;
    using System.Data.SqlClient;
    using Welririx.UILogic.Sql;
    
    public  class AccountPageGroupSetupSwap : System.Web.UI.UserControl
    {
        /// <summary>
        /// ASP.NET fills each protected field with the markup control whose ID matches the field
        /// name, so renaming a field here needs the same change in the markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebGroupSetup;
        protected Welririx.UI.Web.Controls.Button btnClear;
        protected Welririx.UI.Web.Controls.Button btnMoveRight;
        protected Welririx.UI.Web.Controls.Grid gridLeft;
        protected Welririx.UI.Web.Controls.Grid gridRight;
        protected Welririx.UI.Web.Controls.Button btnMoveLeft;
        protected Welririx.UI.Web.Controls.CheckBox chkUse;
        protected Welririx.UI.Web.Controls.GroupArea gaMain;
        
        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        
        #region Web Form Designer generated code
        
        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent
            InitializeComponent();
            // Subscribing before calling the base keeps the Load handler attached ahead of the
            // Load stage that follows Init.
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
