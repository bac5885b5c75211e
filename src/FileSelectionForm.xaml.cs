using System.IO;
using System.Windows;
using System.Windows.Interop;

namespace WPFMapForms
{
    /// <summary>
    /// Lets the user select one file from a folder.
    /// </summary>
    public partial class FileSelectionForm : Window
    {
        /// <summary>
        /// Returns the selected file name, without its folder.
        /// </summary>
        public string SelFile { get; set; }

        /// <summary>
        /// Initialize the GUI and list the files of the folder.
        /// </summary>
        /// <param name="parent">IntPtr, parent window.</param>
        /// <param name="strFolder">String, the folder to list.</param>
        public FileSelectionForm(System.IntPtr parent, string strFolder)
        {
            Localization.ApplyAspenLanguageSelection();
            SelFile = string.Empty;
            InitializeComponent();

            // Makes the dialog modal to the parent.
            WindowInteropHelper helper = new WindowInteropHelper(this);
            helper.Owner = parent;
            lblFolder.Content = strFolder;
            // A folder that does not exist lists no files.
            if (Directory.Exists(strFolder))
            {
                foreach (string file in Directory.GetFiles(strFolder))
                {
                    lstFiles.Items.Add(Path.GetFileName(file));
                }
            }
        }

        /// <summary>
        /// Opens the File Selection Dialog
        /// </summary>
        public bool Open()
        {
            ShowDialog();
            // Returns true only when OK set DialogResult to true. Cancel and closing the window
            // both return false.
            if (DialogResult.HasValue && DialogResult.Value == true)
                return true;
            return false;
        }

        /// <summary>
        /// Return the selected file name from the ListBox.
        /// </summary>
        /// <param name="sender">The object the event is coming from.</param>
        /// <param name="e">The RoutedEventArgs.</param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With no file chosen the dialog stays open and nothing is returned.
            if (lstFiles.SelectedItem == null)
                return;
            SelFile = (string)lstFiles.SelectedItem;
            DialogResult = true;
            Close();
        }
    }
}
