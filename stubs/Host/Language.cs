// Stands in for the United DM host program's language service: loads the current culture's dictionary among a view
// model's and a view's resources, and loads the new culture's dictionaries when the culture changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using United.DM.Framework.Contract;

namespace United.DM.Host
{
    public class Language : ILanguage
    {
        private readonly List<ICulturable> owners = new List<ICulturable>();
        private readonly Dictionary<FrameworkElement, string[]> views = new Dictionary<FrameworkElement, string[]>();

        public Language(string culture)
        {
            this.CurrentCulture = culture;
        }

        public string CurrentCulture { get; private set; }

        public void AddViewModelResource(ICulturable owner)
        {
            this.owners.Add(owner);
            owner.Resources = this.Load(owner.resourcesList);
        }

        public void AddViewResource(FrameworkElement view, string[] resources)
        {
            this.views[view] = resources;
            view.Resources.MergedDictionaries.Clear();
            view.Resources.MergedDictionaries.Add(this.Load(resources));
        }

        public string TryFindResource(ICulturable owner, string key)
        {
            return owner.Resources[key] as string;
        }

        public void ChangeCulture(string culture)
        {
            this.CurrentCulture = culture;
            foreach (var owner in this.owners)
            {
                owner.Resources = this.Load(owner.resourcesList);
                owner.culture_CultureChanged(culture);
            }
            foreach (var view in this.views.ToList())
            {
                this.AddViewResource(view.Key, view.Value);
            }
        }

        private ResourceDictionary Load(IEnumerable<string> resources)
        {
            var path = resources.First(resource => resource.EndsWith("." + this.CurrentCulture + ".xaml"));
            return new ResourceDictionary { Source = new Uri("pack://application:,,,/" + path) };
        }
    }
}
