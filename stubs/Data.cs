// Stand-in for the Welririx console framework (Welririx.Data): the conditions a component loads by.
// See README.md.
using System.Collections.Generic;

namespace Welririx.Data
{
    public enum ComparisonOperator
    {
        Equals
    }

    /// <summary>
    /// A condition on one field (Table.Column) of a module's data: the field equals the value
    /// </summary>
    public class IDOperativeByCommonID
    {
        public IDOperativeByCommonID(string p_Module, string p_Field, ComparisonOperator p_Operator, object p_Value)
        {
            Field = p_Field;
            Value = p_Value;
        }

        public string Field { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>
    /// Conditions that a load must all meet
    /// </summary>
    public class DBOperativeCollection : List<IDOperativeByCommonID>
    {
    }
}
