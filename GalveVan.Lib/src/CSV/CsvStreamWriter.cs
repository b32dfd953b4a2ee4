using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;

namespace GalveVan.Lib.CSV
{
    /// <summary>
    /// Collects rows and writes them as CSV lines to an open StreamWriter. A field holding a comma,
    /// a quote or a line break is quoted, its quotes doubled.
    /// </summary>
    public class CsvStreamWriter
    {
        private ArrayList rows = new ArrayList();

        /// <summary>
        /// Adds every row of the table, from column beginCol (1 is the first) on.
        /// </summary>
        public void AddData(DataTable dataDT, int beginCol)
        {
            foreach (DataRow dr in dataDT.Rows)
            {
                ArrayList fields = new ArrayList();
                for (int j = beginCol - 1; j < dataDT.Columns.Count; j++)
                {
                    fields.Add(dr[j]);
                }
                rows.Add(fields);
            }
        }

        /// <summary>
        /// Writes the rows; num counts each row written and is reported as progress.
        /// </summary>
        public void Save(BackgroundWorker reporter, StreamWriter sw, ref int num)
        {
            foreach (ArrayList fields in rows)
            {
                sw.WriteLine(ConvertToSaveLine(fields));
                reporter.ReportProgress(++num);
            }
        }

        public static string ConvertToSaveLine(ArrayList fields)
        {
            StringBuilder line = new StringBuilder();
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0)
                {
                    line.Append(',');
                }
                string field = fields[i] == null ? string.Empty : fields[i].ToString();
                if (field.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                {
                    field = "\"" + field.Replace("\"", "\"\"") + "\"";
                }
                line.Append(field);
            }
            return line.ToString();
        }
    }
}
