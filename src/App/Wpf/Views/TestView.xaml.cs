/*
 * Code-behind for the test WPF window. It provides a static factory for the view session, a close
 * handler, and a handler that opens another copy of this window.
 */
using System.Windows;

namespace TestPlugin.App.Wpf.Views
{
    /// <summary>
    /// Interaction logic for TestView.xaml
    /// </summary>
    public partial class TestView : Window
    {
        #region Construction

        public TestView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Has the factory shape that ShowView takes and returns a new window on each call.
        /// </summary>
        public static Window Generator()
        {
            return new TestView();
        }

        #endregion

        #region Private methods

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            PluginContext.ViewSession.Close();
        }

        private void NextView(object sender, RoutedEventArgs e)
        {
            // Each click shows a fresh TestView in the same session.
            PluginContext.ViewSession.ShowView(Generator);
        }

        #endregion
    }
}
