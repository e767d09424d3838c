using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BradaTo.Helpers
{
    /// <summary>
    /// An item of a SelectionList: the item and whether it is selected.
    /// </summary>
    public class SelectionItem<T> : INotifyPropertyChanged
    {
        private bool theIsItemSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Item { get; private set; }

        public bool IsItemSelected
        {
            get { return this.theIsItemSelected; }
            set
            {
                if (value != this.theIsItemSelected)
                {
                    this.theIsItemSelected = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsItemSelected"));
                }
            }
        }

        public SelectionItem(T anItem)
        {
            this.Item = anItem;
        }
    }

    /// <summary>
    /// A list of items that can each be selected, none selected at first.
    /// </summary>
    public class SelectionList<T> : List<SelectionItem<T>>
    {
        public SelectionList(IEnumerable<T> anItems) : base(anItems.Select(x => new SelectionItem<T>(x)))
        {
        }
    }
}
