using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace WPFMapForms
{
    /// <summary>
    /// Lets the user select one entry from a list.
    /// </summary>
    public partial class SelectionForm : Window
    {
        private ObservableCollection<string> oList;
        /// <summary>
        /// Returns the selected file name.
        /// </summary>
        public string Selection { get; set; }

        /// <summary>
        /// Initialize the GUI and the ListBox.
        /// </summary>
        /// <param name="parent">IntPtr, parent application.</param>
        /// <param name="s">String, the path values are separated by '\n'.</param>
        public SelectionForm(System.IntPtr parent, string s)
        {
            Localization.ApplyAspenLanguageSelection();
            Selection = string.Empty;
            // SelectionList raises no change notification, so the collection must exist before
            // InitializeComponent sets up the binding.
            oList = new ObservableCollection<string>();
            InitializeComponent();

            // Makes the dialog modal to the parent.
            WindowInteropHelper helper = new WindowInteropHelper(this);
            helper.Owner = parent;
            Add(s);
            // Split always yields at least one entry, so index 0 exists and OK returns the first
            // entry if the user picks nothing.
            lstSelection.SelectedIndex = 0;
        }
        /// <summary>
        /// Split a String into the item list.
        /// </summary>
        /// <param name="s">String.</param>
        private void Add(string s)
        {
            // Each '\n' starts a new entry, so "a\nb\n" gives "a", "b" and "". A '\r' before the
            // '\n' stays at the end of its entry. A null string throws here.
            string[] parts = s.Split('\n');
            foreach (string item in parts)
            {
                oList.Add(item);
            }
        }

        /// <summary>
        /// The Item list for the ListBox.
        /// </summary>
        public ObservableCollection<string> SelectionList
        {
            get { return oList; }
        }
        /// <summary>
        /// Return the selected value from the ListBox.
        /// </summary>
        /// <param name="sender">The object the event is coming from.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // This is null if the user cleared the selection with Ctrl+click.
            Selection = (string)lstSelection.SelectedItem;
            // This throws unless the window was opened with ShowDialog.
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Do not select anything and close.
        /// </summary>
        /// <param name="sender">The object the event is coming from.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Selection keeps its initial empty string.
            DialogResult = false;
            Close();
        }
    }
}
