/*
 * Keeps an in-memory list of layouts of one kind and moves it to and from the database.
 * LoadDefault and LoadByCurrentUser both go through LoadBySetup, which replaces the list with one
 * setup's layouts sorted by DisplayOrder. The setup is chosen by a subquery whose {0} is filled
 * with the setup table name of a sample layout. Add only appends to the list, and nothing reaches
 * the database until StoreLayouts inserts or updates each layout in list order. The two subclasses
 * fix the layout type and give the interfaces their method names.
 */
namespace Welririx.Billing
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using Welririx.Core;

    /// <summary>
    /// Base of the panels or quick links of a setup, in display order
    /// </summary>
    public abstract class AccountPageLayoutCollection<TLayout> : AccountPageComponent, IEnumerable
        where TLayout : AccountPageLayout, new()
    {
        private readonly List<TLayout> m_Layouts = new List<TLayout>();

        public IEnumerator GetEnumerator()
        {
            return m_Layouts.GetEnumerator();
        }

        /// <summary>
        /// Loads the layouts of the newest default setup
        /// </summary>
        public Result LoadDefault()
        {
            // The newest setup is the one with the highest key among those marked 'Y'. For groups
            // this becomes (SELECT MAX(AccountPageGroupSetupKey) FROM AccountPageGroupSetup WHERE
            // IsDefault = 'Y').
            return LoadBySetup("(SELECT MAX({0}Key) FROM {0} WHERE IsDefault = 'Y')");
        }

        /// <summary>
        /// Loads the layouts of the setup that the current user's preference names
        /// </summary>
        public Result LoadByCurrentUser()
        {
            // Here {0} becomes the preference column that names the setup, such as
            // AccountPageGroupSetup, and the current user's key is passed as @p0.
            return LoadBySetup("(SELECT {0} FROM AccountPagePreference WHERE User = @p0)", CurrentUser.UserKey);
        }

        protected Result AddLayout(TLayout p_Layout)
        {
            m_Layouts.Add(p_Layout);
            return Result.Success;
        }

        /// <summary>
        /// Stores each layout: as a new one, or else whether it is displayed and its order
        /// </summary>
        protected Result StoreLayouts(bool p_New)
        {
            Result l_Result = Result.Success;
            foreach (TLayout l_Layout in m_Layouts)
            {
                // Results are added together, and the first failure ends the loop. Layouts after
                // the failing one are not stored, and the combined result is returned.
                l_Result += p_New ? l_Layout.Add() : l_Layout.Update();
                if (!l_Result.IsSuccess)
                {
                    break;
                }
            }
            return l_Result;
        }

        private Result LoadBySetup(string p_SetupQuery, params object[] p_Values)
        {
            // The sample layout is used only for its table names, which come from the setup it
            // creates.
            TLayout l_Sample = new TLayout();
            DataTable l_Rows = new DataTable();
            string l_SetupQuery = string.Format(p_SetupQuery, l_Sample.SetupTable);
            Result l_Result = Load("SELECT * FROM " + l_Sample.Table + " WHERE " + l_Sample.SetupTable + " = " + l_SetupQuery + " ORDER BY DisplayOrder", l_Rows, p_Values);
            // The list is cleared even when the query fails or finds nothing, so no layout from an
            // earlier load is left in it.
            m_Layouts.Clear();
            foreach (DataRow l_Row in l_Rows.Rows)
            {
                TLayout l_Layout = new TLayout();
                // Each loaded layout takes the collection's user, so its own Add, Update and
                // LoadByKey run through the same provider.
                l_Layout.CurrentUser = CurrentUser;
                l_Layout.Fill(l_Row);
                m_Layouts.Add(l_Layout);
            }
            return l_Result;
        }
    }

    public class AccountPageGroupLayoutCollection : AccountPageLayoutCollection<AccountPageGroupLayout>, IAccountPageGroupLayoutCollection
    {
        public Result Add(IAccountPageGroupLayout p_Layout)
        {
            return AddLayout((AccountPageGroupLayout)p_Layout);
        }

        public Result AddAccountPageGroupLayoutCollection()
        {
            return StoreLayouts(true);
        }

        public Result UpdateAccountPageGroupLayoutCollection()
        {
            return StoreLayouts(false);
        }
    }

    public class AccountPageQLinkLayoutCollection : AccountPageLayoutCollection<AccountPageQLinkLayout>, IAccountPageQLinkLayoutCollection
    {
        public Result Add(IAccountPageQLinkLayout p_Layout)
        {
            return AddLayout((AccountPageQLinkLayout)p_Layout);
        }

        public Result AddAccountPageQLinkLayoutCollection()
        {
            return StoreLayouts(true);
        }

        public Result UpdateAccountPageQLinkLayoutCollection()
        {
            return StoreLayouts(false);
        }
    }
}
