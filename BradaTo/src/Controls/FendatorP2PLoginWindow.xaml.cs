/*
 * A login dialog bound to the view model. The login command calls FendatorP2PConnect and hides the
 * window only when that returns true; otherwise the window stays open and an error line goes to
 * the console. Escape and a mouse press on the cancel text hide it without connecting.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BradaTo.Controls
{
    /// <summary>
    /// Lógica de interacción para FendatorP2PLoginWindow.xaml
    /// </summary>
    public partial class FendatorP2PLoginWindow : Window
    {
        /// <summary>
        /// Leaves DataContext unset and Escape unhandled, while the login handler needs a
        /// BradaToViewModel as DataContext.
        /// </summary>
        public FendatorP2PLoginWindow()
        {
            InitializeComponent();
        }

        public FendatorP2PLoginWindow(ViewModel.BradaToViewModel aViewModel)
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
                this.Hide();
            }
        }

        #region Cancel update actions
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
        }
        #endregion

        #region Login actions
        private void FendatorP2PLogin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (((ViewModel.BradaToViewModel)this.DataContext).FendatorP2PConnect())
            {
                this.Hide();
            }
            else
            {
                Console.WriteLine("ERROR AL HACER LOGIN");
            }
            
        }
        #endregion

    }
}
