/*
 * Recognises which known CSV export layout a file uses by comparing its first line with each
 * candidate parser's expected header. Subclasses set fieldName to the column titles and fieldMap
 * to the internal keys at the same positions. Header joins the titles with sep, and IsValidHeader
 * requires an exact match. DetectCsvFormat tries a fixed list of candidates and returns the first
 * one that accepts the line.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace GalveVan.Logic.CSV
{
    public class CsvParser
    {
        protected string sep = ",";
        protected string[] fieldName;
        protected string[] fieldMap;
        protected List<string> needfields = new List<string>();

        /// <summary>
        /// Puts sep between titles but not after the last one, so {"a","b"} gives "a,b". A subclass
        /// must set fieldName first: on a bare CsvParser it is null, and reading Length throws.
        /// </summary>
        public string Header
        {
            get
            {
                StringBuilder header = new StringBuilder();
                for (int i = 0; i < fieldName.Length; i++)
                {
                    if (i != fieldName.Length - 1)
                    {
                        header.AppendFormat("{0}{1}", fieldName[i], sep);
                    }
                    else
                    {
                        header.AppendFormat("{0}", fieldName[i]);
                    }
                }

                return header.ToString();
            }
        }

        public string[] FieldName { get { return fieldName; } }
        public string[] FieldMap { get { return fieldMap; }}

        public virtual bool IsValidHeader(string head)
        {
            if (Header == head)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any exception, such as a missing or locked file, yields false. An empty file gives a
        /// null line, which does not equal a built header.
        /// </summary>
        public bool IsValid(string csvFilePath)
        {
            try
            {
                using (StreamReader reader = new StreamReader(csvFilePath, Encoding.Default))
                {
                    string head = reader.ReadLine();
                    return IsValidHeader(head);
                }
            }
            catch
            {

                return false;
            }
        }

        public static CsvParser DetectCsvFormat(string csvFilePath)
        {
            if (!File.Exists(csvFilePath))
            {
                return null;
            }

            try
            {
                using (StreamReader reader = new StreamReader(csvFilePath, Encoding.Default))
                {
                    string head = reader.ReadLine();

                    // The first parser that accepts the line wins, so the order here settles any
                    // overlap. A missing file, a read error or no match all return null.
                    CsvParser[] formats = new CsvParser[] { new LorbefenCsvParserV1(), new LorbefenCsvParserV1_4_0_0(), new TaobaoCsvValidatorV4() };
                    foreach (CsvParser csvParser in formats)
                    {
                        if (csvParser.IsValidHeader(head))
                        {
                            return csvParser;
                        }
                    }
                    // unknown
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
