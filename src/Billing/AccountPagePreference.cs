/*
 * Reads and writes one row of AccountPagePreference, which links a user to a panel setup and a
 * quick-link setup by their keys. The user and both setups are objects created with the
 * preference. Load sets their keys in place, and Add and Update read the keys back from them. Load
 * builds its WHERE clause from a collection of field and value pairs. Add inserts a row and takes
 * its new key, and Update rewrites all three columns of the row with AccountPagePreferenceKey.
 */
namespace Welririx.Billing
{
    using System.Collections.Generic;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.AccessControl;
    using Welririx.Data;

    /// <summary>
    /// A user's own panel and quick-link setups (key 0: none)
    /// </summary>
    public class AccountPagePreference : AccountPageComponent, IAccountPagePreference
    {
        private readonly AppUser m_User = new AppUser();
        private readonly AccountPageGroupSetup m_GroupSetup = new AccountPageGroupSetup();
        private readonly AccountPageQLinkSetup m_QLinkSetup = new AccountPageQLinkSetup();

        public int AccountPagePreferenceKey { get; private set; }

        public AppUser User
        {
            get { return m_User; }
        }

        public IAccountPageGroupSetup AccountPageGroupSetup
        {
            get { return m_GroupSetup; }
        }

        public IAccountPageQLinkSetup AccountPageQLinkSetup
        {
            get { return m_QLinkSetup; }
        }

        /// <summary>
        /// Loads the preference whose fields (Table.Column) equal the operatives' values
        /// </summary>
        public Result Load(DBOperativeCollection p_Operatives)
        {
            List<string> l_Conditions = new List<string>();
            List<object> l_Values = new List<object>();
            // Each operative adds "Field = @pN", with N its position in the collection. For
            // example, two operatives give "A = @p0 AND B = @p1".
            foreach (IDOperativeByCommonID l_Operative in p_Operatives)
            {
                l_Conditions.Add(l_Operative.Field + " = @p" + l_Values.Count);
                l_Values.Add(l_Operative.Value);
            }
            DataTable l_Rows = new DataTable();
            Result l_Result = Load("SELECT * FROM AccountPagePreference WHERE " + string.Join(" AND ", l_Conditions), l_Rows, l_Values.ToArray());
            if (l_Rows.Rows.Count > 0)
            {
                // Only the first row is used. When there is none, the keys keep their values,
                // which are 0 for a new preference.
                AccountPagePreferenceKey = Converter.CastToInt(l_Rows.Rows[0]["AccountPagePreferenceKey"]);
                m_User.UserKey = Converter.CastToInt(l_Rows.Rows[0]["User"]);
                m_GroupSetup.Key = Converter.CastToInt(l_Rows.Rows[0]["AccountPageGroupSetup"]);
                m_QLinkSetup.Key = Converter.CastToInt(l_Rows.Rows[0]["AccountPageQLinkSetup"]);
            }
            return l_Result;
        }

        public Result Add()
        {
            int l_Key;
            Result l_Result = Provider.Insert("INSERT INTO AccountPagePreference (User, AccountPageGroupSetup, AccountPageQLinkSetup) VALUES (@p0, @p1, @p2)",
                out l_Key, m_User.UserKey, m_GroupSetup.Key, m_QLinkSetup.Key);
            AccountPagePreferenceKey = l_Key;
            return l_Result;
        }

        public Result Update()
        {
            // This needs AccountPagePreferenceKey from an earlier Load or Add. The setups' keys
            // are written as they stand in the objects.
            return Provider.Execute("UPDATE AccountPagePreference SET User = @p0, AccountPageGroupSetup = @p1, AccountPageQLinkSetup = @p2 WHERE AccountPagePreferenceKey = @p3",
                m_User.UserKey, m_GroupSetup.Key, m_QLinkSetup.Key, AccountPagePreferenceKey);
        }
    }
}
