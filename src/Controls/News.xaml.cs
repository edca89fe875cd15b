using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Interaction logic for News.xaml
    /// </summary>
    public partial class News : UserControl
    {
        public News()
        {
            // Articles stack in SPArticles, which scrolls vertically once it outgrows the control.
            InitializeComponent();
        }
    }
}
