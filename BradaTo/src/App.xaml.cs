namespace BradaTo
{
    using System.Windows;
    using BradaTo.View;

    /// <summary>
    /// The program; it starts with the main window.
    /// </summary>
    public partial class App
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            new MainWindow().Show();
        }
    }
}
