/*
 * Turns HTTP print requests into stored print jobs and prints them in the background through the
 * session opened by Login. The constructor reads login settings from an INI file and logs in. It
 * then reloads unfinished jobs from CCCHRPSJOBS and starts an HttpServer whose requests each
 * become a PrintJob, saved as a row and added to the bound PrintJobs list. A threaded timer calls
 * PrintRemainingJobs, which matches each pending job to a Globals.PostoPrinters rule and calls the
 * published PrintForm. Each printed row is then moved to CCCHRPSJOBSHIST and the job is dropped
 * from the list. The iAmRunning flag allows one pass at a time, and the timer interval switches
 * between timerImmediate, timerRegular and timerBig. PostoPrinter holds one printer routing rule
 * with change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace HotelRestPrintServer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Hidden WinForms form whose window handle is passed to InitInterop before Login is
        /// called.
        /// </summary>
        public static System.Windows.Forms.Form S1HiddenForm;
        public Softone.XSupport X;

        /// <summary>
        /// Created in StartServer; Menu_Exit unhooks, stops and disposes it.
        /// </summary>
        private HttpServer srvr;
        /// <summary>
        /// Raised with Interlocked.Increment once per non-favicon request; its value is echoed in
        /// the response as a transaction id.
        /// </summary>
        private int requestCounter = 0;

        /// <summary>
        /// Positioned with LocateData on a job's Findoc before printing, and also used to delete
        /// that document after printing.
        /// </summary>
        private Softone.XModule retailDoc;
        private Softone.XModule orderDoc;

        /// <summary>
        /// Elapsed runs PrintRemainingJobs on a pool thread; its Interval also serves as the
        /// polling mode (immediate, regular or big).
        /// </summary>
        private System.Timers.Timer timerThreaded;
        /// <summary>
        /// 0 when idle, 1 while a print pass runs; set only through CompareExchange so two timer
        /// ticks cannot run a pass together.
        /// </summary>
        private int iAmRunning;


        /// <summary>
        /// Pending jobs shown in logList; items are added and removed only through AddPrintJob and
        /// RemovePrintJob, which marshal to the UI thread.
        /// </summary>
        private static ObservableCollection<PrintJob> PrintJobs;
        private static ObservableCollection<PrintJob> PrintJobsHistory;

        /// <summary>
        /// Filled from a snapshot at the start of each pass and drained within the same pass.
        /// </summary>
        private Queue<PrintJob> printQueue;

        private System.Windows.Forms.NotifyIcon ni;
        private bool shouldClose = false;

        private INIFile ini;

        /// <summary>
        /// Four arguments for PrintForm: module handle, template, printer name, output file name.
        /// </summary>
        object[] printParams;
        int forma;
        string printer;
        string printfile;
        /// <summary>
        /// Rule matched for the job being printed; set to null when no rule matches.
        /// </summary>
        PostoPrinter postoPrinter;

        /// <summary>
        /// Used by SavePrintJob to insert one CCCHRPSJOBS row per incoming request.
        /// </summary>
        Softone.XModule PrintDoc;
        Softone.XTable PrintTable;

        /// <summary>
        /// Bound to the status bar and changed only on the UI thread, by copying from
        /// threadedStatusBarItems.
        /// </summary>
        private StatusBarItems statusBarItems;

        /// <summary>
        /// Counters changed from timer and request threads, then copied to statusBarItems by
        /// UpdateStatusBar.
        /// </summary>
        private StatusBarItems threadedStatusBarItems;

        /// <summary>
        /// Set when a job finishes, so the throttle below measures from the end of the previous
        /// printed job.
        /// </summary>
        private DateTime LastJobStarted;
        private DateTime CurrentJobStarted;

        private static int counter = 0;

        /// <summary>
        /// Minimum gap in milliseconds between print calls.
        /// </summary>
        private static int WAITUNTILOK = 5555;
        private int waitmilis;

        /// <summary>
        /// Setup order matters: the interop handle must exist before Login, and Globals need the
        /// session before SetUp. The print modules must exist before the timer starts a pass.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            S1HiddenForm = new System.Windows.Forms.Form();
            Softone.XSupport.InitInterop(S1HiddenForm.Handle.ToInt32(), null);

            string inifile = getApplicationIniFile();

            // Without an INI file the constructor stops here, so no login, timer or HTTP server is
            // started.
            if (!File.Exists(inifile))
            {
                MessageBox.Show("path:" + inifile, "ini File NOT FOUND");
                return;
            }

            ini = new INIFile(inifile);

            // LOGIN section values; the third argument is the default when a key is absent.
            Globals.username =ini.GetValue("LOGIN", "UserName", "");
            Globals.password = ini.GetValue("LOGIN", "Password", "");
            Globals.company = ini.GetValue("LOGIN", "Company", 1);
            Globals.branch = ini.GetValue("LOGIN", "Branch", 1);

            // When XCO is not in the INI, the exe-named .xco file beside the executable is used.
            Globals.xco = ini.GetValue("LOGIN", "XCO", getXCO());

            Globals.printServerID = ini.GetValue("LOGIN", "ServerID", 1);

            X=Softone.XSupport.Login(Globals.xco, Globals.username, Globals.password, Globals.company, Globals.branch, new DateTime(2014, 05, 22));

            Globals.SetX(X); //needed to let globals know the current xsupprt ...

            Globals.SetUp();

            PrintJobs = new ObservableCollection<PrintJob>();
            PrintJobsHistory = new ObservableCollection<PrintJob>();

            printQueue =new Queue<PrintJob>();

            printParams = new object[4];

            postoPrinter = new PostoPrinter();

            // The list view shows PrintJobs directly, which is why every change to it goes through
            // the Dispatcher.
            logList.DataContext = PrintJobs;


            //make a tray icon....
            ni = new System.Windows.Forms.NotifyIcon();
            Stream iconStream = Application.GetResourceStream(new Uri("pack://application:,,,/HotelRestPrintServer;component/Main.ico")).Stream;            
            ni.Icon =new Icon(iconStream);
            ni.Visible = true;
            // Double-clicking the tray icon brings the hidden window back.
            ni.DoubleClick += (sender, args) =>
            {
                this.Show();
                this.WindowState = WindowState.Normal;
            };
            ni.MouseDown += new System.Windows.Forms.MouseEventHandler(ni_MouseDown);
            iconStream.Dispose();

            //get documents

            retailDoc = X.CreateModule("RETAILDOC");
            // Modules are created once and reused for every job by relocating them with
            // LocateData.
            orderDoc = X.CreateModule("CCCHRORDER");

            PrintDoc = X.CreateModule("CCCHRPSJOBS");
            PrintTable = PrintDoc.GetTable("CCCHRPSJOBS");

            //setup the repetitive timer
            timerThreaded = new System.Timers.Timer();
            // Runs at timerRegular from startup, so jobs loaded by CheckUnprintedJobs are printed
            // without any request arriving.
            timerThreaded.Elapsed += new System.Timers.ElapsedEventHandler(timerThreaded_Elapsed);
            timerThreaded.Interval = Globals.timerRegular;
            timerThreaded.Enabled = true;

            this.WindowState = WindowState.Minimized;
            this.Hide();

            CheckUnprintedJobs();

            StartServer();

            statusBarItems = new StatusBarItems();

            statusBar.DataContext = statusBarItems;

            threadedStatusBarItems = new StatusBarItems();

            // Starting the clock here makes a job printed right after startup wait until
            // WAITUNTILOK has passed.
            LastJobStarted = DateTime.Now;
        }

        /// <summary>
        /// Example: with no /ini: argument and HotelRestPrintServer.exe, the result is
        /// HotelRestPrintServer.ini in the exe folder; "/ini:kitchen" gives kitchen.ini there. Only
        /// the first /ini: argument is used, and the name is always resolved against the exe
        /// folder.
        /// </summary>
        private string getApplicationIniFile()
        {
            string assemblyFile = Assembly.GetExecutingAssembly().Location;
            if (!Globals.CommandLineArgs.Any(q => q.StartsWith("/ini:")))
            {
                string name = Path.GetFileNameWithoutExtension(assemblyFile);

                return Path.GetDirectoryName(assemblyFile) + "\\" + name + ".ini";
            }
            else //in case you did give something like /ini:filename:
            {
                // Remove(0, 5) strips the five characters of the "/ini:" prefix.
                string myfilename = Globals.CommandLineArgs.First(q => q.StartsWith("/ini:")).Remove(0, 5);
                if (!myfilename.EndsWith(".ini")) myfilename += ".ini";
                return Path.GetDirectoryName(assemblyFile) + "\\" + myfilename;
            }
        }

        private void timerThreaded_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            PrintRemainingJobs();
        }

        void ni_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the right button opens the NotifierContextMenu resource.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ContextMenu contextMenu = (ContextMenu)this.FindResource("NotifierContextMenu");
                contextMenu.IsOpen = true;
            }
        }

       

        /// <summary>
        /// One print pass. It snapshots the uncompleted jobs and prints each job that has a
        /// matching rule, throttling the calls. Each printed job is archived and removed. If new
        /// jobs arrived meanwhile, it calls itself again; otherwise it slows the timer to timerBig.
        /// </summary>
        private void PrintRemainingJobs()
        {
            // Another pass is active: leave it alone, but lift the interval back from
            // timerImmediate so the timer does not keep firing rapidly.
            if (System.Threading.Interlocked.CompareExchange(ref iAmRunning, 1, 0) == 1)
            {
                if (timerThreaded.Interval < Globals.timerRegular) timerThreaded.Interval = Globals.timerRegular;
                return;
            }


            //check if there are, as yet uncompleted prints
            var RemainingJobs = this.Dispatcher.Invoke(new Func<List<PrintJob>>(() => (from q in PrintJobs
                              where !q.Completed
                              select q).ToList()));

            if (RemainingJobs.Count() > 0)
            {
                threadedStatusBarItems.CurrentJobs = RemainingJobs.Count();
                UpdateStatusBar();                

                if (timerThreaded.Interval < Globals.timerRegular) timerThreaded.Interval = Globals.timerRegular;
            }
            else
            {
                // Nothing pending: release the flag and leave the interval unchanged.
                iAmRunning = 0;
                return;
            }


            //process them

            try
            {
                //first put stuff in local queue....

                foreach (PrintJob p in RemainingJobs)
                {
                    printQueue.Enqueue(p);
                }

                while (printQueue.Count() > 0)
                {

                    PrintJob FromQueue = printQueue.Dequeue();


                    // A rule matches when Posto, DocType and PostoProetoimasias equal the job's
                    // values. Its PostoSubID must equal the job's or be 0, which matches any sub
                    // id. Its ComputerName must equal this machine's or be empty or null, which
                    // matches any machine. Example: a job with PostoID 100 and PostoSubID 3
                    // matches a rule with Posto 100 and PostoSubID 0. The first matching rule in
                    // list order is used.
                    if (Globals.PostoPrinters.Any(q=>q.Posto == FromQueue.PostoID &&
                            (q.PostoSubID == FromQueue.PostoSubID || q.PostoSubID == 0) &&
                            (int)q.DocType == FromQueue.DocTypeID &&
                            (q.ComputerName == this.X.ConnectionInfo.ComputerName ||
                                    q.ComputerName == "" || q.ComputerName == null) &&
                            q.PostoProetoimasias == FromQueue.PostoProetoimasias))
                    {
                        postoPrinter = Globals.PostoPrinters.First(q =>
                                    q.Posto == FromQueue.PostoID &&
                            (q.PostoSubID == FromQueue.PostoSubID || q.PostoSubID == 0) &&
                            (int)q.DocType == FromQueue.DocTypeID &&
                            (q.ComputerName == this.X.ConnectionInfo.ComputerName ||
                                    q.ComputerName == "" || q.ComputerName == null) &&
                            q.PostoProetoimasias == FromQueue.PostoProetoimasias
                                                                   ); 
                    }
                    else
                    {
                        //port not found ... exceptional situation...
                        this.postoPrinter = null;
                        // The job stays uncompleted in PrintJobs and is tried again on a later
                        // pass.
                        continue;
                    }


                    // Retail documents are located by Findoc and use TemplatesLian; orders are
                    // located by OrderID and use Templates.
                    switch (Globals.PrintSource((Globals.DocType)FromQueue.DocTypeID, this.postoPrinter))
                    {
                        case Globals.PrintSourceEnum.RetailDoc:
                            {
                                retailDoc.LocateData(FromQueue.Findoc);

                                ClearPrintParams();

                                printParams[0] = retailDoc.Handle;
                                printParams[1] = postoPrinter.TemplatesLian;
                                break;
                            }
                        case Globals.PrintSourceEnum.Order:
                            {
                                orderDoc.LocateData(FromQueue.OrderID);

                                ClearPrintParams();

                                printParams[0] = orderDoc.Handle;
                                printParams[1] = postoPrinter.Templates;
                                break;
                            }
                    }

                    // Printer and output file both come from the rule's Printer string via
                    // Globals.
                    printParams[2] = Globals.PrinterName(postoPrinter.Printer);                    
                    printParams[3] = Globals.FileName(postoPrinter.Printer);


                    CurrentJobStarted = DateTime.Now;

                    // Example: if the previous job finished 2000 ms ago, the thread sleeps 5555 -
                    // 2000 = 3555 ms; at 6000 ms no sleep happens.
                    if ((CurrentJobStarted - LastJobStarted).TotalMilliseconds < WAITUNTILOK)
                    {
                        waitmilis = WAITUNTILOK - (int)(CurrentJobStarted - LastJobStarted).TotalMilliseconds;
                        System.Threading.Thread.Sleep(waitmilis);
                    }

                    object req = X.GetStockObj("SysRequest", true);
                    object ret = null;

                    try
                    {
                        // Only a call that returns without throwing marks the job Completed and
                        // stores the returned value as its Results.
                        ret = X.CallPublished(req, "PrintForm", printParams);

                        FromQueue.Completed = true;
                        FromQueue.Results = ret.ToString();

                    }
                    catch (Exception ex)
                    {
                        // On failure the job stays uncompleted and the message is shown.
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        req = null;
                        ret = null;
                    }

                    if (!FromQueue.Completed) continue; //not printed: it stays pending for a later pass

                    FromQueue.ComplDate = DateTime.Now;

                    // Deletion happens only when the matched rule has UseRBSFiscal, and only the
                    // retail document at Findoc is deleted.
                    if (FromQueue.DeleteAfterPrint)
                    {
                        if (this.postoPrinter.UseRBSFiscal)
                        {
                            retailDoc.LocateData(FromQueue.Findoc);
                            retailDoc.DeleteData();
                        }
                        
                    }

                    threadedStatusBarItems.CurrentJobs -= 1;
                    UpdateStatusBar();

                    // Archiving must come before removal; it copies the database row found by
                    // PrintJobID.
                    ArchivePrintJob(FromQueue);

                    RemovePrintJob(FromQueue);

                    LastJobStarted = DateTime.Now;
                }


            }
            finally 
            {
                // Releasing the flag in finally keeps an exception from blocking all later passes.
                iAmRunning = 0;
            }


            //check again if there are incompleted prints that came in meanwhile (skipped or failed ones wait for the next tick)
            var RemainingJobsAgain = this.Dispatcher.Invoke(new Func<List<PrintJob>>(() => (from q in PrintJobs
                              where !q.Completed && !RemainingJobs.Contains(q)
                              select q).ToList()));


            // Only jobs that arrived after the first snapshot trigger another pass right away.
            // Skipped or failed jobs from this pass do not, so with no new arrivals they wait for
            // the slower timerBig ticks.
            if (RemainingJobsAgain.Count() > 0)
            {
                PrintRemainingJobs();
            }
            else
            {
                timerThreaded.Interval = Globals.timerBig;
            }



        }

        /// <summary>
        /// Clearing all four slots keeps values from the previous job from reaching PrintForm.
        /// </summary>
        private void ClearPrintParams()
        {
            printParams[0] = null;
            printParams[1] = null;
            printParams[2] = null;
            printParams[3] = null;
        }

        /// <summary>
        /// Minimizing hides the window, leaving only the tray icon.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized) this.Hide();

            base.OnStateChanged(e);
        }

        /// <summary>
        /// Maps query keys to a job: p to PostoID, ps to PostoSubID, o to OrderID, f to Findoc, dt
        /// to DocTypeID, pp to PostoProetoimasias. hd is a yyyyMMdd hotel date, and da=1 sets
        /// DeleteAfterPrint. A missing p, o, f or dt becomes 0, because Convert.ToInt32 turns a
        /// null string into 0.
        /// </summary>
        private void srvr_ProcessRequest(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (request.RawUrl.ToLower().Contains("favicon")) return; //no appicon please...

            // The counter is taken before the URL check, so ids still advance for requests that
            // are not print requests.
            int trnxid = System.Threading.Interlocked.Increment(ref requestCounter);


            //http://localhost:8080/print?p=100&o=50&f=126042&dt=0&hd=20130709


            if (request.RawUrl.Contains("print"))
            {
                try
                {
                    PrintJob pj = new PrintJob();
                    pj.PrintServerID = Globals.printServerID;
                    pj.PostoID = Convert.ToInt32(request.QueryString["p"]);

                    if (request.QueryString.AllKeys.Contains("ps")) pj.PostoSubID = Convert.ToInt32(request.QueryString["ps"]);
                    
                    pj.OrderID = Convert.ToInt32(request.QueryString["o"]);
                    pj.Findoc = Convert.ToInt32(request.QueryString["f"]);
                    pj.DocTypeID = Convert.ToInt32(request.QueryString["dt"]);

                    if (request.QueryString.AllKeys.Contains("pp")) pj.PostoProetoimasias = Convert.ToInt32(request.QueryString["pp"]);

                    pj.Trndate = DateTime.Now;

                    if (request.QueryString.AllKeys.Contains("hd")) 
                    {
                        // A malformed date throws, and the catch below drops the whole request
                        // before anything is saved.
                        pj.HotelDate = DateTime.ParseExact(request.QueryString["hd"], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (request.QueryString.AllKeys.Contains("da")) 
                    {
                        pj.DeleteAfterPrint = request.QueryString["da"] == "1";
                    }
                    
                   
                    threadedStatusBarItems.TotalJobs += 1;

                    
                    // Saving first gives the job its PrintJobID from PostData, which
                    // ArchivePrintJob later needs; only then is it listed and printing requested.
                    SavePrintJob(pj);
                    AddPrintJob(pj);
            
                    TryStartPrintNow();

                    
                    using (HttpListenerResponse response = context.Response)
                    {
                        DateTime arg = DateTime.Now;
                        // Body is the transaction id and two mm:ss.ffff stamps, e.g.
                        // "7::12:34.5678>>12:34.5679".
                        string lst = trnxid.ToString() + "::" + arg.ToString("mm:ss.ffff") + ">>" + DateTime.Now.ToString("mm:ss.ffff");
                        byte[] bu = Encoding.UTF8.GetBytes(lst);
                        response.ContentLength64 = bu.LongLength;
                        response.OutputStream.Write(bu, 0, bu.Length);
                        response.Close();
                    }
                }
                catch (Exception)
                {                    
                }
            }
        }

        /// <summary>
        /// When no pass is running, the interval is shortened so the timer fires soon. A running
        /// pass is left alone, since its recheck picks up newly added jobs.
        /// </summary>
        private void TryStartPrintNow()
        {
            if (iAmRunning == 1) return;
            timerThreaded.Interval = Globals.timerImmediate;
        }

        /// <summary>
        /// Marshaled to the UI thread because callers run on request and timer threads while the
        /// list is bound.
        /// </summary>
        private void AddPrintJob(PrintJob pj)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                PrintJobs.Add(pj);
            }));
        }

        private void RemovePrintJob(PrintJob pj)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                PrintJobs.Remove(pj);
            }));
        }

        private void UpdateStatusBar()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                statusBarItems.UpdateFrom(threadedStatusBarItems);
            }));
        }



        private void BtStart_Click(object sender, RoutedEventArgs e)
        {
            StartServer();            
        }

        private void StartServer()
        {
            srvr = new HttpServer(Globals.handlers);
            srvr.ProcessRequest += new Action<HttpListenerContext>(srvr_ProcessRequest);
            srvr.Start(Globals.port);
        }

        /// <summary>
        /// Closing only hides the window unless Menu_Exit set shouldClose; then the tray icon is
        /// disposed so it does not linger.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (shouldClose)
            {
                if (ni != null)
                {
                    ni.Dispose();
                    ni = null;
                }
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
                this.Hide();
                this.WindowState = WindowState.Minimized;
            }
        }

        private void Menu_Open(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Normal;
            this.Show();
        }

        private void Menu_Close(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            this.Hide();
        }

        /// <summary>
        /// After confirmation, shouldClose is set before Shutdown so Window_Closing lets the window
        /// close.
        /// </summary>
        private void Menu_Exit(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("Σίγουρα θέλετε να κλείσετε τον Διαχειριστή εκτυπώσεων;", "ΠΡΟΣΟΧΗ ΘΑ ΣΤΑΜΑΤΗΣΟΥΝ ΟΙ ΕΚΤΥΠΩΣΕΙΣ!", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            if (result != MessageBoxResult.OK) return;

            shouldClose = true;

            // A new delegate instance still unhooks the handler, since delegates compare equal by
            // target and method.
            srvr.ProcessRequest -= new Action<HttpListenerContext>(srvr_ProcessRequest);

            srvr.Stop();
            srvr.Dispose();

            Application.Current.Shutdown();

        }


        //Σε περίπτωση που δεν δώσουμε /user:XYZ χωρίς αποθηκευμένες παραμέτρους
        private string getXCO()
        {
            // Example: for HotelRestPrintServer.exe this returns HotelRestPrintServer.xco in the
            // exe folder.
            string assemblyFile = Assembly.GetExecutingAssembly().Location;
            string name = Path.GetFileNameWithoutExtension(assemblyFile);

            return Path.GetDirectoryName(assemblyFile) + "\\" + name + ".xco";
        }

        /// <summary>
        /// Loads this server's CCCHRPSJOBS rows whose COMPLETED is null or 0. Jobs already listed
        /// are skipped by PrintJobID, so the offline-check button can be pressed repeatedly without
        /// duplicates. Optional columns are copied only when not null or zero.
        /// </summary>
        private void CheckUnprintedJobs()
        {
            Softone.XTable t = X.GetSQLDataSet("SELECT * FROM CCCHRPSJOBS WHERE CCCHRPRINTSERVER=:1 AND ISNULL(COMPLETED,0)=0", Globals.printServerID);

            if (t.Count > 0)
            {
                for (int i = 0; i < t.Count; i++)
                {
                    PrintJob pj = new PrintJob();
                    pj.PrintServerID = Globals.printServerID;
                    pj.PrintJobID = Convert.ToInt32(t[i, "CCCHRPSJOBS"]);
                    if (PrintJobs.Any(q => q.PrintJobID == pj.PrintJobID)) continue; //already listed
                    pj.Trndate = Convert.ToDateTime(t[i, "TRNDATE"]);
                    pj.HotelDate = Convert.ToDateTime(t[i, "HOTELDATE"]);
                    pj.OrderID = Convert.ToInt32(t[i, "CCCHRORDER"]);
                    pj.PostoID = Convert.ToInt32(t[i, "CCCHRPOSTO"]);
                    if (!Globals.IsNullOrZero(t[i, "CCCHRPOSTOSUB"])) pj.PostoSubID = Convert.ToInt32(t[i, "CCCHRPOSTOSUB"]);
                    pj.OrderLinesStr = Convert.ToString(t[i, "CCCHRORDERLINESC"]);                    
                    pj.DocTypeID = Convert.ToInt32(t[i, "CCCHRDOCTYPE"]);
                    if (!Globals.IsNullOrZero(t[i, "FINDOC"])) pj.Findoc = Convert.ToInt32(t[i, "FINDOC"]);
                    if (!Globals.IsNullOrZero(t[i, "CCCHRPOSTOPROETOIMASIAS"])) pj.PostoProetoimasias = Convert.ToInt32(t[i, "CCCHRPOSTOPROETOIMASIAS"]);
                                       
                    AddPrintJob(pj);
                }
            }
        }

        private void btCheckOffline_Click(object sender, RoutedEventArgs e)
        {
            CheckUnprintedJobs();
        }


        /// <summary>
        /// One batch copies the job row into CCCHRPSJOBSHIST with RESULTS, COMPLETED = 1 and
        /// COMPLDATE = now, then deletes the row. The five arguments fill :1 to :5 in order, with
        /// PrintJobID used for both :4 and :5.
        /// </summary>
        private void ArchivePrintJob(PrintJob p)
        {
            string sql = "INSERT INTO CCCHRPSJOBSHIST (CCCHRPSJOBS, CCCHRPRINTSERVER, "+
                "TRNDATE, HOTELDATE, CCCHRPOSTO, CCCHRPOSTOSUB, CCCHRORDER, CCCHRORDERLINESC, CCCHRDOCTYPE, FINDOC, CCCHRPOSTOPROETOIMASIAS, "+
                "DELETEAFTER, RESULTS, COMPLETED, COMPLDATE) "+
                "SELECT "+
                "CCCHRPSJOBS, CCCHRPRINTSERVER, TRNDATE, HOTELDATE, CCCHRPOSTO, CCCHRPOSTOSUB, CCCHRORDER, CCCHRORDERLINESC, CCCHRDOCTYPE, "+
                "FINDOC, CCCHRPOSTOPROETOIMASIAS, DELETEAFTER, :1,:2,:3  "+
                "FROM CCCHRPSJOBS WHERE CCCHRPSJOBS=:4 ; "+
                "DELETE FROM CCCHRPSJOBS WHERE CCCHRPSJOBS=:5";

            X.ExecuteSQL(sql, p.Results, 1, DateTime.Now, p.PrintJobID, p.PrintJobID);
        }

        /// <summary>
        /// Inserts a new record; optional columns are written only when positive or set, so they
        /// stay null otherwise. PostData's return value becomes the job's PrintJobID. Errors are
        /// swallowed, so the caller still lists the job.
        /// </summary>
        private void SavePrintJob(PrintJob p)
        {
            try
            {
                PrintDoc.InsertData(true);

                PrintTable.Current["CCCHRPRINTSERVER"] = p.PrintServerID;
                PrintTable.Current["TRNDATE"] = DateTime.Now;
                PrintTable.Current["HOTELDATE"] = p.HotelDate;
                PrintTable.Current["CCCHRPOSTO"] = p.PostoID;

                if (p.PostoSubID > 0) PrintTable.Current["CCCHRPOSTOSUB"] = p.PostoSubID;
                
                PrintTable.Current["CCCHRORDER"] = p.OrderID;
                if (p.OrderLinesStr!=null) PrintTable.Current["CCCHRORDERLINESC"] = p.OrderLinesStr;
                PrintTable.Current["CCCHRDOCTYPE"] = p.DocTypeID;

                if (p.Findoc > 0) PrintTable.Current["FINDOC"] = p.Findoc;
                if (p.PostoProetoimasias > 0) PrintTable.Current["CCCHRPOSTOPROETOIMASIAS"] = p.PostoProetoimasias;
                if (p.DeleteAfterPrint) PrintTable.Current["DELETEAFTER"] = 1;


                p.PrintJobID = PrintDoc.PostData();
            }
            catch
            { }

        }

       
    }

    /// <summary>
    /// A routing rule that PrintRemainingJobs matches against jobs. Each setter returns early when
    /// the value is unchanged, and otherwise raises PropertyChanged with the property's name.
    /// </summary>
    public class PostoPrinter: INotifyPropertyChanged
    {
        private int posto;
        private int postoSubID;

        private int printerLine;
        private Globals.DocType docType;
        private string computerName;
        private int postoProetoimasias;
        private string printer;
        private int templates;
        private int templatesLian;
        private bool usePrintServer;

        private bool useRBSFiscal;

        





        public int Posto
        {
            get { return posto; }
            set
            {
                if (value == posto) return;
                posto = value;
                NotifyPropertyChanged("Posto");
            }
        }

        public int PrinterLine
        {
            get { return printerLine; }
            set
            {
                if (value == printerLine) return;
                printerLine = value;
                NotifyPropertyChanged("PrinterLine");
            }
        }

        public Globals.DocType DocType
        {
            get { return docType; }
            set
            {
                if (value == docType) return;
                docType = value;
                NotifyPropertyChanged("DocType");
            }
        }

        public string ComputerName
        {
            get { return computerName; }
            set
            {
                if (value == computerName) return;
                computerName = value;
                NotifyPropertyChanged("ComputerName");
            }
        }

        public int PostoProetoimasias
        {
            get { return postoProetoimasias; }
            set
            {
                if (value == postoProetoimasias) return;
                postoProetoimasias = value;
                NotifyPropertyChanged("PostoProetoimasias");
            }
        }

        public string Printer
        {
            get { return printer; }
            set
            {
                if (value == printer) return;
                printer = value;
                NotifyPropertyChanged("Printer");
            }
        }

        public int Templates
        {
            get { return templates; }
            set
            {
                if (value == templates) return;
                templates = value;
                NotifyPropertyChanged("Templates");
            }
        }

        public int TemplatesLian
        {
            get { return templatesLian; }
            set
            {
                if (value == templatesLian) return;
                templatesLian = value;
                NotifyPropertyChanged("TemplatesLian");
            }
        }

        public int PostoSubID
        {
            get { return postoSubID; }
            set
            {
                if (value == postoSubID) return;
                postoSubID = value;
                NotifyPropertyChanged("PostoSubID");
            }
        }

        public bool UsePrintServer
        {
            get { return usePrintServer; }
            set
            {
                if (value == usePrintServer) return;
                usePrintServer = value;
                NotifyPropertyChanged("UsePrintServer");
            }
        }

        public bool UseRBSFiscal
        {
            get { return useRBSFiscal; }
            set
            {
                if (value == useRBSFiscal) return;
                useRBSFiscal = value;
                NotifyPropertyChanged("UseRBSFiscal");
            }
        }


        #region notifyprop
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Copying nothing, it checks for subscribers and raises the event on the calling thread.
        /// </summary>
        void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

}
