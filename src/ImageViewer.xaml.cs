using System.Windows;
using System.Windows.Media.Imaging;

namespace WPFMapForms
{
    /// <summary>
    /// Shows a picture whole, titled with its name.
    /// </summary>
    public partial class ImageViewer : Window
    {
        /// <summary>
        /// Initialize the GUI with the picture.
        /// </summary>
        /// <param name="imgName">String, the picture's name used as the title.</param>
        /// <param name="bi">BitmapImage, the picture.</param>
        public ImageViewer(string imgName, BitmapImage bi)
        {
            Localization.ApplyAspenLanguageSelection();
            InitializeComponent();
            Title = imgName;
            imgView.Source = bi;
        }
    }
}
