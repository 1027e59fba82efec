// Stand-in for the SoftOne ERP's XSupport interop assembly, to be replaced by the ERP's own on a real install.
// A module keeps its tables in memory.
using System.Collections.Generic;

namespace Softone
{
    public class XModule
    {
        private string name;
        private Dictionary<string, XTable> tables = new Dictionary<string, XTable>();
        private int lastID;
        private int locatedID;

        public XModule(string name)
        {
            this.name = name;
        }

        public int Handle
        {
            get { return this.GetHashCode(); }
        }

        public void LocateData(int id)
        {
            this.locatedID = id;
        }

        public void DeleteData()
        {
        }

        public void InsertData(bool clear)
        {
            this.GetTable(this.name).Current = new Dictionary<string, object>();
        }

        public int PostData()
        {
            XTable table = this.GetTable(this.name);
            table.Rows.Add(table.Current);
            this.lastID += 1;
            return this.lastID;
        }

        public XTable GetTable(string tableName)
        {
            XTable table;
            if (!this.tables.TryGetValue(tableName, out table))
            {
                table = new XTable();
                this.tables[tableName] = table;
            }
            return table;
        }
    }
}
