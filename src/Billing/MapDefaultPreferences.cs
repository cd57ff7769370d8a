/*
 * Holds the four option flags and four numbers of the account page's default preferences, and
 * moves them to and from the MapDefaultPreferences table. LoadDefaultPreferences reads the table's
 * first row into the properties, and Update writes all eight properties back.
 */
namespace Welririx.Billing
{
    using System.Data;
    using Welririx.Core;

    /// <summary>
    /// The default preferences of the account page: the one row of MapDefaultPreferences
    /// </summary>
    public class MapDefaultPreferences : AccountPageComponent, IMapDefaultPreferences
    {
        public bool Option1 { get; set; }
        public bool Option2 { get; set; }
        public bool Option3 { get; set; }
        public bool Option4 { get; set; }
        public int Value1 { get; set; }
        public int Value2 { get; set; }
        public int Value3 { get; set; }
        public int Value4 { get; set; }

        public Result LoadDefaultPreferences()
        {
            DataTable l_Rows = new DataTable();
            // Only the first row is read, and each option is true for any non-zero number. With no
            // rows, the properties keep their values and the result carries the no-data-found
            // code.
            Result l_Result = Load("SELECT * FROM MapDefaultPreferences", l_Rows);
            if (l_Rows.Rows.Count > 0)
            {
                DataRow l_Row = l_Rows.Rows[0];
                Option1 = Converter.CastToInt(l_Row["Option1"]) != 0;
                Option2 = Converter.CastToInt(l_Row["Option2"]) != 0;
                Option3 = Converter.CastToInt(l_Row["Option3"]) != 0;
                Option4 = Converter.CastToInt(l_Row["Option4"]) != 0;
                Value1 = Converter.CastToInt(l_Row["Value1"]);
                Value2 = Converter.CastToInt(l_Row["Value2"]);
                Value3 = Converter.CastToInt(l_Row["Value3"]);
                Value4 = Converter.CastToInt(l_Row["Value4"]);
            }
            return l_Result;
        }

        public Result Update()
        {
            // The UPDATE has no WHERE clause, so it sets every row of the table. Its parameters
            // come in pairs, each option followed by its number, from @p0 to @p7.
            return Provider.Execute("UPDATE MapDefaultPreferences SET Option1 = @p0, Value1 = @p1, Option2 = @p2, Value2 = @p3, Option3 = @p4, Value3 = @p5, Option4 = @p6, Value4 = @p7",
                Option1, Value1, Option2, Value2, Option3, Value3, Option4, Value4);
        }
    }
}
