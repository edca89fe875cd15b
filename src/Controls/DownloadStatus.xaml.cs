using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Interaction logic for DownloadStatus.xaml
    /// </summary>
    public partial class DownloadStatus : UserControl
    {
        public DownloadStatus()
        {
            // InitializeComponent creates the named fields from the XAML; call it before touching
            // them.
            InitializeComponent();
        }
    }
}
