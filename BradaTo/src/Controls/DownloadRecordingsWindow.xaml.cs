/*
 * Dialog for choosing channels and a time span when downloading recordings from the connected
 * device. The constructor builds one RecordingChannel per device channel and wraps them in a
 * SelectionList bound to the list box. It then seeds the view model's start and end hour, minute
 * and date, either from RecordingDateTime or, during playback, around the current play position.
 * Spinner buttons step the view model's hour and minute values, and the header checkbox selects or
 * clears every item. ItemCheckBox_Unchecked recounts the selection to enable the download button
 * and to set the header to checked, unchecked or indeterminate. Downloading passes the list to
 * StartDownloads and hides the window.
 */
namespace BradaTo.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Properties;
    using System.Windows.Controls;
    using ViewModel;
    using BradaTo.Helpers;


    /// <summary>
    ///     Interaction logic for DownloadRecordings.xaml
    /// </summary>
    public partial class DownloadRecordingsWindow
    {
        /// <summary>
        /// Holds one entry per device channel, and the same objects are wrapped by theChannelList.
        /// </summary>
        public RecordingChannel[] theChannels;
        /// <summary>
        /// List index i holds the channel whose Id is i, for i from 0 to NumChannels - 1.
        /// </summary>
        private SelectionList<RecordingChannel> theChannelList;

        public DownloadRecordingsWindow(BradaToViewModel aViewModel)
        {
            InitializeComponent();
            DataContext    = aViewModel;
            PreviewKeyDown += this.HandleEsc;

            theChannels = new RecordingChannel [((BradaToViewModel)DataContext).ConnectedDevice.NumChannels];

            for (int i = 0; i < ((BradaToViewModel)DataContext).ConnectedDevice.NumChannels; i++)
            {
                // Ids are zero-based and labels one-based, so the third channel gets Id 2 and the
                // label ChannelLabel followed by " 3".
                theChannels[i] = new RecordingChannel(i, Properties.Resources.ChannelLabel + " " + (i+1) );
            }

            theChannelList = new SelectionList<RecordingChannel>(theChannels);
            ListChannels.ItemsSource = theChannelList;

            // When not playing, the span is the ten minutes after RecordingDateTime, e.g. 14:55
            // gives 14:55 to 15:05. The end date picker gets the end's own date.
            if (!((BradaToViewModel)DataContext).IsRecPlaying)
            {
                ((BradaToViewModel)DataContext).StartHour                 = ((BradaToViewModel)DataContext).RecordingDateTime.Hour;
                ((BradaToViewModel)DataContext).StartMinute               = ((BradaToViewModel)DataContext).RecordingDateTime.Minute;
                ((BradaToViewModel)DataContext).EndHour                   = (((BradaToViewModel)DataContext).RecordingDateTime + new TimeSpan(0, 10, 0)).Hour;
                ((BradaToViewModel)DataContext).EndMinute                 = (((BradaToViewModel)DataContext).RecordingDateTime + new TimeSpan(0, 10, 0)).Minute;
                ((BradaToViewModel)DataContext).StartDownloadDateTime     = ((BradaToViewModel)DataContext).RecordingDateTime;
                ((BradaToViewModel)DataContext).EndDownloadDateTime       = ((BradaToViewModel)DataContext).RecordingDateTime + new TimeSpan(0, 10, 0);
            }
            else
            {
                // The current playback time is RecordingDateTime plus an offset built from the
                // track position.
                DateTime currentTime = default(DateTime);

                // TrackPosition is split into the hours and minutes fields of the TimeSpan, and
                // TrackSecondPosition supplies the seconds. For example, TrackPosition 75 with
                // TrackSecondPosition 20 gives an offset of 1 h 15 min 20 s.
                int trackPos = ((BradaToViewModel)DataContext).TrackPosition / 60;
                int trackPosSec = ((BradaToViewModel)DataContext).TrackPosition % 60;
                int trackSecondPos = ((BradaToViewModel)DataContext).TrackSecondPosition;
                // The span is five minutes either side of this time, so 10:03 gives 09:58 to
                // 10:08, and the start and end dates follow the shifted times across midnight.
                currentTime = ((BradaToViewModel)DataContext).RecordingDateTime + new TimeSpan(trackPos, trackPosSec, trackSecondPos);

                ((BradaToViewModel)DataContext).StartHour = (currentTime - new TimeSpan(0, 5, 0)).Hour;
                ((BradaToViewModel)DataContext).StartMinute = (currentTime - new TimeSpan(0, 5, 0)).Minute;
                ((BradaToViewModel)DataContext).EndHour = (currentTime + new TimeSpan(0, 5, 0)).Hour;
                ((BradaToViewModel)DataContext).EndMinute = (currentTime + new TimeSpan(0, 5, 0)).Minute;
                ((BradaToViewModel)DataContext).StartDownloadDateTime = currentTime - new TimeSpan(0, 5, 0);
                ((BradaToViewModel)DataContext).EndDownloadDateTime = currentTime + new TimeSpan(0, 5, 0);

                // SelectedRecordingChannel is taken as one-based here and must lie between 1 and
                // NumChannels to index the list.
                theChannelList[((BradaToViewModel)DataContext).SelectedRecordingChannel - 1].IsItemSelected = true;

                // Recomputes the button and header state for the one preselected channel:
                // indeterminate when the device has several channels, checked when it has one.
                this.ItemCheckBox_Unchecked(null, null);
            }
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Hide();
            }
        }


        /// <summary>
        /// Passes the whole selection list, with false as the first argument, to the view model and
        /// then hides the dialog.
        /// </summary>
        private void StartDownloadCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).StartDownloads(false, theChannelList);

            Hide();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.CheckAll(true);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.CheckAll(false);
        }

        /// <summary>
        /// Turning off three-state first lets a click on the header toggle only between checked and
        /// unchecked. Every item then gets the same value.
        /// </summary>
        private void CheckAll(bool aValue)
        {
            CheckBoxAllChannelsSelected.IsThreeState = false;

            for (int i = 0; i < ((BradaToViewModel)DataContext).ConnectedDevice.NumChannels; i++)
            {
                theChannelList[i].IsItemSelected = aValue;
            }
        }

        /// <summary>
        /// No range check is made here; the hour and minute values change on the view model
        /// directly.
        /// </summary>
        private void ButtonSpinnerDownHourStart_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).StartHour--;
        }

        private void ButtonSpinnerUpHourStart_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).StartHour++;
        }

        private void ButtonSpinnerDownMinutesStart_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).StartMinute--;
        }

        private void ButtonSpinnerUpMinutesStart_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).StartMinute++;
        }

        private void ButtonSpinnerDownHourEnd_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).EndHour--;
        }

        private void ButtonSpinnerUpHourEnd_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).EndHour++;
        }

        private void ButtonSpinnerDownMinutesEnd_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).EndMinute--;
        }

        private void ButtonSpinnerUpMinutesEnd_Click(object sender, RoutedEventArgs e)
        {
            ((BradaToViewModel)DataContext).EndMinute++;
        }

        /// <summary>
        /// Counts selected items by converting each bool to 0 or 1. Download is enabled for at
        /// least one selection. Some but not all, such as 2 of 4, makes the header indeterminate;
        /// all makes it checked; none makes it unchecked.
        /// </summary>
        private void ItemCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            int          channelsSelected = 0;
            for (int i = 0; i < ((BradaToViewModel)DataContext).ConnectedDevice.NumChannels; i++)
            {
                channelsSelected += Convert.ToInt32(theChannelList[i].IsItemSelected);
            }

            buttonDownload.IsEnabled = channelsSelected != 0;
            if (channelsSelected != theChannelList.Count && channelsSelected > 0)
            {
                // In this branch the count never equals Count, so three-state is always switched
                // on and the null value shows as indeterminate.
                CheckBoxAllChannelsSelected.IsThreeState = !(channelsSelected == theChannelList.Count);
                CheckBoxAllChannelsSelected.IsChecked    = null;
                return;
            }

            if (channelsSelected == theChannelList.Count)
            {
                CheckBoxAllChannelsSelected.IsThreeState = false;
                CheckBoxAllChannelsSelected.IsChecked    = true;
                return;
            }

            CheckBoxAllChannelsSelected.IsThreeState = false;
            CheckBoxAllChannelsSelected.IsChecked    = false;
        }

        /// <summary>
        /// Opens the calendar drop-down on any click on the date picker, not only on its button.
        /// </summary>
        private void CalendarStartRecording_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CalendarStartRecording.IsDropDownOpen = true;
        }

        private void CalendarEndRecording_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CalendarEndRecording.IsDropDownOpen = true;
        }
    }

    /// <summary>
    /// List item holding a zero-based channel Id and its display Name; the parameterless
    /// constructor leaves both at their defaults.
    /// </summary>
    public class RecordingChannel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public RecordingChannel()
        {
        }

        public RecordingChannel(int anId, string aName)
        {
            Id = anId;
            Name = aName;
        }
    }
}
