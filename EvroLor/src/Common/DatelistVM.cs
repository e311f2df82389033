/*
 * Wraps a Datelist as a tree node view model: each node holds its child nodes, its own dates and a
 * link to its parent. GetAllDatesVM walks up the ParentVM chain and returns every ancestor's dates
 * followed by the node's own, root first, keeping duplicates. isSomethingChanged raises
 * PropertyChanged only when its value actually changes, while IsExpanded and isRootNode raise no
 * notification.
 */
using EvroLor.Utils;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Evrolor.Common
{
    public class DatelistVM : Datelist, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsExpanded { get; set; } = true;

        public bool isRootNode { get; set; } = false;

        private bool _isSomethingChanged = false;

        public bool isSomethingChanged
        {
            get { return _isSomethingChanged; }
            set
            {
                if (_isSomethingChanged != value)
                {
                    _isSomethingChanged = value;
                    isSomethingChangedChanged();
                }
            }
        }

        public DatelistVM ParentVM { get; set; }

        // only VM
        public ObservableCollection<DatelistVM> ChildrenVM { get; set; } = new ObservableCollection<DatelistVM>();
        public ObservableCollection<CalendarDateVM> DatesVM { get; set; } = new ObservableCollection<CalendarDateVM>();

        public DatelistVM()
        {
        }

        /// <summary>
        /// Copies only id, name, type and colours. ParentVM stays null and ChildrenVM and DatesVM
        /// start empty, so the caller must build the hierarchy and fill the dates.
        /// </summary>
        public DatelistVM(Datelist dateList)
        {
            DateListID = dateList.DateListID;
            DateListName = dateList.DateListName;
            DateListType = dateList.DateListType;
            ForeColor = dateList.ForeColor;
            BackColor = dateList.BackColor;
        }

        public DatelistVM(int dateListId, string dateListName = "", DateListType dateListType = EvroLor.Utils.DateListType.Public)
            : base(dateListId, dateListName, dateListType)
        {

        }

        /// <summary>
        /// Gives the same result as the overload called with this node, returned as a fresh list.
        /// </summary>
        public System.Collections.Generic.List<CalendarDateVM> GetAllDatesVM()
        {
            System.Collections.Generic.List<CalendarDateVM> result = new System.Collections.Generic.List<CalendarDateVM>();
            result.AddRange(GetAllDatesVM(this));
            return result;
        }

        /// <summary>
        /// The recursion ends at a node whose ParentVM is null. Example: root R has dates [a] and
        /// child C has [b], so GetAllDatesVM(C) first collects [a] from R, then appends [b], giving
        /// [a, b].
        /// </summary>
        public System.Collections.Generic.List<CalendarDateVM> GetAllDatesVM(DatelistVM dates)
        {
            System.Collections.Generic.List<CalendarDateVM> result = new System.Collections.Generic.List<CalendarDateVM>();

            if (dates.ParentVM != null)
            {
                result.AddRange(GetAllDatesVM(dates.ParentVM));
            }

            result.AddRange(dates.DatesVM);

            return result;
        }

        /// <summary>
        /// Public so a caller can raise the isSomethingChanged notification again without the value
        /// having changed.
        /// </summary>
        public void isSomethingChangedChanged()
        {
            this.NotifyPropertyChanged("isSomethingChanged");
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
