// Stand-in for the Welririx console framework (Welririx.UI.Data): the states that the browser posts
// for a grid and a tree. See README.md.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Data
{
    /// <summary>
    /// A grid as posted: its rows, the rows selected then, and the changes made to its rows
    /// </summary>
    public class GridState
    {
        private readonly Grid m_Grid;
        private readonly int[] m_Selected;

        public GridState(Grid p_Grid)
        {
            m_Grid = p_Grid;
            m_Selected = p_Grid.SelectedRows.ToArray();
        }

        public DataView Data
        {
            get { return m_Grid.Table.DefaultView; }
        }

        public bool RowIsSelected(DataRow p_Row)
        {
            return m_Selected.Contains(m_Grid.Table.Rows.IndexOf(p_Row));
        }

        public Result ClearData()
        {
            m_Grid.Table.Clear();
            return Result.Success;
        }

        /// <summary>
        /// Adds the rows of the table; selects them when asked
        /// </summary>
        public Result AddData(DataTable p_Table, bool p_SelectRows)
        {
            int l_First = m_Grid.Table.Rows.Count;
            Result l_Result = m_Grid.AddData(p_Table);
            if (p_SelectRows)
            {
                m_Grid.SelectedRows.AddRange(Enumerable.Range(l_First, p_Table.Rows.Count));
            }
            return l_Result;
        }

        /// <summary>
        /// Shows the grid's rows anew; clears its selection when asked
        /// </summary>
        public Result Refresh(bool p_ClearSelection)
        {
            if (p_ClearSelection)
            {
                m_Grid.SelectedRows.Clear();
            }
            return Result.Success;
        }
    }

    /// <summary>
    /// A tree as posted: the node acted on
    /// </summary>
    public class TreeSelectionState
    {
        public TreeSelectionState(string p_ActionNodeId)
        {
            ActionNodeId = p_ActionNodeId;
        }

        public string ActionNodeId { get; private set; }
    }
}
