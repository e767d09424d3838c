/*
 * Six-page tutorial window bound to the shared view model. The left and right buttons move
 * theCurrentPage between 1 and 6, and ShowPage makes only the matching grid visible. Escape, the
 * Closed event and a click on the text block all call Close.
 */
namespace BradaTo.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BradaTo.ViewModel;
    using Properties;

    /// <summary>
    /// Interaction logic for TutorialWindow.xaml
    /// </summary>
    public partial class TutorialWindow
    {
        /// <summary>
        /// Kept between 1 and 6 by the buttons; it stops at either end rather than wrapping around.
        /// </summary>
        private int  theCurrentPage = 1;

        public TutorialWindow(BradaToViewModel aViewModel)
        {
            InitializeComponent();
            
            PreviewKeyDown += this.HandleEsc;
            DataContext    = aViewModel;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void Tutorial_Closed(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void TextBlock_MouseDown( object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// On page 1 the count stays at 1, and ShowPage still runs and shows page 1 again.
        /// </summary>
        private void ButtonLeft_Click(object sender, RoutedEventArgs e)
        {
            if (theCurrentPage > 1)
            {
                theCurrentPage--;
            }

            this.ShowPage();
        }

        /// <summary>
        /// The upper bound 6 matches the six grids that ShowPage handles.
        /// </summary>
        private void ButtonRight_Click(object sender, RoutedEventArgs e)
        {
            if (theCurrentPage < 6)
            {
                theCurrentPage++;
            }

            this.ShowPage();
        }

        /// <summary>
        /// Sets all six grids on each call so exactly one is Visible. Hidden keeps each grid's
        /// layout space, unlike Collapsed.
        /// </summary>
        private void ShowPage()
        {
            this.GridPage1.Visibility = (this.theCurrentPage == 1) ? Visibility.Visible : Visibility.Hidden;
            this.GridPage2.Visibility = (this.theCurrentPage == 2) ? Visibility.Visible : Visibility.Hidden;
            this.GridPage3.Visibility = (this.theCurrentPage == 3) ? Visibility.Visible : Visibility.Hidden;
            this.GridPage4.Visibility = (this.theCurrentPage == 4) ? Visibility.Visible : Visibility.Hidden;
            this.GridPage5.Visibility = (this.theCurrentPage == 5) ? Visibility.Visible : Visibility.Hidden;
            this.GridPage6.Visibility = (this.theCurrentPage == 6) ? Visibility.Visible : Visibility.Hidden;
        }

    }
}
