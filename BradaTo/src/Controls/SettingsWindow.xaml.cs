/*
 * Settings dialog that reads and writes folder paths and session state on the view model passed in
 * as DataContext. Escape and a press on a text block hide the window instead of closing it, so the
 * same instance can be shown again. Each folder choice uses a Windows Forms folder browser that
 * starts at a stored folder and writes back only when the user confirms with OK. One session
 * button either disconnects or opens a modal login window, and the other just asks the view model
 * to connect.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DeviceLib;
using System.Windows.Media.Animation;

namespace BradaTo.Controls
{
    /// <summary>
    /// Lógica de interacción para SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow(ViewModel.BradaToViewModel aViewModel)
        {
            InitializeComponent();

            // Set bindings
            this.DataContext = aViewModel;

            // PreviewKeyDown tunnels, so Escape reaches this handler before any focused child
            // control can handle it.
            this.PreviewKeyDown += HandleEsc;
        }

        // Handle events
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Hiding keeps the instance and its DataContext, so the dialog can be shown again.
                this.Hide();
            }
        }

        #region Hide window actions
        /// <summary>
        /// MouseDown fires for any mouse button, so any press on the text block hides the dialog.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
        }
        #endregion

        #region Open dialog actions
        /// <summary>
        /// The chosen folder is stored with a trailing backslash, so file names can be appended to
        /// it directly.
        /// </summary>
        private void OpenPicturePathDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var theFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            // The stored folder already ends with the backslash added on save.
            theFolderDialog.SelectedPath = ((ViewModel.BradaToViewModel)this.DataContext).PictureDefaultFolder;
            // Cancelling the dialog leaves the stored folder unchanged.
            if(theFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ((ViewModel.BradaToViewModel)this.DataContext).PictureDefaultFolder = theFolderDialog.SelectedPath + "\\";
            }
        }
        /// <summary>
        /// This follows the picture folder flow but stores VideoDefaultFolder, again with a
        /// trailing backslash.
        /// </summary>
        private void OpenVideoPathDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var theFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            theFolderDialog.SelectedPath = ((ViewModel.BradaToViewModel)this.DataContext).VideoDefaultFolder;
            if (theFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ((ViewModel.BradaToViewModel)this.DataContext).VideoDefaultFolder = theFolderDialog.SelectedPath + "\\";
            }
        }
        /// <summary>
        /// The dialog opens at the video folder; every top-level .xml file in the chosen folder is
        /// imported at once.
        /// </summary>
        private void OpenSmartPSSPathDialog_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var theFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            theFolderDialog.SelectedPath = ((ViewModel.BradaToViewModel)this.DataContext).VideoDefaultFolder;
            // FilesDefaultFolder is saved first and then used as the search root, so the import
            // reads the folder just chosen; a folder with no .xml files gives an empty array.
            if (theFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ((ViewModel.BradaToViewModel)this.DataContext).FilesDefaultFolder = theFolderDialog.SelectedPath + "\\";
                ((ViewModel.BradaToViewModel)this.DataContext).ImportFromFile(System.IO.Directory.GetFiles(((ViewModel.BradaToViewModel)this.DataContext).FilesDefaultFolder, "*.xml", System.IO.SearchOption.TopDirectoryOnly));
            }
        }
        #endregion

        #region Fendator P2P session
        private void FendatorConnectSession_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // One button toggles the session: it disconnects when a session is on, and otherwise
            // opens the login dialog modally.
            if (((ViewModel.BradaToViewModel)this.DataContext).FendatorP2PSessionEnabled)
            {
                ((ViewModel.BradaToViewModel)this.DataContext).FendatorP2PDisconnect();
            }
            else
            {
                // The login window gets the same view model, so a successful login changes the
                // flag this button checks.
                FendatorP2PLoginWindow loginWindow = new FendatorP2PLoginWindow(((ViewModel.BradaToViewModel)this.DataContext));
                loginWindow.Owner = this;
                // ShowDialog blocks until the login window closes.
                loginWindow.ShowDialog();
            }
        }
        /// <summary>
        /// This button does not toggle: each press calls EzvizConnect, whatever the current state.
        /// </summary>
        private void EzvizSession_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((ViewModel.BradaToViewModel)this.DataContext).EzvizConnect();
        }
        #endregion
    }
}
