using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BusinessLogic
{
    public static partial class Utility
    {
        /// <summary>Inserts the row's values into those columns of the table that the row has.</summary>
        public static void Insert(IDbConnection conn, string table, object row)
        {
            var values = ColumnValues(conn, table, row);
            conn.Execute("Insert into " + table + "(" + string.Join(",", values.ParameterNames.Select(o => "[" + o + "]")) + ") values (" + string.Join(",", values.ParameterNames.Select(o => "@" + o)) + ")", values);
        }

        /// <summary>Updates the row with the row's Id from those columns of the table that the row has.</summary>
        public static int Update(IDbConnection conn, string table, object row)
        {
            var values = ColumnValues(conn, table, row);
            return conn.Execute("Update " + table + " set " + string.Join(",", values.ParameterNames.Where(o => o != "Id").Select(o => "[" + o + "]=@" + o)) + " where Id = @Id", values);
        }

        private static DynamicParameters ColumnValues(IDbConnection conn, string table, object row)
        {
            List<string> columns;
            using (var reader = conn.ExecuteReader("Select * from " + table + " where 1 = 0"))
            {
                columns = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToList();
            }
            var values = new DynamicParameters();
            foreach (var property in row.GetType().GetProperties().Where(o => columns.Contains(o.Name, StringComparer.OrdinalIgnoreCase)))
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                {
                    values.Add(property.Name, property.GetValue(row));
                }
            }
            return values;
        }
    }
}
