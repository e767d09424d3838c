using System;
using System.Windows.Input;

namespace BradaTo.Helpers
{
    /// <summary>
    /// A command that runs an action, when its condition allows.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action theExecute;
        private readonly Func<bool> theCanExecute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action anExecute, Func<bool> aCanExecute = null)
        {
            this.theExecute = anExecute;
            this.theCanExecute = aCanExecute ?? (() => true);
        }

        public bool CanExecute(object aParameter)
        {
            return this.theCanExecute();
        }

        public void Execute(object aParameter)
        {
            this.theExecute();
        }

        /// <summary> Tells the command's users that whether it can run may have changed. </summary>
        public void RaiseCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
