using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace WindowsHistra.MVC
{
    /// <summary>
    /// Base class to derive from for all viewModels
    /// </summary>
    public abstract class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Byte counters wrap around. A SetBusy(false) at 0 gives 255 and leaves IsBusy true, so
        /// calls must be paired.
        /// </summary>
        private byte BusyCounter = 0;
        private byte BusyCounter2 = 0;
        public bool IsBusy { get { return this.BusyCounter > 0; } }
        public bool IsBusy2 { get { return this.BusyCounter2 > 0; } }

        /// <summary>
        /// Writes BusyCounter directly, without calling NotifyPropertyChanged for IsBusy.
        /// </summary>
        public byte TotalPendingRequest
        {
            get
            { 
                return BusyCounter;
            }

            set
            {
                BusyCounter = value;
            }
        }

        /// <summary>
        /// true adds one pending request and false removes one. IsBusy stays true until every
        /// request is removed.
        /// </summary>
        protected void SetBusy(bool bAdd)
        {
            if (bAdd) this.BusyCounter++; else this.BusyCounter--;

            this.NotifyPropertyChanged("IsBusy");
        }

        /// <summary>
        /// Il busyCounter2 lo uso io nella view per disabilitere gui solo in 1 tab e non in tutto quanto
        /// </summary>
        protected void SetBusy2(bool bAdd)
        {
            if (bAdd) this.BusyCounter2++; else this.BusyCounter2--;

            this.NotifyPropertyChanged("IsBusy2");
        }

        #region Constructor

        protected ViewModelBase()
        {
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
        }

        #endregion
    }

}
