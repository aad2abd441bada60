/*
 * Applies pending database migrations and holds a character-to-number lookup for GSTIN work.
 * Migrate uses reflection to find migration classes in one namespace and reads the last applied
 * number from the database. It then creates and runs, in ascending numeric order, every class
 * whose number is higher, passing each the same connection string. The conversion table is a
 * static lookup shared across the partial Utility class.
 */
using BusinessLogic.Models;
using BusinessLogic.ViewModels;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace BusinessLogic
{
    public static partial class Utility
    {
        /// <summary>
        /// Each type in the BusinessLogic.OblazoMigrations namespace needs a public parameterless
        /// constructor and a public Execute(string) method. Its name must also parse as a long once
        /// every 'M' is removed.
        /// </summary>
        public static void Migrate(string connStr)
        {
            var Migrations = Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => String.Equals(t.Namespace, "BusinessLogic.OblazoMigrations", StringComparison.Ordinal)).ToArray();
            // LastMigration stays 0 if the query fails for any reason, such as a missing table or
            // no connection, and then every migration runs.
            long LastMigration = 0;
            try
            {
                using (System.Data.IDbConnection db = new SqlConnection(connStr))
                { LastMigration = db.ExecuteScalar<long>("Select Upto from OblazoMigrations"); }
            }
            catch (Exception) { }
            // Sorting is by numeric value, not text, so M9 runs before M10.
            List<Type> PendingMigrations = Migrations.OrderBy(o => long.Parse(o.Name.Replace("M", ""))).Where(o => long.Parse(o.Name.Replace("M", "")) > LastMigration).ToList();
            // Migrate writes no new mark itself. An exception inside Execute comes out of Invoke
            // wrapped in a TargetInvocationException and stops the loop, so later migrations do
            // not run.
            foreach (var Migration in PendingMigrations)
            {
                //Execute
                var objPendingMigration = Activator.CreateInstance(Migration);
                var objMethodInfo = Migration.GetMethod("Execute", new[] { typeof(string) });
                var objParameters = new[] { connStr };

                objMethodInfo.Invoke(objPendingMigration, objParameters);
            }
        }

        #region GSTIN
        /// <summary>
        /// Maps '0'–'9' to 0–9 and 'A'–'Z' to 10–35, 36 entries in all; for example 'K' maps to 20.
        /// </summary>
        private static List<ConversionTable> conversionTable = new List<ConversionTable>()
        {
                    new ConversionTable(){Character='0',Number=0},
                    new ConversionTable(){Character='1',Number=1},
                    new ConversionTable(){Character='2',Number=2},
                    new ConversionTable(){Character='3',Number=3},
                    new ConversionTable(){Character='4',Number=4},
                    new ConversionTable(){Character='5',Number=5},
                    new ConversionTable(){Character='6',Number=6},
                    new ConversionTable(){Character='7',Number=7},
                    new ConversionTable(){Character='8',Number=8},
                    new ConversionTable(){Character='9',Number=9},
                    new ConversionTable(){Character='A',Number=10},
                    new ConversionTable(){Character='B',Number=11},
                    new ConversionTable(){Character='C',Number=12},
                    new ConversionTable(){Character='D',Number=13},
                    new ConversionTable(){Character='E',Number=14},
                    new ConversionTable(){Character='F',Number=15},
                    new ConversionTable(){Character='G',Number=16},
                    new ConversionTable(){Character='H',Number=17},
                    new ConversionTable(){Character='I',Number=18},
                    new ConversionTable(){Character='J',Number=19},
                    new ConversionTable(){Character='K',Number=20},
                    new ConversionTable(){Character='L',Number=21},
                    new ConversionTable(){Character='M',Number=22},
                    new ConversionTable(){Character='N',Number=23},
                    new ConversionTable(){Character='O',Number=24},
                    new ConversionTable(){Character='P',Number=25},
                    new ConversionTable(){Character='Q',Number=26},
                    new ConversionTable(){Character='R',Number=27},
                    new ConversionTable(){Character='S',Number=28},
                    new ConversionTable(){Character='T',Number=29},
                    new ConversionTable(){Character='U',Number=30},
                    new ConversionTable(){Character='V',Number=31},
                    new ConversionTable(){Character='W',Number=32},
                    new ConversionTable(){Character='X',Number=33},
                    new ConversionTable(){Character='Y',Number=34},
                    new ConversionTable(){Character='Z',Number=35}
        };

        #endregion
        /// <summary>
        /// Character-number pair that forms one row of the table above.
        /// </summary>
        private class ConversionTable
        {
            public char Character { get; set; }
            public int Number { get; set; }
        }
    }
}
