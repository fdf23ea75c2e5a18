/*
 * Base view model for rule actions: it holds a priority, the action text and a hidden flag, and
 * leaves the description, validity and the work done on a file to subclasses. Setting ActionString
 * refreshes the shortened display text and then runs CheckIsValid. CheckIsValid re-announces
 * IsValid and ValidationIssuesText, and subclasses can extend it.
 */
using AbDefault;
using pccleaner.Helper;
using pccleaner.ViewModels;


namespace pccleaner.ViewModel.ViewModels.Rules
{
    [System.Serializable]
    public abstract class ActionViewModel : SerializableBaseViewModel
    {
        private float _priority;
        private string _actionString;
        private bool _hidden;

        public abstract string Description { get; }
        public abstract bool IsValid { get; }
        
        public float Priority
        {
            get => _priority;
            set => SetProperty(ref _priority, value);
        }

        public string ActionString
        {
            get => _actionString;
            // After storing the value, this raises ShortActionString and calls CheckIsValid, so
            // bound views re-read the shortened text, validity and issues text after each edit.
            set
            {
                SetProperty(ref _actionString, value);
                InvokePropertyChanged("ShortActionString");
                CheckIsValid();
            }
        }

        public string ShortActionString
        {
            get
            {
                // Only text accepted by ShortPath.IsValidPath is shortened, with a limit of 35;
                // other text is shown unchanged.
                if (ShortPath.IsValidPath(ActionString, false))
                    return ShortPath.Shorten(ActionString, 35);
                return ActionString;
            }
            set => ActionString = value;
        }

        public bool Hidden
        {
            get => _hidden;
            set => SetProperty(ref _hidden, value);
        }

        public virtual void CheckIsValid()
        {
            InvokePropertyChanged("IsValid");
            InvokePropertyChanged("ValidationIssuesText");
        }

        public virtual string ValidationIssuesText
        {
            get { return AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.DefaultValidation"); }
        }

        public ActionViewModel()
        {
        }

        public ActionViewModel Clone()
        {
            // MemberwiseClone gives a shallow copy, so reference fields stay shared with the
            // source.
            return (ActionViewModel)MemberwiseClone();
        }

        /// <summary>
        /// The base version only writes a console line and does nothing to the file.
        /// </summary>
        public virtual void Execute(FileOperationViewModel file)
        {
            System.Console.WriteLine("Please overwrite this method with new");
        }
    }
}
