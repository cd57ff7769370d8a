namespace Welririx.Billing
{
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Data;

    /// <summary>
    /// A user's choice of account page setups
    /// </summary>
    public interface IAccountPagePreference
    {
        int AccountPagePreferenceKey { get; }
        AppUser User { get; }
        IAccountPageGroupSetup AccountPageGroupSetup { get; }
        IAccountPageQLinkSetup AccountPageQLinkSetup { get; }
        Result Load(DBOperativeCollection p_Operatives);
        Result Add();
        Result Update();
    }

    /// <summary>
    /// A setup of the account page's panels: default ("Y") or personal ("N")
    /// </summary>
    public interface IAccountPageGroupSetup
    {
        string IsDefault { get; set; }
        int AccountPageGroupSetupKey { get; set; }
        Result Add();
    }

    /// <summary>
    /// A setup of the account page's quick links: default ("Y") or personal ("N")
    /// </summary>
    public interface IAccountPageQLinkSetup
    {
        string IsDefault { get; set; }
        int AccountPageQLinkSetupKey { get; set; }
        Result Add();
    }

    /// <summary>
    /// A panel of a group setup
    /// </summary>
    public interface IAccountPageGroupLayout
    {
        int AccountPageGroupLayoutKey { get; set; }
        IAccountPageGroupSetup AccountPageGroupSetup { get; }
        string GroupName { get; set; }
        bool IsDisplayed { get; set; }
        short DisplayOrder { get; set; }
        Result LoadByKey();
    }

    /// <summary>
    /// A quick link of a quick-link setup
    /// </summary>
    public interface IAccountPageQLinkLayout
    {
        int AccountPageQLinkLayoutKey { get; set; }
        IAccountPageQLinkSetup AccountPageQLinkSetup { get; }
        string QuickLink { get; set; }
        bool IsDisplayed { get; set; }
        short DisplayOrder { get; set; }
        Result LoadByKey();
    }

    /// <summary>
    /// The panels of a group setup, in display order
    /// </summary>
    public interface IAccountPageGroupLayoutCollection : IEnumerable
    {
        Result Add(IAccountPageGroupLayout p_Layout);
        Result AddAccountPageGroupLayoutCollection();
        Result UpdateAccountPageGroupLayoutCollection();
        Result LoadDefault();
        Result LoadByCurrentUser();
    }

    /// <summary>
    /// The quick links of a quick-link setup, in display order
    /// </summary>
    public interface IAccountPageQLinkLayoutCollection : IEnumerable
    {
        Result Add(IAccountPageQLinkLayout p_Layout);
        Result AddAccountPageQLinkLayoutCollection();
        Result UpdateAccountPageQLinkLayoutCollection();
        Result LoadDefault();
        Result LoadByCurrentUser();
    }

    /// <summary>
    /// The default preferences of the account page: four options, each with its number
    /// </summary>
    public interface IMapDefaultPreferences
    {
        bool Option1 { get; set; }
        bool Option2 { get; set; }
        bool Option3 { get; set; }
        bool Option4 { get; set; }
        int Value1 { get; set; }
        int Value2 { get; set; }
        int Value3 { get; set; }
        int Value4 { get; set; }
        Result LoadDefaultPreferences();
        Result Update();
    }
}
