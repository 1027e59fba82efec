// Stand-in for the SoftOne ERP's XSupport interop assembly, to be replaced by the ERP's own on a real install.
// No database and no printing: it lets HotelRestPrintServer build and run.
using System;

namespace Softone
{
    public class XSupport
    {
        private XConnectionInfo connectionInfo = new XConnectionInfo();

        public static void InitInterop(int handle, string path)
        {
        }

        public static XSupport Login(string xco, string user, string password, int company, int branch, DateTime loginDate)
        {
            return new XSupport();
        }

        public XConnectionInfo ConnectionInfo
        {
            get { return connectionInfo; }
        }

        public XModule CreateModule(string name)
        {
            return new XModule(name);
        }

        public XTable GetSQLDataSet(string sql, params object[] args)
        {
            return new XTable();
        }

        public void ExecuteSQL(string sql, params object[] args)
        {
        }

        public object GetStockObj(string name, bool create)
        {
            return name;
        }

        public object CallPublished(object obj, string name, object[] args)
        {
            return name + "(" + string.Join(", ", Array.ConvertAll(args, Convert.ToString)) + ")";
        }
    }

    public class XConnectionInfo
    {
        public string ComputerName
        {
            get { return Environment.MachineName; }
        }
    }
}
