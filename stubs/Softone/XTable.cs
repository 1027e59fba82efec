// Stand-in for the SoftOne ERP's XSupport interop assembly, to be replaced by the ERP's own on a real install.
// Rows live in memory; a field that was never set reads as null.
using System.Collections.Generic;

namespace Softone
{
    public class XTable
    {
        private List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
        private Dictionary<string, object> current;

        public int Count
        {
            get { return rows.Count; }
        }

        public object this[int row, string field]
        {
            get
            {
                object value;
                rows[row].TryGetValue(field, out value);
                return value;
            }
        }

        public Dictionary<string, object> Current
        {
            get { return current; }
            internal set { current = value; }
        }

        internal List<Dictionary<string, object>> Rows
        {
            get { return rows; }
        }
    }
}
