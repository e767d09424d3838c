/*
 * Confirmation dialog for deleting the view model's ModifiedDevice, bound to the shared view model
 * passed in. Confirming runs DeleteDeviceCommand only if it can execute, and cancelling or Escape
 * calls CancelEdit on the device. Both buttons and Escape hide the window rather than close it.
 * Actually closing it clears the device's IsInEditMode flag.
 */
namespace BradaTo.Controls
{
    using System.ComponentModel;
    using System.Windows.Input;
    using ViewModel;

    /// <summary>
    ///     Interaction logic for DeleteMessageWindow.xaml
    /// </summary>
    public partial class DeleteMessageWindow
    {
        public DeleteMessageWindow(BradaToViewModel aViewModel)
        {
            this.InitializeComponent();
            DataContext    = aViewModel;
            this.PreviewKeyDown += this.HandleEsc;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The handler ignores its arguments, so nulls are passed. Focus moves back to
                // Owner, which must be set, before the window hides.
                this.CancelDeleteDevice_Executed(null, null);
                this.Owner.Focus();
                this.Hide();
            }
        }

        private void CancelDeleteDevice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).ModifiedDevice.CancelEdit();
            this.Hide();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            ((BradaToViewModel)DataContext).ModifiedDevice.IsInEditMode = false;
            base.OnClosing(e);
        }

        private void DeleteDevice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command is checked before it runs, and the dialog hides whether or not the
            // delete happened.
            if (((BradaToViewModel)DataContext).DeleteDeviceCommand.CanExecute(null))
            {
                ((BradaToViewModel)DataContext).DeleteDeviceCommand.Execute(null);
            }

            this.Hide();
        }
    }
}
