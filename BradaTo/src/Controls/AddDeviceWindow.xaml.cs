/*
 * A WPF dialog that adds a new device or edits an existing one, bound to a shared BradaToViewModel
 * that also does the work. The constructor subscribes to the view model's PropertyChanged and, for
 * an edit, opens an edit on ModifiedDevice. The save handlers check the required fields, lock the
 * form, show an animation and queue the view model's add or edit command. The view model reports
 * the outcome through property names such as "NewDeviceAdded" or "EditDeviceFailed", which close
 * the window at once or after a three-second timer. Closing unsubscribes and runs the view model's
 * cancel command for the edit or the add.
 */
using BradaTo.ViewModel;
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace BradaTo.Controls
{
    /// <summary>
    /// Interaction logic for AddDeviceWindow.xaml
    /// </summary>
    public partial class AddDeviceWindow : Window
    {
        /// <summary>
        /// Holds the one-shot close timer started after a failure; the timer callback and a key
        /// press each take it with Interlocked.Exchange, and whichever does so first disposes it.
        /// </summary>
        private System.Threading.Timer theCloseWindowAsyncTimer = null;

        public AddDeviceWindow(BradaToViewModel aViewModel, bool aNewDevice)
        {
            InitializeComponent();

            // The matching unsubscribe is in AddDevice_Closed, so notifications stop reaching this
            // window once it has closed.
            aViewModel.PropertyChanged += ViewModelPropertyChanged;

            DataContext = aViewModel;

            // An existing device gets an edit opened by BeginEdit, which is settled by EndEdit on
            // an edit outcome or by CancelEdit on Escape, and AddDeviceType copies its connection
            // type; a new device starts with AddDeviceType -1.
            if(!aNewDevice)
            {
                (DataContext as BradaToViewModel).ModifiedDevice.BeginEdit();
                (DataContext as BradaToViewModel).AddDeviceType = (DataContext as BradaToViewModel).ModifiedDevice.ConnectionType;
            }
            else
            {
                (DataContext as BradaToViewModel).AddDeviceType = -1;
            }

            // PreviewKeyDown tunnels down from the window, so HandleEsc sees each key before the
            // focused text box does.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
        }


        /// <summary>
        /// Each close goes through Dispatcher.Invoke so it runs on the window's thread, whichever
        /// thread raised the notification.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "NewDeviceAdded")
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            }
            else if (args.PropertyName == "NewDeviceFailed" ||
                     args.PropertyName == "EditDeviceFailed")
            {
                // A failure keeps the window open for 3000 ms, and a period of -1 makes the timer
                // fire only once, in CloseWindowAsync.
                theCloseWindowAsyncTimer = new System.Threading.Timer(CloseWindowAsync, null, 3000, -1);
            }            
            else if (args.PropertyName == "EditDeviceAdded")
            {
                // On a successful edit, the edit on ModifiedDevice is ended inside the same
                // dispatcher call that closes the window.
                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                    (DataContext as BradaToViewModel).ModifiedDevice.EndEdit();
                });
            }
            else if(args.PropertyName == "EditConnectedDeviceFailed")
            {
                this.Dispatcher.Invoke(() =>
                {
                    (DataContext as BradaToViewModel).ModifiedDevice.EndEdit();
                    this.Close();
                });
            }
            else if(args.PropertyName == "EditDeviceReconnect")
            {
                // On reconnect, the edit is ended and ConnectedDevice is replaced with a
                // DeviceViewModel built from a bare object before the window closes.
                this.Dispatcher.Invoke(() =>
                {
                    (DataContext as BradaToViewModel).ModifiedDevice.EndEdit();
                    (DataContext as BradaToViewModel).ConnectedDevice = new DeviceViewModel(new object());
                    this.Close();
                });
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The timer is taken from the field in one step and disposed,
        /// so a key press at the same moment does not dispose it again.
        /// </summary>
        private void CloseWindowAsync(object aState)
        {
            System.Threading.Timer theTimer = System.Threading.Interlocked.Exchange(ref theCloseWindowAsyncTimer, null);
            if (theTimer != null)
            {
                theTimer.Dispose();
            }

            // Close must run on the window's thread, so it is marshalled through the Dispatcher;
            // Invoke blocks this pool thread until the close has run.
            this.Dispatcher.Invoke(() =>
            {
                this.Close();
            });            
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // The timer is disposed before the key is checked, so any key stops a pending failure
            // close: pressing Tab during the three-second wait leaves the window open.
            System.Threading.Timer theTimer = System.Threading.Interlocked.Exchange(ref theCloseWindowAsyncTimer, null);
            if (theTimer != null)
            {
                theTimer.Dispose();
            }

            if (e.Key == Key.Escape)
            {
                (DataContext as BradaToViewModel).ModifiedDevice.CancelEdit();
                // Escape first rolls back the edit on ModifiedDevice; Close then also raises
                // Closed, which runs AddDevice_Closed.
                this.Close();
            }
        }

        private void textboxPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input handled, which blocks it, when it contains any non-digit: "8a"
            // matches [^0-9]+ and is blocked, while "80" gets through.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
        }

        private void SaveNewDevice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // In this method isFilledIn means that the name and the IP address are both non-null
            // and non-empty.
            Boolean isFilledIn = (((DataContext as BradaToViewModel).NewDevice.FriendlyName != null) && ((DataContext as BradaToViewModel).NewDevice.FriendlyName != String.Empty) &&
                          ((DataContext as BradaToViewModel).NewDevice.IpAddress != null) && ((DataContext as BradaToViewModel).NewDevice.IpAddress != String.Empty));

            if (isFilledIn)
            {
                // isFilledIn is true in this branch, so !isFilledIn disables the name, login and
                // network parts and the save button while the add runs.
                this.LabelName.IsEnabled = !isFilledIn;
                this.GridName.IsEnabled = !isFilledIn;
                this.GroupBoxLogin.IsEnabled = !isFilledIn;
                this.GroupBoxNetwork.IsEnabled = !isFilledIn;
                this.buttonSave.IsEnabled = !isFilledIn;

                // isFilledIn is always true in this branch, so the animation is always shown here.
                BorderAnimation.Visibility = (isFilledIn) ? Visibility.Visible : Visibility.Hidden;

                // Task.Run only moves to a pool thread, and Dispatcher.Invoke brings the command
                // back to the UI thread, so the command runs after this handler has returned
                // rather than inside it.
                Task.Run(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if ((this.DataContext as BradaToViewModel).NewDeviceCommand.CanExecute(null))
                        {
                            (this.DataContext as BradaToViewModel).NewDeviceCommand.Execute(null);
                        }
                    });
                });
            }
            else
            {
                // When a required value is missing, focus goes to the first empty box in the order
                // name, IP address, port, username, and isSelected skips the later checks. These
                // checks read the text boxes, not the view-model fields that isFilledIn tested.
                Boolean isSelected = false;

                if (!isSelected && (this.textBoxName.Text == string.Empty))
                {
                    this.textBoxName.Focus();
                    isSelected = true;
                }
                if (!isSelected && (this.textboxIpAddress.Text == string.Empty))
                {
                    this.textboxIpAddress.Focus();
                    isSelected = true;
                }
                if (!isSelected && (this.textboxPort.Text == string.Empty))
                {
                    this.textboxPort.Focus();
                    isSelected = true;
                }
                if (!isSelected && (this.textboxUsername.Text == string.Empty))
                {
                    this.textboxUsername.Focus();
                    isSelected = true;
                }
            }
        }

        private void EditDevice_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // An edit also needs a non-empty Username, which the add path does not check.
            Boolean isFilledIn = (((DataContext as BradaToViewModel).ModifiedDevice.FriendlyName != null) && ((DataContext as BradaToViewModel).ModifiedDevice.FriendlyName != String.Empty) &&
                          ((DataContext as BradaToViewModel).ModifiedDevice.IpAddress != null) && ((DataContext as BradaToViewModel).ModifiedDevice.IpAddress != String.Empty) &&
                          ((DataContext as BradaToViewModel).ModifiedDevice.Username != null) && ((DataContext as BradaToViewModel).ModifiedDevice.Username != String.Empty));

            if (isFilledIn)
            {
                // These parts are set enabled here, but the whole window is disabled just below,
                // and in WPF a disabled parent disables its children too.
                this.LabelName.IsEnabled = isFilledIn;
                this.GridName.IsEnabled = isFilledIn;
                this.GroupBoxLogin.IsEnabled = isFilledIn;
                this.GroupBoxNetwork.IsEnabled = isFilledIn;
                this.buttonSave.IsEnabled = isFilledIn;

                BorderAnimation.Visibility = (isFilledIn) ? Visibility.Visible : Visibility.Hidden;

                this.IsEnabled = false;

                Task.Run(() =>
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        if ((this.DataContext as BradaToViewModel).EditDeviceCommand.CanExecute(null))
                        {
                            (this.DataContext as BradaToViewModel).EditDeviceCommand.Execute(null);
                        }
                    });
                });
            }
            else
            {
                // Same focus order as the add path: the first empty box among name, IP address,
                // port and username gets the focus.
                Boolean isSelected = false;

                if (!isSelected && (this.textBoxName.Text == string.Empty))
                {
                    this.textBoxName.Focus();
                    isSelected = true;
                }
                if (!isSelected && (this.textboxIpAddress.Text == string.Empty))
                {
                    this.textboxIpAddress.Focus();
                    isSelected = true;
                }
                if (!isSelected && (this.textboxPort.Text == string.Empty))
                {
                    this.textboxPort.Focus();
                    isSelected = true;
                }
                if (!isSelected && (this.textboxUsername.Text == string.Empty))
                {
                    this.textboxUsername.Focus();
                    isSelected = true;
                }
            }
        }

        /// <summary>
        /// Runs on every close path: success, the failure timer and Escape. After unsubscribing, it
        /// runs CancelEditDeviceCommand if that can execute, and otherwise
        /// CancelAddNewDeviceCommand.
        /// </summary>
        private void AddDevice_Closed(object sender, EventArgs e)
        {
            (DataContext as BradaToViewModel).PropertyChanged -= ViewModelPropertyChanged;

            if((DataContext as BradaToViewModel).CancelEditDeviceCommand.CanExecute(null))
            {
                (DataContext as BradaToViewModel).CancelEditDeviceCommand.Execute(null);
            }
            else
            {
                (DataContext as BradaToViewModel).CancelAddNewDeviceCommand.Execute(null);
            }
        }
    }
}
