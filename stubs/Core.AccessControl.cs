// Stand-in for the Welririx console framework (Welririx.Core.AccessControl). The sign-in service is not
// rebuilt: the host says which user is signed in and which permissions it is granted. See README.md.
using System.Collections.Generic;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.UILogic.Sql;

namespace Welririx.Core.AccessControl
{
    /// <summary>
    /// Permissions of the console's users
    /// </summary>
    public enum EAppUserPermission
    {
        AccountPageDefaultGroupEdit = 1,
        AccountPagePersonalGroupEdit,
        AccountPageDefaultQuickLinkEdit,
        AccountPagePersonalQuickLinkEdit,
        AccountPageDefaultPreferEdit,
        AccountPagePersonalPreferEdit
    }

    /// <summary>
    /// A user of the console
    /// </summary>
    public class AppUser
    {
        private readonly HashSet<EAppUserPermission> m_Permissions = new HashSet<EAppUserPermission>();
        private IDataProvider m_Provider;
        private Preferences m_Preferences;

        public int UserKey { get; set; }

        /// <summary>The permissions the host grants this user</summary>
        public ISet<EAppUserPermission> Permissions
        {
            get { return m_Permissions; }
        }

        public Preferences Preferences
        {
            get { return m_Preferences ?? (m_Preferences = new Preferences(this)); }
        }

        /// <summary>The provider of the console's database (ServerApplication.DatabaseFile)</summary>
        public IDataProvider GetProvider()
        {
            return m_Provider ?? (m_Provider = new SqlDataProvider(ServerApplication.DatabaseFile));
        }

        public bool HasAccess(int p_Permission)
        {
            return m_Permissions.Contains((EAppUserPermission)p_Permission);
        }
    }
}
