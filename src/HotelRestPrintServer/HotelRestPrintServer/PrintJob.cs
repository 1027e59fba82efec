using System;
using System.ComponentModel;

namespace HotelRestPrintServer
{
    /// <summary>
    /// Represents one PrintJob Request
    /// </summary>
    public class PrintJob : INotifyPropertyChanged
    {
        /// <summary>
        /// Until set, the ints are 0, the strings null, the DateTimes DateTime.MinValue and the
        /// bools false. Assigning those same values to a new instance raises no event.
        /// </summary>
        private int printJobID;
        private int printServerID;
        private DateTime trndate;
        private DateTime hotelDate;
        private int postoID;
        private int postoSubID;
        private int orderID;
        private string orderLinesStr;
        private int docTypeID;
        private int findoc;
        private string results;
        private bool completed;
        private DateTime complDate;
        private int postoProetoimasias;
        private bool deleteAfterPrint;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Listeners match on this string, so it must equal the property name exactly; renaming a
        /// property without changing its string makes that property stop raising change events, and
        /// nothing reports it.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers the event field is null, and invoking it would throw
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Gets or sets the print job ID.
        /// </summary>
        /// <value>The print job ID.</value>
        public int PrintJobID
        {
            get { return printJobID; }
            // Every setter follows this pattern: it stores the value and notifies only when the
            // value differs, so listeners see only real changes.
            set { if (value != printJobID) { printJobID = value; NotifyPropertyChanged("PrintJobID"); } }
        }

        /// <summary>
        /// Gets or sets the print server ID.
        /// </summary>
        /// <value>The print server ID.</value>
        public int PrintServerID
        {
            get { return printServerID; }
            set { if (value != printServerID) { printServerID = value; NotifyPropertyChanged("PrintServerID"); } }
        }

        /// <summary>
        /// Gets or sets the trndate.
        /// </summary>
        /// <value>The trndate.</value>
        public DateTime Trndate
        {
            get { return trndate; }
            // DateTime != compares ticks only and ignores Kind, so a value with the same ticks but
            // a different Kind is not stored and raises nothing.
            set { if (value != trndate) { trndate = value; NotifyPropertyChanged("Trndate"); } }
        }

        /// <summary>
        /// Gets or sets the hotel date.
        /// </summary>
        /// <value>The hotel date.</value>
        public DateTime HotelDate
        {
            get { return hotelDate; }
            set { if (value != hotelDate) { hotelDate = value; NotifyPropertyChanged("HotelDate"); } }
        }


        /// <summary>
        /// Gets or sets the posto ID.
        /// </summary>
        /// <value>The posto ID.</value>
        public int PostoID
        {
            get { return postoID; }
            set { if (value != postoID) { postoID = value; NotifyPropertyChanged("PostoID"); } }
        }

        /// <summary>
        /// Gets or sets the posto sub ID.
        /// </summary>
        /// <value>The posto sub ID.</value>
        public int PostoSubID
        {
            get { return postoSubID; }
            set { if (value != postoSubID) { postoSubID = value; NotifyPropertyChanged("PostoSubID"); } }
        }

        /// <summary>
        /// Gets or sets the order ID.
        /// </summary>
        /// <value>The order ID.</value>
        public int OrderID
        {
            get { return orderID; }
            set { if (value != orderID) { orderID = value; NotifyPropertyChanged("OrderID"); } }
        }

        /// <summary>
        /// Gets or sets the order lines STR.
        /// </summary>
        /// <value>The order lines STR.</value>
        public string OrderLinesStr
        {
            get { return orderLinesStr; }
            // For strings != compares contents, so assigning an equal string held in a different
            // instance raises nothing, while null and "" count as different values.
            set { if (value != orderLinesStr) { orderLinesStr = value; NotifyPropertyChanged("OrderLinesStr"); } }
        }

        /// <summary>
        /// Gets or sets the type of the doc.
        /// </summary>
        /// <value>The type of the doc.</value>
        public int DocTypeID
        {
            get { return docTypeID; }
            set { if (value != docTypeID) { docTypeID = value; NotifyPropertyChanged("DocTypeID"); } }
        }

        /// <summary>
        /// Gets or sets the findoc.
        /// </summary>
        /// <value>The findoc.</value>
        public int Findoc
        {
            get { return findoc; }
            set { if (value != findoc) { findoc = value; NotifyPropertyChanged("Findoc"); } }
        }

        /// <summary>
        /// Gets or sets the print job results.
        /// </summary>
        /// <value>The results.</value>
        public string Results
        {
            get { return results; }
            set { if (value != results) { results = value; NotifyPropertyChanged("Results"); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the print job has been completed.
        /// </summary>
        /// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
        public bool Completed
        {
            get { return completed; }
            // Setting Completed does not touch ComplDate; callers must set each one themselves.
            set { if (value != completed) { completed = value; NotifyPropertyChanged("Completed"); } }
        }
        
        /// <summary>
        /// Gets or sets the completion date.
        /// </summary>
        /// <value>The compl date.</value>
        public DateTime ComplDate
        {
            get { return complDate; }
            set { if (value != complDate) { complDate = value; NotifyPropertyChanged("ComplDate"); } }
        }

        /// <summary>
        /// Gets or sets the posto proetoimasias.
        /// </summary>
        /// <value>The posto proetoimasias.</value>
        public int PostoProetoimasias
        {
            get { return postoProetoimasias; }
            set { if (value != postoProetoimasias) { postoProetoimasias = value; NotifyPropertyChanged("PostoProetoimasias"); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to delete the job after printing.
        /// </summary>
        /// <value><c>true</c> if [delete after print]; otherwise, <c>false</c>.</value>
        public bool DeleteAfterPrint
        {
            get { return deleteAfterPrint; }
            set { if (value != deleteAfterPrint) { deleteAfterPrint = value; NotifyPropertyChanged("DeleteAfterPrint"); } }
        }
    }
}
