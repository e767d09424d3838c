/*
 * A confirmation dialog that holds the tab control and the SelectionChangedEventArgs passed in,
 * and settles which tab stays selected. Cancel and Escape put back the tab that was left.
 * Confirming first cancels recording downloads and ends recording, then selects the new tab. Both
 * paths close the window and then write the chosen index to the view model's TabSelected and to
 * the tab control's SelectedIndex, so the two stay in step.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DeviceLib;
using System.Windows.Media.Animation;

namespace BradaTo.Controls
{
    /// <summary>
    /// Lógica de interacción para ChangeTabAdviceMessageWindow.xaml
    /// </summary>
    public partial class ChangeTabAdviceMessageWindow : Window
    {
        private TabControl theTabControl;
        private SelectionChangedEventArgs theEventArgs;

        public ChangeTabAdviceMessageWindow(ViewModel.BradaToViewModel aViewModel, TabControl tabControlMode, SelectionChangedEventArgs e)
        {
            InitializeComponent();

            // Set bindings
            this.DataContext = aViewModel;

            // The args are kept so the handlers can read RemovedItems[0], the tab being left, and
            // AddedItems[0], the tab chosen.
            theEventArgs = e;
            theTabControl = tabControlMode;
            this.PreviewKeyDown += HandleEsc;
        }

        // Handle events
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape takes the same path as cancel, so the previous tab comes back; null
                // sender and args are passed because the handler reads neither.
                CancelChangeTab_Executed(null, null);
                this.Owner.Focus();
                this.Hide();
            }
        }

        #region Cancel changing tab actions
        private void CancelChangeTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
            // IndexOf gives -1 when the left tab is no longer among the items, and then no
            // selection is restored.
            int theIndex = theTabControl.Items.IndexOf(theEventArgs.RemovedItems[0]);
            if (theIndex != -1)
            {
                ((ViewModel.BradaToViewModel)this.DataContext).TabSelected = theIndex;
                theTabControl.SelectedIndex = theIndex;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        #endregion

        #region Change tab actions
        private void ChangeTab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();

            ((ViewModel.BradaToViewModel)this.DataContext).CancelDownloadRecordings();
            ((ViewModel.BradaToViewModel)this.DataContext).EndRecording();

            // The new tab is looked up only after downloads and recording are stopped; -1 leaves
            // the selection untouched.
            int theIndex = theTabControl.Items.IndexOf(theEventArgs.AddedItems[0]);

            if(theIndex != -1)
            {
                ((ViewModel.BradaToViewModel)this.DataContext).TabSelected = theIndex;
                theTabControl.SelectedIndex = theIndex;
            }
        }
        #endregion
    }
}
