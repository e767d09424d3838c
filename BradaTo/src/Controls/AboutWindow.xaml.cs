/*
 * Shows an about dialog, bound to the shared view model, that hides itself ten seconds after it
 * opens or when Escape is pressed. Clicking the header, version or social images opens external
 * links. A one-shot threading timer and the Escape handler both go through CloseWindow, which
 * disposes the timer and then hides the window on the UI dispatcher. The Closed handler also
 * disposes the timer if it is still pending. Link failures are caught and their stack traces are
 * written to the console.
 */
namespace BradaTo.Controls
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using Properties;
    using ViewModel;

    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow
    {
        /// <summary>
        /// Null once disposed, so the null checks in CloseWindow and About_Closed dispose it at
        /// most once.
        /// </summary>
        private Timer theCloseDialogTimer;

        public AboutWindow(BradaToViewModel aViewModel)
        {
           this.InitializeComponent();
           PreviewKeyDown += this.HandleEsc;
           DataContext    = aViewModel;
           // A due time of 10000 ms with period Timeout.Infinite makes the callback run once, ten
           // seconds after construction, unless the timer is disposed first.
           theCloseDialogTimer = new Timer(this.CloseWindow, null, 10000, Timeout.Infinite);
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.CloseWindow(null);
            }
        }

        /// <summary>
        /// Reached from the UI thread through Escape or from a thread-pool thread through the
        /// timer, so the state argument is unused.
        /// </summary>
        private void CloseWindow(object state)
        {
            if(theCloseDialogTimer != null)
            {
                theCloseDialogTimer.Dispose();
                theCloseDialogTimer = null;
            }

            // Dispatcher.Invoke runs Hide on the window's own thread and blocks the timer thread
            // until it finishes; WPF windows can only be touched from the thread that created
            // them.
            Dispatcher.Invoke(() => { this.Hide(); });
        }

        private void ImageHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Hands the link to the shell, and a failure such as no registered handler is only
                // printed, not shown to the user.
                Process.Start(AppInfo.UrlToBeOpened);
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        private void labelVersionValue_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(AppInfo.UrlToBeOpened);
            }
            catch(Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        /// <summary>
        /// Disposes the timer if the window really closes before the ten seconds are up, so the
        /// callback cannot fire afterwards.
        /// </summary>
        private void About_Closed(object sender, EventArgs e)
        {
            if(theCloseDialogTimer != null)
            {
                theCloseDialogTimer.Dispose();
                theCloseDialogTimer = null;
            }
        }
        
        /// <summary>
        /// Hides the window directly and leaves the timer running, so it still calls CloseWindow
        /// later.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
        }

        private void ImageFb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(AppInfo.FacebookLink);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        private void ImageTw_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(AppInfo.TwitterLink);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        private void ImageLn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(AppInfo.LinkedinLink);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }
    }
}
