namespace Welririx.Billing
{
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>
    /// Base of the account page components: they run their SQL through the current user's provider,
    /// inside the transaction that the applet opens.
    /// </summary>
    public abstract class AccountPageComponent : BusinessComponent
    {
        /// <summary>
        /// Result code of a load that found nothing
        /// </summary>
        public const long NoDataFoundCode = (long)100;

        protected IDataProvider Provider
        {
            get { return CurrentUser.GetProvider(); }
        }

        /// <summary>
        /// Loads the rows of the query; the no-data-found result when there are none
        /// </summary>
        protected Result Load(string p_Sql, DataTable p_Rows, params object[] p_Values)
        {
            Result l_Result = Provider.Query(p_Sql, p_Rows, p_Values);
            if (l_Result.IsSuccess && p_Rows.Rows.Count == 0)
            {
                l_Result += new Result(this, NoDataFoundCode, ResultSeverity.NoDataFound, "No data found.");
            }
            return l_Result;
        }
    }
}
