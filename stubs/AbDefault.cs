// Stand-in for the maker's AbDefault library (not served by any registry): the members this
// program calls, written from its callers. The buy/trial screen is a plain stand-in: it tells that
// the program is not purchased and unlocks nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using AbCommons.Models;
using AbLanguage;
using AbLog.Commons.Interfaces;
using pccleaner.ViewModels;

namespace AbDefault
{
    /// <summary>
    /// What the whole application shares; the start sets it before any view model is made.
    /// </summary>
    public static class AbstractApplication
    {
        public static AppInformation AppInformation { get; set; }
        public static IAbLog Log { get; set; }
        public static Language Language { get; set; }
    }
}

namespace AbDefault.ViewModel.Commands
{
    /// <summary>
    /// Brings the main window back from the tray.
    /// </summary>
    public class ShowApplicationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Window mainWindow = Application.Current.MainWindow;
            mainWindow.Show();
            mainWindow.WindowState = WindowState.Normal;
            mainWindow.Activate();
        }
    }
}

namespace AbDefault.ViewModel.ViewModels.Settings
{
    using AbCommons.Models;

    /// <summary>
    /// Base of the settings view model: holds the settings object and writes it on SaveSettings,
    /// together with the derived view model's own settings (its serializable fields of plain
    /// values) in a file beside it, which the constructor reads back.
    /// </summary>
    [Serializable]
    public abstract class SerializableSettingsViewModelBase : SerializableBaseViewModel
    {
        protected BaseSettings au;

        public AppInformation AppInformation { get; }

        protected SerializableSettingsViewModelBase(AppInformation appInformation, BaseSettings settings, IAbLog log, Language language, string userEmail)
        {
            AppInformation = appInformation;
            au = settings;
            if (ValuesPath != null && File.Exists(ValuesPath))
            {
                var values = XElement.Load(ValuesPath);
                foreach (var field in OwnFields())
                {
                    var value = values.Element(field.Name);
                    if (value != null)
                    {
                        field.SetValue(this, Convert.ChangeType(value.Value, field.FieldType, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        private string ValuesPath => au?.FilePath == null ? null : Path.ChangeExtension(au.FilePath, ".values.xml");

        private IEnumerable<FieldInfo> OwnFields()
        {
            return GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(field => !field.IsNotSerialized && (field.FieldType.IsPrimitive || field.FieldType == typeof(string)));
        }

        public void SaveSettings()
        {
            au.Save();
            if (ValuesPath != null)
            {
                new XElement("values", OwnFields().Where(field => field.GetValue(this) != null)
                    .Select(field => new XElement(field.Name, Convert.ToString(field.GetValue(this), CultureInfo.InvariantCulture)))).Save(ValuesPath);
            }
        }
    }
}

namespace AbDefault.Model.TrialScreen
{
    public class TrialScreenParameter
    {
        public string Feature1Key { get; set; }
        public Language Language { get; set; }
        public int DaysLeft { get; set; }
        public int MaxDays { get; set; }
        public AppInformation AppInformation { get; set; }
        public double Price { get; set; }
    }
}

namespace AbDefault.View.Controls.TrialScreen
{
    using AbDefault.Model.TrialScreen;

    /// <summary>
    /// Plain stand-in for the maker's buy screen: it says that this copy is not purchased and
    /// offers nothing that unlocks a feature.
    /// </summary>
    public class TrialFunctionLimitationScreenWindow : Window
    {
        public TrialFunctionLimitationScreenWindow(TrialScreenParameter parameter)
        {
            Title = parameter.AppInformation?.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var close = new Button { Content = "OK", IsCancel = true, IsDefault = true, Margin = new Thickness(0, 12, 0, 0) };
            close.Click += (sender, args) => Close();
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = $"This feature is not part of the unpaid version (price: {parameter.Price})." });
            panel.Children.Add(close);
            Content = panel;
        }
    }
}

namespace AbDefault.Model.Interfaces.ApplicationData { }
