/*
 * Matches an existing file whose last write, in UTC, lies further back than the period named by
 * ConditionString. TimeSpans maps each translated label, a number plus a unit word, to its period,
 * and Matches uses ConditionString as the key into it. SelectedIndex is stored and saved on every
 * change, but Matches does not read it.
 */
using AbDefault;
using System;
using System.Collections.Generic;
using System.IO;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class ChangedMoreThanTimeAgoCondition : ConditionViewModel
	{
		private int _selectedIndex = 3;

		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.ChangedCondition.Description");
			}
		}

		public Dictionary<string, TimeSpan> TimeSpans
		{
            get
            {
				// Rebuilt from the current language on each read, so a ConditionString stored
				// under another language finds no key. Months and years are fixed day counts: 30,
				// 182, 365 and 730.
				return new Dictionary<string, TimeSpan>()
				{
					{ "5 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Minutes"), new TimeSpan(0, 0, 5, 0, 0)},
					{ "30 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Minutes"), new TimeSpan(0, 0, 30, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Hour"), new TimeSpan(0, 1, 0, 0, 0)},
					{ "6 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Hours"), new TimeSpan(0, 6, 0, 0, 0)},
					{ "12 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Hours"), new TimeSpan(0, 12, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Day"), new TimeSpan(1, 0, 0, 0, 0)},
					{ "3 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Days"), new TimeSpan(3, 0, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Week"), new TimeSpan(7, 0, 0, 0, 0)},
					{ "2 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Weeks"), new TimeSpan(14, 0, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Month"), new TimeSpan(30, 0, 0, 0, 0)},
					{ "6 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Months"), new TimeSpan(182, 0, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Year"), new TimeSpan(365, 0, 0, 0, 0)},
					{ "2 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Years"), new TimeSpan(730, 0, 0, 0, 0)},
				};
			}
		}

		public int SelectedIndex
		{
			get
			{
				return this._selectedIndex;
			}
			set
			{
				base.SetProperty<int>(ref this._selectedIndex, value, "SelectedIndex");
				// Each change is saved at once through the main window.
				VMContainer.Get<MainWindowViewModel>().SaveState();
			}
		}

		public override bool IsValid
		{
			get
			{
				return true;
			}
		}

		public string ValidationIssuesText
		{
			get
			{
				return this._validationIssuesText;
			}
			set
			{
				base.SetProperty<string>(ref this._validationIssuesText, value, "ValidationIssuesText");
			}
		}

		public override bool Matches(string filepath)
		{
			try
			{
				FileInfo fileInfo = new FileInfo(filepath);
				if (fileInfo.Exists)
				{
					// Strictly greater: a file last written 8 days ago matches the 1 week entry of
					// 7 days, but one written exactly 7 days ago does not. A missing key, a null
					// path or any other exception is swallowed and yields false, as does a file
					// that does not exist.
					return DateTime.UtcNow - fileInfo.LastWriteTimeUtc > TimeSpans[this.ConditionString];
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
	}
}
