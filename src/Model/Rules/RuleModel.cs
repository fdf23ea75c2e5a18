using System;
using System.Collections.Generic;
using pccleaner.Model.Enums;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;

namespace pccleaner.Model.Rules
{
    /// <summary>
    /// Serializable holder for a rule; a new instance starts active and used on the desktop icon
    /// and the watched folders.
    /// </summary>
    [Serializable]
    public class RuleModel
    {
        public string _name;
        public IconType _icon;
        public Boolean _active = true;
        public Boolean _useOnDesktopIcon = true;
        public Boolean _useOnDefaultFolders = true;
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<ConditionViewModel> _conditions = new List<ConditionViewModel>();
        public List<ActionViewModel> _actions = new List<ActionViewModel>();
    }
}
