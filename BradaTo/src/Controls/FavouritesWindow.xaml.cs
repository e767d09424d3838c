/*
 * Lets the user reorder, toggle and remove favourite devices shown in DataGridDevices. A left
 * mouse press stores the row under the pointer in theRowIndex and starts a move drag carrying that
 * row's FavouriteDeviceViewModel. On drop, the row under the pointer becomes the target, the item
 * is moved within the view model's theFavouriteDevices, and PurgeFavouritesCommand runs if it can.
 * Row hit-testing walks the generated row containers and checks the pointer against each row's
 * bounds. Deleting runs the same purge command and then rebuilds or clears the connected device
 * when it came from favourites.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using DeviceLib;
using System.Windows.Media.Animation;
using BradaTo.ViewModel;

namespace BradaTo.Controls
{
    /// <summary>
    /// Lógica de interacción para FavouritesWindow.xaml
    /// </summary>
    public partial class FavouritesWindow : Window
    {
        /// <summary>
        /// Row pressed when the drag began; -1 means no row was hit, and a drop then does nothing.
        /// </summary>
        private int theRowIndex = -1;
        /// <summary>
        /// Lets one hit-test take either MouseButtonEventArgs.GetPosition or
        /// DragEventArgs.GetPosition, both of which give a point relative to a given element.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        public FavouritesWindow(ViewModel.BradaToViewModel aViewModel)
        {
            InitializeComponent();

            // Set bindings
            this.DataContext = aViewModel;

            this.PreviewKeyDown += HandleEsc;
            DataGridDevices.PreviewMouseLeftButtonDown += FavouritesPreviewMouseLeftButtonDown;
            DataGridDevices.Drop += FavouritesDrop;
        }

        private void FavouritesPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            theRowIndex = GetCurrentRowIndex(e.GetPosition);
            if(theRowIndex >= 0)
            {
                DataGridDevices.SelectedIndex = theRowIndex;
                FavouriteDeviceViewModel theSelectedDevice =  DataGridDevices.Items[theRowIndex] as FavouriteDeviceViewModel;
                if (theSelectedDevice != null)
                {
                    DragDropEffects theDragDropEffects = DragDropEffects.Move;
                    // DoDragDrop blocks until the drag ends, so FavouritesDrop has already run
                    // when it returns; if the drop was accepted the dragged item is selected
                    // again.
                    if (DragDrop.DoDragDrop(DataGridDevices, theSelectedDevice, theDragDropEffects) != DragDropEffects.None)
                    {
                        DataGridDevices.SelectedItem = theSelectedDevice;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first row whose bounds hold the pointer, or -1 when none does or the
        /// containers are not generated yet.
        /// </summary>
        private int GetCurrentRowIndex(GetPosition getPosition)
        {
            int theIndex = -1;
            for(int i=0; i<DataGridDevices.Items.Count; i++)
            {
                DataGridRow theRow = GetRowItem(i);
                if(GetMouseTargetRow(theRow, getPosition))
                {
                    theIndex = i;
                    break;
                }
            }
            return theIndex;
        }
        private bool GetMouseTargetRow(Visual aTarget, GetPosition aPosition)
        {
            if (aTarget != null)
            {
                // Bounds and point are both in the row's own coordinates, so the test does not
                // depend on where the row sits in the grid.
                Rect theRect = VisualTreeHelper.GetDescendantBounds(aTarget);
                Point thePoint = aPosition((IInputElement)aTarget);
                return theRect.Contains(thePoint);
            }
            return false;
        }

        private void FavouritesDrop(object sender, DragEventArgs e)
        {
            if(theRowIndex >= 0)
            {
                int theNewIndex = GetCurrentRowIndex(e.GetPosition);
                // Dropping on the pressed row itself or outside every row changes nothing.
                if(theNewIndex >=0 && theNewIndex != theRowIndex)
                {
                    if (theNewIndex != DataGridDevices.Items.Count)
                    { 
                        // The move is a remove followed by an insert: moving from 0 to 2 in
                        // [A,B,C,D] gives [B,C,D], then [B,C,A,D]. Grid rows are taken to follow
                        // the order of theFavouriteDevices.
                        FavouriteDeviceViewModel theFavourite = ((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices[theRowIndex];

                        ((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices.RemoveAt(theRowIndex);
                        ((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices.Insert(theNewIndex, theFavourite);

                        if (((ViewModel.BradaToViewModel)this.DataContext).PurgeFavouritesCommand.CanExecute(null))
                        {
                            ((ViewModel.BradaToViewModel)this.DataContext).PurgeFavouritesCommand.Execute(null);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Containers exist only once the generator reports ContainersGenerated; before that, and
        /// for rows the grid has not realised, this returns null, which the hit-test counts as a
        /// miss.
        /// </summary>
        private DataGridRow GetRowItem(int anIndex)
        {
            if (DataGridDevices.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;
            return DataGridDevices.ItemContainerGenerator.ContainerFromIndex(anIndex) as DataGridRow;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Hide();
            }
        }


        #region Delete favourite actions
        /// <summary>
        /// After the purge, a connected device marked as a favourite is replaced by a
        /// DeviceViewModel built from the remaining favourites, or by null when none remain.
        /// </summary>
        private void DeleteFavourite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Delete from property
            if(((ViewModel.BradaToViewModel)this.DataContext).PurgeFavouritesCommand.CanExecute(null))
            {
                ((ViewModel.BradaToViewModel)this.DataContext).PurgeFavouritesCommand.Execute(null);
            }

            // Delete from device if selected
            if(((ViewModel.BradaToViewModel)this.DataContext).ConnectedDevice != null
                && ((ViewModel.BradaToViewModel)this.DataContext).ConnectedDevice.IsFavouriteDevice)
            {
                if (((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices.Count > 0)
                {
                    ((ViewModel.BradaToViewModel)this.DataContext).ConnectedDevice = new DeviceViewModel(((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices);
                }
                else
                {
                    ((ViewModel.BradaToViewModel)this.DataContext).ConnectedDevice = null;
                }
            }
                

            this.Close();
        }
        #endregion

        /// <summary>
        /// Moving the current cell to the column at display position 1 flips FavouriteUnchecked on
        /// the favourite at SelectedIndex.
        /// </summary>
        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            if (DataGridDevices.CurrentItem is FavouriteDeviceViewModel)
            {
                if (DataGridDevices.CurrentCell.Column.DisplayIndex == 1)
                {
                    ((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices[DataGridDevices.SelectedIndex].FavouriteUnchecked 
                        = !((ViewModel.BradaToViewModel)this.DataContext).theFavouriteDevices[DataGridDevices.SelectedIndex].FavouriteUnchecked;
                }
            }
        }
    }
}
