// Stand-in for the Welririx console framework (Welririx.Core.Data). See README.md.
using System.Data;

namespace Welririx.Core.Data
{
    /// <summary>
    /// The console's database. Values are bound to the parameters @p0, @p1, ... in order;
    /// every statement runs inside the open transaction, if there is one.
    /// </summary>
    public interface IDataProvider
    {
        Result BeginTransaction(string p_Tag);
        Result Commit(string p_Tag);
        Result Rollback(string p_Tag);
        Result Execute(string p_Sql, params object[] p_Values);
        Result Insert(string p_Sql, out int p_NewKey, params object[] p_Values);
        Result Query(string p_Sql, DataTable p_Rows, params object[] p_Values);
    }
}
