namespace Welririx.Billing
{
    using Welririx.Core;

    /// <summary>
    /// Base of the panel ("Group") and quick-link ("QLink") setups. The kind names the tables and columns:
    /// AccountPage[Kind]Setup, its key AccountPage[Kind]SetupKey, and the layouts in AccountPage[Kind]Layout.
    /// </summary>
    public abstract class AccountPageSetup : AccountPageComponent
    {
        protected AccountPageSetup(string p_Kind)
        {
            Kind = p_Kind;
        }

        internal string Kind { get; private set; }

        internal int Key { get; set; }

        public string IsDefault { get; set; }

        /// <summary>
        /// Stores the setup and takes its new key
        /// </summary>
        public Result Add()
        {
            int l_Key;
            Result l_Result = Provider.Insert("INSERT INTO AccountPage" + Kind + "Setup (IsDefault) VALUES (@p0)", out l_Key, IsDefault);
            Key = l_Key;
            return l_Result;
        }
    }

    public class AccountPageGroupSetup : AccountPageSetup, IAccountPageGroupSetup
    {
        public AccountPageGroupSetup()
            : base("Group")
        {
        }

        public int AccountPageGroupSetupKey
        {
            get { return Key; }
            set { Key = value; }
        }
    }

    public class AccountPageQLinkSetup : AccountPageSetup, IAccountPageQLinkSetup
    {
        public AccountPageQLinkSetup()
            : base("QLink")
        {
        }

        public int AccountPageQLinkSetupKey
        {
            get { return Key; }
            set { Key = value; }
        }
    }
}
