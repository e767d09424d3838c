/*
 * Connects the main window's controls to one BradaToViewModel. The device list and the buttons
 * open owned or modal windows over that view model, while the live and playback handlers call its
 * ConnectedDevice directly. The window holds at most one video handle at a time, in thePlayId, and
 * theIsPlayback tells whether that handle came from Play or from Playback. StopVideo releases the
 * handle and resets the sound, fisheye and track state; every path that starts video, changes tab,
 * changes device or closes the window calls it first. A one-second timer moves the view model's
 * track minute and second forward while a playback runs unpaused.
 */
namespace BradaTo.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using BradaTo.Controls;
    using BradaTo.Utils;
    using BradaTo.ViewModel;
    using DeviceLib;

    /// <summary>
    /// The main window: the device list, the live and playback tabs over one video area, and the
    /// buttons that open every other window.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handle value meaning no video is held. If Playback returns -1, IsRecPlaying stays false,
        /// because the check compares against this value.
        /// </summary>
        private const int NOT_PLAYING = -1;

        private readonly BradaToViewModel theViewModel;
        /// <summary>
        /// Ticks once a second, the same step TrackTimer_Tick adds to the track position. It runs
        /// only from a successful playback start until StopVideo.
        /// </summary>
        private readonly DispatcherTimer theTrackTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        /// <summary>
        /// Created on the first Delete click and reused on every later click, so the same window
        /// instance is shown each time.
        /// </summary>
        private DeleteMessageWindow theDeleteWindow;
        /// <summary>
        /// The handle of the video now shown, or NOT_PLAYING. It is passed to the stop, audio,
        /// fisheye, pause and PTZ calls.
        /// </summary>
        private int thePlayId = NOT_PLAYING;
        /// <summary>
        /// True when thePlayId came from Playback rather than Play. It picks StopPlayback over
        /// Stop, and the recorded-audio calls over the live ones.
        /// </summary>
        private bool theIsPlayback;
        /// <summary>
        /// Set only by the pause toggle and cleared when a playback starts. While it is true the
        /// timer ticks without moving the track.
        /// </summary>
        private bool theIsPaused;

        public MainWindow()
        {
            Globals.MigrateForOldVersions();
            this.theViewModel = new BradaToViewModel();
            this.InitializeComponent();
            // DataContext is set after InitializeComponent, so the XAML bindings resolve against
            // this view model once the controls exist.
            this.DataContext = this.theViewModel;
            // Only ConnectedDevice changes are acted on by this handler.
            this.theViewModel.PropertyChanged += this.ViewModelPropertyChanged;
            this.theTrackTimer.Tick += this.TrackTimer_Tick;
        }

        /// <summary> The selected channel, from 0. </summary>
        private int Channel
        {
            // An empty selection (-1) reads as channel 0, so calls made with no channel listed
            // still go to the first channel. The combo shows 1-based numbers, so item "1" is
            // channel 0.
            get { return Math.Max(0, this.ComboChannels.SelectedIndex); }
        }

        /// <summary> Lists the channels of the device connected now. </summary>
        private void ViewModelPropertyChanged(object aSender, PropertyChangedEventArgs anArgs)
        {
            if (anArgs.PropertyName == "ConnectedDevice")
            {
                // Invoke runs the update on the window's thread, the only thread allowed to touch
                // the controls, whatever thread raised the event.
                this.Dispatcher.Invoke(() =>
                {
                    // The held handle and the sound, fisheye and track state are dropped before
                    // the channel list is rebuilt for the new device.
                    this.StopVideo();
                    int theCount = this.theViewModel.ConnectedDevice == null ? 0 : this.theViewModel.ConnectedDevice.NumChannels;
                    // A device with 4 channels gives items 1, 2, 3, 4 with index 0 selected. A
                    // null device gives an empty list and index -1.
                    this.ComboChannels.ItemsSource = Enumerable.Range(1, theCount).ToList();
                    this.ComboChannels.SelectedIndex = theCount > 0 ? 0 : -1;
                });
            }
        }

        /// <summary>
        /// Shows a window modeless with this window as owner, so it stays above the main window and
        /// closes with it.
        /// </summary>
        private void ShowOwned(Window aWindow)
        {
            aWindow.Owner = this;
            aWindow.Show();
        }

        private void ListDevices_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with nothing selected, or on an item that is not a DeviceViewModel,
            // gives null, and nothing happens.
            DeviceViewModel theDevice = this.ListDevices.SelectedItem as DeviceViewModel;
            try
            {
                // The safe-code window opens only when ConnectDevice reports success.
                if (theDevice != null && this.theViewModel.ConnectDevice(theDevice))
                {
                    this.ShowOwned(new SafeCodeWindow(this.theViewModel));
                }
            }
            catch (Exception ex)
            {
                // Any exception from connecting or opening the window is only written to the
                // console, and the main window keeps running.
                Console.WriteLine(ex.StackTrace);
            }
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens modally. The flag is true here and false from the Edit button.
            new AddDeviceWindow(this.theViewModel, true) { Owner = this }.ShowDialog();
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edit and Delete act only when the view model has a ModifiedDevice set.
            if (this.theViewModel.ModifiedDevice != null)
            {
                new AddDeviceWindow(this.theViewModel, false) { Owner = this }.ShowDialog();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.theViewModel.ModifiedDevice != null)
            {
                // Built on the first click only; later clicks show the same instance again.
                this.theDeleteWindow = this.theDeleteWindow ?? new DeleteMessageWindow(this.theViewModel);
                this.ShowOwned(this.theDeleteWindow);
            }
        }

        private void ButtonFavourites_Click(object sender, RoutedEventArgs e)
        {
            this.ShowOwned(new FavouritesWindow(this.theViewModel));
        }

        private void ButtonConnectFavourites_Click(object sender, RoutedEventArgs e)
        {
            this.theViewModel.ConnectToFavourites();
        }

        private void ButtonSettings_Click(object sender, RoutedEventArgs e)
        {
            this.ShowOwned(new SettingsWindow(this.theViewModel));
        }

        private void ButtonAbout_Click(object sender, RoutedEventArgs e)
        {
            this.ShowOwned(new AboutWindow(this.theViewModel));
        }

        private void ButtonTutorial_Click(object sender, RoutedEventArgs e)
        {
            this.ShowOwned(new TutorialWindow(this.theViewModel));
        }

        /// <summary>
        /// While recording or downloading, a change of tab is asked about first; the advice window
        /// applies or undoes it.
        /// </summary>
        private void TabControlMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selections made in ComboChannels or
            // ListRecordings inside the tabs also arrive here, and the e.Source check filters them
            // out. Equal indexes also return, so setting the tab back to the view model's value
            // does not loop.
            if (e.Source != this.TabControlMode || this.TabControlMode.SelectedIndex == this.theViewModel.TabSelected)
            {
                return;
            }

            if (this.theViewModel.IsRecording || this.theViewModel.IsDownloading)
            {
                // The tab control has already switched. The advice window gets the control and the
                // event arguments so it can keep or revert that switch.
                this.ShowOwned(new ChangeTabAdviceMessageWindow(this.theViewModel, this.TabControlMode, e));
            }
            else
            {
                // Video shown on one tab does not carry over to the other: it is stopped before
                // the view model's TabSelected follows the control.
                this.StopVideo();
                this.theViewModel.TabSelected = this.TabControlMode.SelectedIndex;
            }
        }

        /// <summary> Stops the live play or the playback shown. </summary>
        private void StopVideo()
        {
            // No device call is made when nothing is held or no device is connected. The local
            // state below is reset either way.
            if (this.thePlayId != NOT_PLAYING && this.theViewModel.ConnectedDevice != null)
            {
                // The handle's origin decides the release call: playback handles go to
                // StopPlayback, live ones to Stop.
                if (this.theIsPlayback)
                {
                    this.theViewModel.ConnectedDevice.StopPlayback(this.thePlayId);
                }
                else
                {
                    this.theViewModel.ConnectedDevice.Stop(this.thePlayId);
                }
            }

            this.thePlayId = NOT_PLAYING;
            // The chained assignment clears all three boxes, because they describe the handle just
            // released.
            this.CheckBoxSound.IsChecked = this.CheckBoxSoundRec.IsChecked = this.CheckBoxFisheye.IsChecked = false;
            // Stopping the timer here leaves the track position where it was when the video ended.
            this.theTrackTimer.Stop();
            this.theViewModel.IsRecPlaying = false;
        }

        private void ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            // Releasing any earlier handle first keeps at most one video in the panel.
            this.StopVideo();
            if (this.theViewModel.ConnectedDevice != null)
            {
                this.theIsPlayback = false;
                // If Play returns -1, thePlayId equals NOT_PLAYING and the window behaves as if
                // nothing plays.
                this.thePlayId = this.theViewModel.ConnectedDevice.Play(this.VideoPanel.Handle, this.Channel, this.CheckBoxHD.IsChecked == true, true);
            }
        }

        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            this.StopVideo();
        }

        /// <summary>
        /// Turns the sound of the live play or of the playback shown on or off; before anything
        /// plays it does nothing.
        /// </summary>
        private void CheckBoxSound_Click(object sender, RoutedEventArgs e)
        {
            // CheckBoxSound and CheckBoxSoundRec share this handler, so the clicked box is read
            // from the sender.
            DeviceViewModel theDevice = this.theViewModel.ConnectedDevice;
            bool theIsOn = ((CheckBox)sender).IsChecked == true;
            // With no device or no handle, the box changes state but nothing is sent. StopVideo
            // clears it again on the next start or stop.
            if (theDevice == null || this.thePlayId == NOT_PLAYING)
            {
                return;
            }

            // Four cases come from two flags: playback on gives EnableAudioRec, playback off
            // DisableAudioRec, live on EnableAudio, and live off DisableAudio.
            if (this.theIsPlayback && theIsOn)
            {
                theDevice.EnableAudioRec(this.thePlayId);
            }
            else if (this.theIsPlayback)
            {
                theDevice.DisableAudioRec(this.thePlayId);
            }
            else if (theIsOn)
            {
                theDevice.EnableAudio(this.thePlayId);
            }
            else
            {
                theDevice.DisableAudio(this.thePlayId);
            }
        }

        /// <summary> Turns the fisheye correction of the live play on or off. </summary>
        private void CheckBoxFisheye_Click(object sender, RoutedEventArgs e)
        {
            // Fisheye applies only to a live handle. During playback, or with nothing playing, the
            // click just toggles the box.
            if (this.theViewModel.ConnectedDevice != null && this.thePlayId != NOT_PLAYING && !this.theIsPlayback)
            {
                this.theViewModel.ConnectedDevice.SetFisheye(this.CheckBoxFisheye.IsChecked == true, this.Channel, this.thePlayId);
            }
        }

        /// <summary> Starts the PTZ move named by the button's tag; releasing the button stops it. </summary>
        private void Ptz(object aButton, bool aStop)
        {
            DeviceViewModel theDevice = this.theViewModel.ConnectedDevice;
            if (theDevice == null)
            {
                return;
            }

            // The button's Tag must match one of these strings exactly, or nothing is sent.
            // thePlayId is passed as held, NOT_PLAYING included.
            switch ((string)((Button)aButton).Tag)
            {
                case "Up": theDevice.Up(this.Channel, aStop, this.thePlayId); break;
                case "Down": theDevice.Down(this.Channel, aStop, this.thePlayId); break;
                case "Left": theDevice.Left(this.Channel, aStop, this.thePlayId); break;
                case "Right": theDevice.Right(this.Channel, aStop, this.thePlayId); break;
                case "ZoomIn": theDevice.IncreaseZoom(this.Channel, aStop, this.thePlayId); break;
                case "ZoomOut": theDevice.DecreaseZoom(this.Channel, aStop, this.thePlayId); break;
                case "FocusIn": theDevice.FocusIn(this.Channel, aStop, this.thePlayId); break;
                case "FocusOut": theDevice.FocusOut(this.Channel, aStop, this.thePlayId); break;
            }
        }

        private void Ptz_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing starts the move (aStop false) and releasing stops it (aStop true), so the
            // move lasts as long as the button is held down.
            this.Ptz(sender, false);
        }

        private void Ptz_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Ptz(sender, true);
        }

        private void ButtonPreset_Click(object sender, RoutedEventArgs e)
        {
            this.theViewModel.ConnectedDevice?.ResetPosition(this.Channel, this.thePlayId);
        }

        private void ButtonSnapshot_Click(object sender, RoutedEventArgs e)
        {
            DeviceViewModel theDevice = this.theViewModel.ConnectedDevice;
            // The file name is built from the picture folder, the device and the 0-based channel
            // before the snapshot is asked for.
            theDevice?.GetSnapshot(this.Channel, BradaToViewModel.FileName(this.theViewModel.PictureDefaultFolder, theDevice, this.Channel));
        }

        private void ButtonRecord_Click(object sender, RoutedEventArgs e)
        {
            this.theViewModel.StartRecording(this.Channel);
        }

        private void ButtonStopRecording_Click(object sender, RoutedEventArgs e)
        {
            this.theViewModel.EndRecording();
        }

        private void ButtonAddFavourite_Click(object sender, RoutedEventArgs e)
        {
            this.theViewModel.AddFavourite(this.Channel);
        }

        /// <summary> Lists the recordings of the channel on the chosen day. </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            List<Record> theRecords = new List<Record>();
            // The search covers the whole chosen day: a chosen time of 14:35 searches from that
            // midnight up to the next one.
            DateTime theDay = this.theViewModel.RecordingDateTime.Date;
            // With no device the call is skipped, and the list is replaced by an empty one.
            this.theViewModel.ConnectedDevice?.FindFileByTime(this.Channel, theDay, theDay.AddDays(1), ref theRecords);
            this.ListRecordings.ItemsSource = theRecords;
        }

        /// <summary>
        /// Plays back from the selected recording, or from the track position, to the end of the day.
        /// </summary>
        private void ButtonPlayback_Click(object sender, RoutedEventArgs e)
        {
            this.StopVideo();
            DeviceViewModel theDevice = this.theViewModel.ConnectedDevice;
            if (theDevice == null)
            {
                return;
            }

            // A selected recording overrides the track position. With none selected, the position
            // already in the view model is used.
            Record theRecord = this.ListRecordings.SelectedItem as Record;
            if (theRecord != null)
            {
                this.theViewModel.RecordingDateTime = theRecord.theStartTime.Date;
                // The start is split into minute of day and second: a recording from 09:41:17
                // gives TrackPosition 581 and TrackSecondPosition 17.
                this.theViewModel.TrackPosition = (int)theRecord.theStartTime.TimeOfDay.TotalMinutes;
                this.theViewModel.TrackSecondPosition = theRecord.theStartTime.Second;
            }

            // Rebuilt as midnight plus minutes and seconds. 581 minutes and 17 seconds give
            // 09:41:17 again, because TimeSpan folds minutes over 59 into hours.
            DateTime theStart = this.theViewModel.RecordingDateTime.Date + new TimeSpan(0, this.theViewModel.TrackPosition, this.theViewModel.TrackSecondPosition);
            this.theIsPlayback = true;
            this.theIsPaused = false;
            // Playback runs to the next midnight, so it never goes past the chosen day.
            this.thePlayId = theDevice.Playback(this.VideoPanel.Handle, this.Channel, theStart, theStart.Date.AddDays(1), this.CheckBoxHD.IsChecked == true);
            // The view model's channel is 1-based, one more than Channel.
            this.theViewModel.SelectedRecordingChannel = this.Channel + 1;
            // A -1 handle equals NOT_PLAYING, so a failed start leaves IsRecPlaying false and the
            // timer off.
            this.theViewModel.IsRecPlaying = this.thePlayId != NOT_PLAYING;
            if (this.theViewModel.IsRecPlaying)
            {
                this.theTrackTimer.Start();
            }
        }

        /// <summary> Moves the track position on, a second at a time, while playing back. </summary>
        private void TrackTimer_Tick(object sender, EventArgs e)
        {
            // At second 59 the second wraps to 0 and the minute goes up, so 581:59 becomes 582:00.
            // Ticks while paused change nothing.
            if (!this.theIsPaused && this.theViewModel.TrackSecondPosition == 59)
            {
                this.theViewModel.TrackSecondPosition = 0;
                this.theViewModel.TrackPosition++;
            }
            else if (!this.theIsPaused)
            {
                this.theViewModel.TrackSecondPosition++;
            }
        }

        private void ButtonPause_Click(object sender, RoutedEventArgs e)
        {
            // Pause applies only to a playback handle. Live play, or no play at all, ignores the
            // click.
            if (this.theIsPlayback && this.thePlayId != NOT_PLAYING)
            {
                // The flag is flipped first and the new paused state is sent, so each click
                // alternates between pause and resume.
                this.theIsPaused = !this.theIsPaused;
                this.theViewModel.ConnectedDevice.PausePlayback(this.thePlayId, this.theIsPaused);
            }
        }

        private void ButtonDownload_Click(object sender, RoutedEventArgs e)
        {
            // The download window opens only with a device connected.
            if (this.theViewModel.ConnectedDevice != null)
            {
                this.ShowOwned(new DownloadRecordingsWindow(this.theViewModel));
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Shutdown order: the shown video is released, recording is ended and downloads are
            // cancelled before the device is disconnected, so no handle outlives the session.
            this.StopVideo();
            this.theViewModel.EndRecording();
            this.theViewModel.CancelDownloadRecordings();
            this.theViewModel.ConnectedDevice?.Disconnect();
        }
    }
}
