/*
 * Base view model for rule conditions: subclasses decide whether a file path matches, describe
 * themselves and report validity, while this class holds a priority, the condition text and
 * visibility. Editing ConditionString refreshes the shortened text and runs CheckIsValid.
 * CheckIsValid notifies this condition's IsValid and issues text, then raises IsValid on every
 * rule held by the main window view model. As a result, rule validity shown in the UI follows
 * condition edits.
 */
using AbDefault;
using pccleaner.Helper;
using pccleaner.ViewModels;


namespace pccleaner.ViewModel.ViewModels.Rules
{
    [System.Serializable]
    public abstract class ConditionViewModel : SerializableBaseViewModel
    {
        private float _priority;
        private string _conditionString;

        public abstract string Description { get; }
        public abstract bool IsValid { get; }

        public abstract bool Matches(string filepath);

        public float Priority
        {
            get => _priority;
            set => SetProperty(ref _priority, value);
        }

        public string ConditionString
        {
            get => _conditionString;
            set
            {
                SetProperty(ref _conditionString, value);
                InvokePropertyChanged("ShortConditionString");
                CheckIsValid();
            }
        }

        public string ShortConditionString
        {
            get
            {
                // Only paths accepted by ShortPath.IsValidPath are shortened, with a limit of 35;
                // any other text, including conditions that are not paths, is returned as is.
                if (ShortPath.IsValidPath(ConditionString, false))
                    return ShortPath.Shorten(ConditionString, 35);
                return ConditionString;
            }
            set => ConditionString = value;
        }

        public bool Visible
        {
            get => _visible;
            set => SetProperty(ref _visible, value);
        }
        
        /// <summary>
        /// Conditions start visible until a caller sets this to false.
        /// </summary>
        private bool _visible = true;

        public virtual void CheckIsValid()
        {
            InvokePropertyChanged("IsValid");
            InvokePropertyChanged("ValidationIssuesText");
            // This needs a MainWindowViewModel to be obtainable from VMContainer.
            foreach (RuleViewModel rule in VMContainer.Get<MainWindowViewModel>().Rules)
                rule.InvokePropertyChanged("IsValid");
        }

        public virtual string ValidationIssuesText
        {
            get { return AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.DefaultValidation"); }
            set { }
        }

        public ConditionViewModel()
        {
        }

        /// <summary>
        /// Shallow copy sharing reference-type fields with the source, unless a condition copies
        /// its own.
        /// </summary>
        public virtual ConditionViewModel Clone()
        {
            return (ConditionViewModel)MemberwiseClone();
        }
    }
}
