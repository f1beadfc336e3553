// Stands in for the United DM host program: Host.exe <data folder> <MDB|SQLite> [zh-CN|en-US] serves its data access and
// language service through IoC, loads the add-ins beside it through MEF and shows each workspace's view in a window.
using Caliburn.Micro;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using United.DM.Framework.Contract;

namespace United.DM.Host
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var application = new Application();
            var dataAccess = new DataAccess(args[0], (DatabaseInterface)Enum.Parse(typeof(DatabaseInterface), args[1]));
            var language = new Language(args.Length > 2 ? args[2] : "zh-CN");
            IoC.GetInstance = type => type == typeof(ILanguage) ? (object)language : dataAccess;
            var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "United.DM.Addin.*.dll");
            foreach (var workspace in new CompositionContainer(catalog).GetExportedValues<IWorkspace>())
            {
                var viewModelType = workspace.GetType();
                var view = (FrameworkElement)Activator.CreateInstance(viewModelType.Assembly.GetType(viewModelType.FullName.Replace("ViewModel", "View")));
                view.DataContext = workspace;
                workspace.AttachView(view);
                var cultures = new ComboBox { ItemsSource = new[] { "zh-CN", "en-US" }, SelectedItem = language.CurrentCulture };
                cultures.SelectionChanged += (sender, e) => language.ChangeCulture((string)cultures.SelectedItem);
                DockPanel.SetDock(cultures, Dock.Top);
                var window = new Window
                {
                    Content = new DockPanel { Children = { cultures, view } },
                    Icon = new BitmapImage(new Uri("pack://application:,,,/" + workspace.Icon)),
                    Width = 500,
                    Height = 200
                };
                window.SetBinding(Window.TitleProperty, new Binding("Name") { Source = workspace });
                window.ContentRendered += (sender, e) => dataAccess.RaiseAvaiableState(true);
                window.Closed += (sender, e) => dataAccess.RaiseAvaiableState(false);
                window.Show();
                workspace.IsOnShow = true;
            }
            application.Run();
        }
    }
}
