/*
 * Maps one row of a panel or quick-link layout table to an object and writes it back. The setup
 * object a layout is built with supplies the kind, and from it Table and SetupTable build the
 * table and column names, so one base class serves both kinds. The two subclasses fix the kind and
 * the name column, and expose the shared key and name under their own property names. LoadByKey
 * reads the row with Key and fills the fields, Add inserts a row and takes its new key, and Update
 * writes back the displayed flag and the order.
 */
namespace Welririx.Billing
{
    using System.Data;
    using Welririx.Core;

    /// <summary>
    /// Base of a panel or quick link of a setup: its name, whether it is displayed, and its order
    /// </summary>
    public abstract class AccountPageLayout : AccountPageComponent
    {
        private readonly string m_NameColumn;

        protected AccountPageLayout(AccountPageSetup p_Setup, string p_NameColumn)
        {
            Setup = p_Setup;
            m_NameColumn = p_NameColumn;
        }

        internal AccountPageSetup Setup { get; private set; }

        internal int Key { get; set; }

        internal string Name { get; set; }

        public bool IsDisplayed { get; set; }

        public short DisplayOrder { get; set; }

        /// <summary>The layout table</summary>
        internal string Table
        {
            // For a group layout this gives "AccountPageGroupLayout", with key column
            // "AccountPageGroupLayoutKey" and setup column "AccountPageGroupSetup".
            get { return "AccountPage" + Setup.Kind + "Layout"; }
        }

        /// <summary>The setup table, and the column of the layout table that names the setup</summary>
        internal string SetupTable
        {
            get { return "AccountPage" + Setup.Kind + "Setup"; }
        }

        public Result LoadByKey()
        {
            DataTable l_Rows = new DataTable();
            // When no row has this key, the fields keep their values and the result carries the
            // no-data-found code added by Load.
            Result l_Result = Load("SELECT * FROM " + Table + " WHERE " + Table + "Key = @p0", l_Rows, Key);
            if (l_Rows.Rows.Count > 0)
            {
                Fill(l_Rows.Rows[0]);
            }
            return l_Result;
        }

        internal void Fill(DataRow p_Row)
        {
            // Fill also sets the setup's key from the row, so a loaded layout knows its setup.
            // IsDisplayed is true for any non-zero number.
            Key = Converter.CastToInt(p_Row[Table + "Key"]);
            Setup.Key = Converter.CastToInt(p_Row[SetupTable]);
            Name = Converter.CastToString(p_Row[m_NameColumn]);
            IsDisplayed = Converter.CastToInt(p_Row["IsDisplayed"]) != 0;
            DisplayOrder = (short)Converter.CastToInt(p_Row["DisplayOrder"]);
        }

        internal Result Add()
        {
            int l_Key;
            // Setup.Key must be set before Add, because it is stored as the layout's setup.
            Result l_Result = Provider.Insert("INSERT INTO " + Table + " (" + SetupTable + ", " + m_NameColumn + ", IsDisplayed, DisplayOrder) VALUES (@p0, @p1, @p2, @p3)",
                out l_Key, Setup.Key, Name, IsDisplayed, DisplayOrder);
            Key = l_Key;
            return l_Result;
        }

        internal Result Update()
        {
            // Only IsDisplayed and DisplayOrder are written; the name and the setup of the row
            // stay as they are.
            return Provider.Execute("UPDATE " + Table + " SET IsDisplayed = @p0, DisplayOrder = @p1 WHERE " + Table + "Key = @p2", IsDisplayed, DisplayOrder, Key);
        }
    }

    public class AccountPageGroupLayout : AccountPageLayout, IAccountPageGroupLayout
    {
        public AccountPageGroupLayout()
            : base(new AccountPageGroupSetup(), "GroupName")
        {
        }

        public int AccountPageGroupLayoutKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public IAccountPageGroupSetup AccountPageGroupSetup
        {
            get { return (IAccountPageGroupSetup)Setup; }
        }

        public string GroupName
        {
            get { return Name; }
            set { Name = value; }
        }
    }

    public class AccountPageQLinkLayout : AccountPageLayout, IAccountPageQLinkLayout
    {
        public AccountPageQLinkLayout()
            : base(new AccountPageQLinkSetup(), "QuickLink")
        {
        }

        public int AccountPageQLinkLayoutKey
        {
            get { return Key; }
            set { Key = value; }
        }

        public IAccountPageQLinkSetup AccountPageQLinkSetup
        {
            get { return (IAccountPageQLinkSetup)Setup; }
        }

        public string QuickLink
        {
            get { return Name; }
            set { Name = value; }
        }
    }
}
