// Stand-in for the Welririx console framework (Welririx.Core.Prefs): a user's preferences, kept in the
// console's database. See README.md.
using System.Collections.Generic;
using System.Data;
using Welririx.Core.AccessControl;

namespace Welririx.Core.Prefs
{
    /// <summary>
    /// Preferences of one user: Set keeps a value, Save stores what was set
    /// </summary>
    public class Preferences
    {
        private readonly AppUser m_User;
        private readonly Dictionary<string, object> m_Changed = new Dictionary<string, object>();

        public Preferences(AppUser p_User)
        {
            m_User = p_User;
            m_User.GetProvider().Execute("CREATE TABLE IF NOT EXISTS UserPreference (UserKey INTEGER NOT NULL, Name TEXT NOT NULL, Value TEXT, PRIMARY KEY (UserKey, Name))");
        }

        public object Get(string p_Module, string p_Section, string p_Key)
        {
            object l_Value;
            if (m_Changed.TryGetValue(Name(p_Module, p_Section, p_Key), out l_Value))
            {
                return l_Value;
            }
            DataTable l_Rows = new DataTable();
            m_User.GetProvider().Query("SELECT Value FROM UserPreference WHERE UserKey = @p0 AND Name = @p1", l_Rows, m_User.UserKey, Name(p_Module, p_Section, p_Key));
            return l_Rows.Rows.Count > 0 ? l_Rows.Rows[0][0] : null;
        }

        public void Set(object p_Value, string p_Module, string p_Section, string p_Key)
        {
            m_Changed[Name(p_Module, p_Section, p_Key)] = p_Value;
        }

        public Result Save()
        {
            Result l_Result = Result.Success;
            foreach (KeyValuePair<string, object> l_Changed in m_Changed)
            {
                l_Result += m_User.GetProvider().Execute("INSERT OR REPLACE INTO UserPreference (UserKey, Name, Value) VALUES (@p0, @p1, @p2)", m_User.UserKey, l_Changed.Key, l_Changed.Value);
            }
            if (l_Result.IsSuccess)
            {
                m_Changed.Clear();
            }
            return l_Result;
        }

        private static string Name(string p_Module, string p_Section, string p_Key)
        {
            return p_Module + "/" + p_Section + "/" + p_Key;
        }
    }
}
