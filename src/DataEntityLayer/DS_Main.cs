/*
 * Defines a DataSet that holds two tables, Rawy and HadithOrPageWords, each with its own row
 * subclass. Both tables override GetRowType and NewRowFromBuilder, so NewRow and loaded rows come
 * back as the typed row class, which callers can cast to.
 */
using System;
using System.Data;

namespace DataEntityLayer
{
    /// <summary>
    /// Typed DataSet of the host program's tables that DALFS's extensions work on
    /// </summary>
    public class DS_Main : DataSet
    {
        public DS_Main()
        {
            Tables.Add(new RawyDataTable());
            Tables.Add(new HadithOrPageWordsDataTable());
        }

        public class RawyDataTable : DataTable
        {
            /// <summary>
            /// The Rawy table adds no columns, so its rows carry only the columns that callers add
            /// to the table themselves.
            /// </summary>
            public RawyDataTable() : base("Rawy") { }

            protected override Type GetRowType()
            {
                return typeof(RawyRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RawyRow(builder);
            }
        }

        public class RawyRow : DataRow
        {
            internal RawyRow(DataRowBuilder builder) : base(builder) { }
        }

        public class HadithOrPageWordsDataTable : DataTable
        {
            public HadithOrPageWordsDataTable() : base("HadithOrPageWords")
            {
                Columns.Add("BlockID", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(HadithOrPageWordsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HadithOrPageWordsRow(builder);
            }
        }

        public class HadithOrPageWordsRow : DataRow
        {
            internal HadithOrPageWordsRow(DataRowBuilder builder) : base(builder) { }

            public int BlockID
            {
                // The cast to int throws InvalidCastException when the field holds DBNull, as it
                // does on a new row whose BlockID was never set.
                get { return (int)this["BlockID"]; }
                set { this["BlockID"] = value; }
            }
        }
    }
}
