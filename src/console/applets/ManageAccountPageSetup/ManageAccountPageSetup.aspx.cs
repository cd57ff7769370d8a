/*
 * Code-behind for the Manage Account setup page, which declares a tree, a splitter with left and
 * right group boxes, a user control container, a save button and a navigation bar, then subscribes
 * an empty load handler. No selection handling or saving happens in this class.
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
    
    // Manage Account Page - Setup
    public class ManageAccountPageSetup : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// ASP.NET binds each protected field to the markup control with the same ID, so field
        /// names and control IDs must stay in step.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbLeft;
        protected Welririx.UI.Web.Controls.UserControlContainer uccDetailInfo;
        protected Welririx.UI.Web.Controls.GroupBox gbRight;
        protected Welririx.UI.Web.Controls.Splitter spMain;
        protected Welririx.UI.Web.Controls.Tree trAcctPageSetupTree;
        protected Welririx.UI.Web.Controls.Button btnSave;
        protected Welririx.UI.Web.Controls.NavigationBar NavTop;
     
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            // Initialize Component
            InitializeComponent();
            // InitializeComponent runs first so the Load subscription exists before base
            // initialization and the Load stage that follows.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion Web Form Designer generated code
    }
}
