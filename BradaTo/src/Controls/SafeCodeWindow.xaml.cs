/*
 * A dialog bound to the view model for setting a safe code. The set command calls SaveDeviceConfig
 * and then hides the window; the cancel command and Escape hide it without saving, and Escape also
 * gives focus back to the owner first. Hiding leaves the window instance in place so it can be
 * shown again.
 */
using DeviceLib;
using System.Windows;
using System.Windows.Input;

namespace BradaTo.Controls
{
    /// <summary>
    /// Lógica de interacción para SafeCodeWindow.xaml
    /// </summary>
    public partial class SafeCodeWindow : Window
    {
        public SafeCodeWindow(ViewModel.BradaToViewModel aViewModel)
        {
            InitializeComponent();

            // Set bindings
            this.DataContext = aViewModel;

            this.PreviewKeyDown += HandleEsc;
        }

        // Handle events
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Owner.Focus();
                this.Hide();
            }
        }

        #region Cancel update actions
        private void CancelSetSafeCode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Hide();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        #endregion

        #region Set safe code actions
        /// <summary>
        /// The entered values reach the view model only through the bindings; this handler just
        /// starts the save.
        /// </summary>
        private void SetSafeCode_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((ViewModel.BradaToViewModel)this.DataContext).SaveDeviceConfig();
            this.Hide();
           
        }
        #endregion
       
    }
}
