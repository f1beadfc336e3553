// Stand-in for Caliburn.Micro (not served here): IoC, Screen and Message.Attach, with the members the add-in and the example host call.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    public static class IoC
    {
        public static Func<Type, object> GetInstance;

        public static T Get<T>()
        {
            return (T)GetInstance(typeof(T));
        }
    }

    public class Screen : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }

        public void AttachView(object view)
        {
            var element = (FrameworkElement)view;
            if (element.IsLoaded)
            {
                this.OnViewLoaded(view);
                return;
            }
            RoutedEventHandler loaded = null;
            loaded = (sender, e) =>
            {
                element.Loaded -= loaded;
                this.OnViewLoaded(view);
            };
            element.Loaded += loaded;
        }

        protected virtual void OnViewLoaded(object view)
        {
        }
    }

    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject element)
        {
            return (string)element.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject element, string value)
        {
            element.SetValue(AttachProperty, value);
        }

        /// <summary>
        /// Caliburn.Micro parses action syntax with events, parameters and guard methods. This stub
        /// only hooks a ButtonBase's Click and calls the whole value as a parameterless method on
        /// the DataContext.
        /// </summary>
        private static void OnAttachChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonBase)element;
            button.Click += (sender, args) =>
            {
                var target = button.DataContext;
                target.GetType().GetMethod((string)e.NewValue).Invoke(target, null);
            };
        }
    }
}
