using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace BradaTo.Utils
{
    /// <summary>
    /// An observable collection that any thread may change: each change runs, and raises its
    /// events, on the context of the thread that created the collection (under a lock when that
    /// thread had none).
    /// </summary>
    public class SynchronizedObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext theContext = SynchronizationContext.Current;
        private readonly object theLock = new object();

        protected override void InsertItem(int anIndex, T anItem)
        {
            this.Run(() => base.InsertItem(anIndex, anItem));
        }

        protected override void RemoveItem(int anIndex)
        {
            this.Run(() => base.RemoveItem(anIndex));
        }

        protected override void SetItem(int anIndex, T anItem)
        {
            this.Run(() => base.SetItem(anIndex, anItem));
        }

        protected override void MoveItem(int anOldIndex, int aNewIndex)
        {
            this.Run(() => base.MoveItem(anOldIndex, aNewIndex));
        }

        protected override void ClearItems()
        {
            this.Run(() => base.ClearItems());
        }

        private void Run(Action aChange)
        {
            if (this.theContext == null || SynchronizationContext.Current == this.theContext)
            {
                this.RunLocked(aChange);
            }
            else
            {
                this.theContext.Send(x => this.RunLocked(aChange), null);
            }
        }

        private void RunLocked(Action aChange)
        {
            lock (this.theLock)
            {
                aChange();
            }
        }
    }
}
