using System;
using System.Collections.Generic;

namespace HotelRestPrintServer
{
    /// <summary>
    /// The program's settings, the posto printers read from the ERP and the print rules
    /// </summary>
    public static class Globals
    {
        //login settings, filled by MainWindow from the ini
        public static string username;
        public static string password;
        public static string xco;
        public static int company;
        public static int branch;
        public static int printServerID;

        public static string[] CommandLineArgs = new string[0];

        public static int port = 8080;
        public static int handlers = 1; //one worker: the requests share one CCCHRPSJOBS module

        //timer intervals in millis: right after a request, while jobs remain, when idle
        public static int timerImmediate = 100;
        public static int timerRegular = 1000;
        public static int timerBig = 10000;

        public static List<PostoPrinter> PostoPrinters = new List<PostoPrinter>();

        /// <summary>
        /// SetX must run before SetUp, which queries through this object.
        /// </summary>
        private static Softone.XSupport X;

        public enum DocType
        {
            Order = 0,
            Receipt = 1
        }

        public enum PrintSourceEnum
        {
            RetailDoc,
            Order
        }

        public static void SetX(Softone.XSupport x)
        {
            X = x;
        }

        /// <summary>
        /// Builds a new list and swaps it in at the end, so a reader of PostoPrinters gets either
        /// the old list or the whole new one.
        /// </summary>
        public static void SetUp()
        {
            Softone.XTable t = X.GetSQLDataSet("SELECT * FROM CCCHRPOSTOPRINTERS");

            List<PostoPrinter> postoPrinters = new List<PostoPrinter>();
            for (int i = 0; i < t.Count; i++)
            {
                PostoPrinter p = new PostoPrinter();
                p.Posto = ToInt(t[i, "CCCHRPOSTO"]);
                p.PostoSubID = ToInt(t[i, "CCCHRPOSTOSUB"]);
                p.PrinterLine = ToInt(t[i, "LINENUM"]);
                // A null, empty or zero CCCHRDOCTYPE gives DocType.Order.
                p.DocType = (DocType)ToInt(t[i, "CCCHRDOCTYPE"]);
                // ComputerName and Printer keep their defaults when the field is null or empty.
                if (!IsNullOrZero(t[i, "COMPUTERNAME"])) p.ComputerName = Convert.ToString(t[i, "COMPUTERNAME"]);
                p.PostoProetoimasias = ToInt(t[i, "CCCHRPOSTOPROETOIMASIAS"]);
                if (!IsNullOrZero(t[i, "PRINTER"])) p.Printer = Convert.ToString(t[i, "PRINTER"]);
                p.Templates = ToInt(t[i, "TEMPLATES"]);
                p.TemplatesLian = ToInt(t[i, "TEMPLATESLIAN"]);
                // A number counts as set when nonzero, a string when nonempty.
                p.UsePrintServer = !IsNullOrZero(t[i, "USEPRINTSERVER"]);
                p.UseRBSFiscal = !IsNullOrZero(t[i, "USERBSFISCAL"]);
                postoPrinters.Add(p);
            }
            PostoPrinters = postoPrinters;
        }

        /// <summary>
        /// A receipt prints from the retail document when its posto printer has a retail form; all else from the order
        /// </summary>
        public static PrintSourceEnum PrintSource(DocType docType, PostoPrinter postoPrinter)
        {
            if (docType == DocType.Receipt && postoPrinter.TemplatesLian > 0) return PrintSourceEnum.RetailDoc;
            return PrintSourceEnum.Order;
        }

        //a posto printer's Printer setting is "printer name[;file to print to]"
        public static string PrinterName(string printer)
        {
            // Example: " Kitchen ; c:\out\kitchen.txt " gives "Kitchen"; null gives "".
            return (printer ?? "").Split(';')[0].Trim();
        }

        public static string FileName(string printer)
        {
            // Splits at the first ';' only, so the file name may itself contain ';'.
            string[] parts = (printer ?? "").Split(new char[] { ';' }, 2);
            return parts.Length > 1 ? parts[1].Trim() : "";
        }

        /// <summary>
        /// True for null, DBNull, an empty string and any numeric zero; a bool, char, date or other
        /// object never counts as zero.
        /// </summary>
        public static bool IsNullOrZero(object value)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Empty:
                case TypeCode.DBNull:
                    return true;
                case TypeCode.String:
                    return ((string)value).Length == 0;
                case TypeCode.Boolean:
                case TypeCode.Char:
                case TypeCode.DateTime:
                case TypeCode.Object:
                    return false;
                default:
                    // Numbers compare as decimal, so 0, 0L and 0.0m all match; a double beyond
                    // decimal's range or NaN throws OverflowException.
                    return Convert.ToDecimal(value) == 0;
            }
        }

        private static int ToInt(object value)
        {
            // Null, empty and zero give 0; a non-numeric string throws FormatException, a value
            // outside int range throws OverflowException, and 2.5 rounds to even, giving 2.
            return IsNullOrZero(value) ? 0 : Convert.ToInt32(value);
        }
    }
}
