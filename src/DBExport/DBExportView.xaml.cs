/*
 * Code-behind for the export view, whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
namespace United.DM.Addin.DBExport
{
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for DBExportView.xaml
    /// </summary>
    public partial class DBExportView : UserControl
    {
        public DBExportView()
        {
            this.InitializeComponent();
        }
    }
}
