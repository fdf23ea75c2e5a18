/*
 * A condition that matches no file and is never valid: each read of IsValid stores a fixed German
 * message in ValidationIssuesText and returns false. Its Description is also fixed text that does
 * not pass through the translation lookup.
 */
using System;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class FileInAttachedUsbDriveCondition : ConditionViewModel
	{
		private bool _includeSubdirectories;

		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return "Bedingung, dass sich die Datei in einem USB-Laufwerk befindet";
			}
		}

		public bool IncludeSubdirectories
		{
			get
			{
				return this._includeSubdirectories;
			}
			set
			{
				base.SetProperty<bool>(ref this._includeSubdirectories, value, "IncludeSubdirectories");
			}
		}

		public override string ValidationIssuesText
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

		public override bool IsValid
		{
			get
			{
				// Set on every read, so the message is in place whenever the condition is shown as
				// invalid.
				ValidationIssuesText = "Diese Dateibedingung ist ungültig. Dies ist ein Relikt aus früheren Beta-Versionen. Bitte setzten Sie Einstellungen zurück.";
				return false;
			}
		}

		public override bool Matches(string filepath)
		{
			return false;
		}
    }
}
