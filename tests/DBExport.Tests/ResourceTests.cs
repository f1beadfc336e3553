/*
 * Reads the DBExport add-in's source as text and checks that each resource key it looks up is
 * defined in every culture dictionary its view model names. Keys come from TryFindResource(this,
 * "...") calls in the view model and from DynamicResource references in the view. Dictionary paths
 * come from the view model's component pack URIs and are resolved under the source folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace United.DM.Addin.DBExport.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryKeyTheAddinLooksUpIsInEachCultureDictionaryBehindItsPackPaths()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            // Climbs from the test output folder to the folder that holds the solution file. If no
            // ancestor holds it, root becomes null and the loop throws.
            while (!File.Exists(Path.Combine(root.FullName, "DBExport.slnx")))
            {
                root = root.Parent;
            }
            var source = Path.Combine(root.FullName, "src", "DBExport");
            var viewModel = File.ReadAllText(Path.Combine(source, "DBExportViewModel.cs"));
            var view = File.ReadAllText(Path.Combine(source, "DBExportView.xaml"));
            var keys = Regex.Matches(viewModel, "TryFindResource\\(this, ?\"(\\w+)\"")
                .Concat(Regex.Matches(view, "DynamicResource (\\w+)"))
                .Select(match => match.Groups[1].Value)
                .Distinct()
                .ToList();
            // The fixed counts fail the test when a regex stops matching a lookup or a path, so
            // the check cannot quietly cover less.
            Assert.Equal(6, keys.Count);
            var paths = Regex.Matches(viewModel, "United\\.DM\\.Addin\\.DBExport;component/([\\w./-]+)").Select(match => match.Groups[1].Value).ToList();
            Assert.Equal(3, paths.Count);
            foreach (var path in paths)
            {
                var file = Path.Combine(source, path);
                Assert.True(File.Exists(file), file);
                // Only .xaml paths are parsed for keys; any other path only has to exist.
                if (file.EndsWith(".xaml"))
                {
                    // Takes the x:Key of each direct child of the root; a child without one yields
                    // null, which matches no key.
                    var defined = XDocument.Load(file).Root.Elements().Select(element => (string)element.Attribute(XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml")));
                    Assert.Empty(keys.Except(defined));
                }
            }
        }
    }
}
