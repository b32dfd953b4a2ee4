/*
 * Reads the whole file into memory, then splits it into rows of string fields with a one-pass
 * character state machine that tracks whether it is inside quotes. The finished row list is the
 * only state, and both indexers read it: one returns a single cell, the other builds an empty
 * DataTable whose column names come from a row's cells.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

namespace GalveVan.Lib.CSV
{
    /// <summary>
    /// Reads a whole CSV file (quoted fields may hold commas, doubled quotes and line breaks).
    /// this[row, col] counts from 0; the block indexer counts from 1, -1 meaning the last.
    /// </summary>
    public class CsvStreamReader
    {
        private ArrayList rows = new ArrayList();

        public CsvStreamReader(string fileName, Encoding encoding)
        {
            string text;
            using (StreamReader sr = new StreamReader(fileName, encoding))
            {
                text = sr.ReadToEnd();
            }
            ArrayList fields = new ArrayList();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    // Inside quotes, a doubled quote adds one quote and skips the second, so
                    // "b""c" gives b"c, while a single quote closes the field.
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    // A quote opens quoted mode anywhere in a field, not only at its start, and
                    // the quote characters themselves are never kept.
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else if (c == '\n')
                {
                    // Only an unquoted line feed ends a row, so a line break inside quotes stays
                    // in the field. The trailing carriage return is trimmed so CRLF and LF files
                    // give the same cells. A blank line becomes a row with one empty field.
                    fields.Add(field.ToString().TrimEnd('\r'));
                    field.Length = 0;
                    rows.Add(fields);
                    fields = new ArrayList();
                }
                else
                {
                    field.Append(c);
                }
            }
            // A last line without a line feed still becomes a row. A file ending in a line feed
            // adds no empty row, and an empty file gives RowCount 0.
            if (field.Length > 0 || fields.Count > 0)
            {
                fields.Add(field.ToString().TrimEnd('\r'));
                rows.Add(fields);
            }
        }

        public int RowCount
        {
            get
            {
                return rows.Count;
            }
        }

        public string this[int row, int col]
        {
            get
            {
                // Rows can differ in length, so a column past a short row's end throws
                // ArgumentOutOfRangeException.
                return (string)((ArrayList)rows[row])[col];
            }
        }

        /// <summary>
        /// The header of the block: an empty table whose columns are named by the cells colFrom..colTo
        /// of row rowFrom.
        /// </summary>
        public DataTable this[int rowFrom, int rowTo, int colFrom, int colTo]
        {
            get
            {
                ArrayList header = (ArrayList)rows[rowFrom - 1];
                if (colTo == -1)
                {
                    // -1 stretches the range to the header's last cell: for colFrom 2 on a 5-cell
                    // header, j runs 1..4, giving four columns.
                    colTo = header.Count;
                }
                DataTable table = new DataTable();
                for (int j = colFrom - 1; j < colTo; j++)
                {
                    table.Columns.Add((string)header[j]);
                }
                return table;
            }
        }
    }
}
