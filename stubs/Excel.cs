// Stand-in for Microsoft.Office.Interop.Excel: Excel is a host program that can't run here.
// It keeps only the members that BeveuMenys_CL calls: a workbook opened from a file holds the
// cells of its first sheet in memory, and Save writes them back to that file as tab-separated
// text, one row a line.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        private readonly Workbooks m_workbooks = new Workbooks();

        public Workbooks Workbooks { get { return m_workbooks; } }

        /// <summary>
        /// Quit does nothing here, whereas Excel's Quit closes the Excel application.
        /// </summary>
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            // Every argument but Filename is ignored, unlike Excel, where ReadOnly, Password and
            // the others take effect.
            return new Workbook(Filename);
        }
    }

    public class Workbook
    {
        private readonly string m_sFile;
        private readonly Worksheet m_sheet = new Worksheet();

        internal Workbook(string sFile)
        {
            m_sFile = sFile;
            string[] lines = File.ReadAllLines(sFile);
            for (int row = 0; row < lines.Length; row++)
            {
                string[] values = lines[row].Split('\t');
                for (int col = 0; col < values.Length; col++)
                    if (values[col] != "") m_sheet[row + 1, col + 1].Value2 = values[col];
            }
        }

        /// <summary>The sheets, from 1; this workbook has one.</summary>
        public object[] Worksheets { get { return new object[] { null, m_sheet }; } }

        public void Save()
        {
            List<string> lines = new List<string>();
            int nRows = m_sheet.m_cells.Keys.Select(k => k.Item1).DefaultIfEmpty(0).Max();
            int nCols = m_sheet.m_cells.Keys.Select(k => k.Item2).DefaultIfEmpty(0).Max();
            for (int row = 1; row <= nRows; row++)
            {
                string[] values = new string[nCols];
                for (int col = 1; col <= nCols; col++)
                {
                    Range cell;
                    // Tabs and line breaks inside a value are written as spaces, which Excel does
                    // not do.
                    values[col - 1] = m_sheet.m_cells.TryGetValue(System.Tuple.Create(row, col), out cell) && cell.Value2 != null
                        ? cell.Value2.ToString().Replace("\t", " ").Replace("\r", " ").Replace("\n", " ") : "";
                }
                lines.Add(string.Join("\t", values));
            }
            File.WriteAllLines(m_sFile, lines);
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<System.Tuple<int, int>, Range> m_cells = new Dictionary<System.Tuple<int, int>, Range>();

        public Worksheet Cells { get { return this; } }

        public Range this[int row, int col]
        {
            get
            {
                Range cell;
                if (!m_cells.TryGetValue(System.Tuple.Create(row, col), out cell))
                {
                    cell = new Range();
                    m_cells[System.Tuple.Create(row, col)] = cell;
                }
                return cell;
            }
        }
    }

    public class Range
    {
        public object Value2;
    }
}
