using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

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

        /// <summary>Whether each where, order by or select clause holds only quoted strings, numbers, operators, the words of a filter,
        /// aliases, the models' properties and the other names given (a name ending in "." may stand before any of them).</summary>
        public static bool IsFilter(string[] clauses, string names, params Type[] models)
        {
            var words = models.SelectMany(o => o.GetProperties()).Select(o => o.Name).Concat(names.Split(','))
                .Concat(new[] { "and", "or", "not", "is", "null", "like", "in", "between", "asc", "desc", "*" }).ToList();
            return clauses.All(clause => Regex.Matches(clause, @"'[^']*'|\d+(\.\d+)?|(?i:as)\s+[A-Za-z_]\w*|(?<q>[A-Za-z_]\w*\.)?(\[(?<w>[A-Za-z_]\w*)]|(?<w>[A-Za-z_]\w*|\*))|[<>!]=|<>|-(?!-)|/(?!\*)|[+%=<>(),]|(?<x>\S)").Cast<Match>()
                .All(o => !o.Groups["x"].Success && (!o.Groups["w"].Success || words.Contains(o.Groups["w"].Value, StringComparer.OrdinalIgnoreCase)
                    && (!o.Groups["q"].Success || words.Contains(o.Groups["q"].Value, StringComparer.OrdinalIgnoreCase)))));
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
