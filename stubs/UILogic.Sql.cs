// Stand-in for the Welririx console framework (Welririx.UILogic.Sql): the data provider on SQLite
// (Mono.Data.Sqlite over the system's libsqlite3). See README.md.
using System;
using System.Data;
using Mono.Data.Sqlite;
using Welririx.Core;
using Welririx.Core.Data;

namespace Welririx.UILogic.Sql
{
    /// <summary>
    /// Data provider on a SQLite database file, with one transaction at a time, named by its tag
    /// </summary>
    public class SqlDataProvider : IDataProvider
    {
        private readonly SqliteConnection m_Connection;
        private SqliteTransaction m_Transaction;
        private string m_TransactionTag;

        public SqlDataProvider(string p_DatabaseFile)
        {
            m_Connection = new SqliteConnection("Data Source=" + p_DatabaseFile);
            m_Connection.Open();
        }

        public Result BeginTransaction(string p_Tag)
        {
            if (m_Transaction != null)
            {
                return Error("Transaction '" + m_TransactionTag + "' is still open");
            }
            m_Transaction = m_Connection.BeginTransaction();
            m_TransactionTag = p_Tag;
            return Result.Success;
        }

        public Result Commit(string p_Tag)
        {
            return EndTransaction(p_Tag, true);
        }

        public Result Rollback(string p_Tag)
        {
            return EndTransaction(p_Tag, false);
        }

        public Result Execute(string p_Sql, params object[] p_Values)
        {
            return Run(p_Sql, p_Values, l_Command => l_Command.ExecuteNonQuery());
        }

        public Result Insert(string p_Sql, out int p_NewKey, params object[] p_Values)
        {
            object l_Key = null;
            Result l_Result = Run(p_Sql, p_Values, l_Command =>
            {
                l_Command.ExecuteNonQuery();
                l_Command.CommandText = "SELECT last_insert_rowid()";
                l_Key = l_Command.ExecuteScalar();
            });
            p_NewKey = Converter.CastToInt(l_Key);
            return l_Result;
        }

        public Result Query(string p_Sql, DataTable p_Rows, params object[] p_Values)
        {
            return Run(p_Sql, p_Values, l_Command =>
            {
                using (SqliteDataReader l_Reader = l_Command.ExecuteReader())
                {
                    p_Rows.Load(l_Reader);
                }
            });
        }

        private Result EndTransaction(string p_Tag, bool p_Commit)
        {
            if (m_Transaction == null || m_TransactionTag != p_Tag)
            {
                return Error("Transaction '" + p_Tag + "' is not open");
            }
            if (p_Commit)
            {
                m_Transaction.Commit();
            }
            else
            {
                m_Transaction.Rollback();
            }
            m_Transaction = null;
            return Result.Success;
        }

        private Result Run(string p_Sql, object[] p_Values, Action<SqliteCommand> p_Action)
        {
            try
            {
                using (SqliteCommand l_Command = m_Connection.CreateCommand())
                {
                    l_Command.CommandText = p_Sql;
                    l_Command.Transaction = m_Transaction;
                    for (int i = 0; i < p_Values.Length; i++)
                    {
                        l_Command.Parameters.AddWithValue("@p" + i, p_Values[i]);
                    }
                    p_Action(l_Command);
                }
                return Result.Success;
            }
            catch (SqliteException l_Exception)
            {
                return Error(l_Exception.Message);
            }
        }

        private Result Error(string p_Message)
        {
            return new Result(this, 0, ResultSeverity.Error, p_Message);
        }
    }
}
