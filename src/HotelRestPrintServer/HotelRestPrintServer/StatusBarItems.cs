/*
 * Holds two job counters that raise PropertyChanged when set, so status-bar controls bound to them
 * refresh.
 */
using System.ComponentModel;

namespace HotelRestPrintServer
{
    /// <summary>
    /// The job counts shown in MainWindow's status bar
    /// </summary>
    public class StatusBarItems : INotifyPropertyChanged
    {
        private int currentJobs;
        private int totalJobs;

        public int CurrentJobs
        {
            get { return currentJobs; }
            set
            {
                // Setting an equal value raises no event, so repeated updates cause no extra
                // refreshes.
                if (value == currentJobs) return;
                currentJobs = value;
                NotifyPropertyChanged("CurrentJobs");
            }
        }

        public int TotalJobs
        {
            get { return totalJobs; }
            set
            {
                if (value == totalJobs) return;
                totalJobs = value;
                NotifyPropertyChanged("TotalJobs");
            }
        }

        /// <summary>
        /// Copies the counts from another instance through the setters, so only the counters that
        /// differ raise PropertyChanged.
        /// </summary>
        public void UpdateFrom(StatusBarItems other)
        {
            this.CurrentJobs = other.CurrentJobs;
            this.TotalJobs = other.TotalJobs;
        }


        #region notifyprop
        public event PropertyChangedEventHandler PropertyChanged;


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
