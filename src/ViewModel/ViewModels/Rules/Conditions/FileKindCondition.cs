/*
 * A condition whose IsValid always stores a fixed German message and returns false, so Matches
 * returns false before any lookup. Past that check, ConditionString would pick one of the English
 * kind names in FileKinds. The file name would then be tested against the built-in extensions of
 * that kind.
 */
using AbDefault;
using pccleaner.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class FileKindCondition : ConditionViewModel
	{
		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return "Dateityp-Bedingung";
			}
		}

		public List<string> FileKinds
		{
			get
			{
                return new List<string>()
                {
                    "Document", "Image", "Music", "Video", "Misc"
                };
			}
		}

		public override bool Matches(string filepath)
		{
			if (!IsValid)
			{
				return false;
			}
			List<string> extensions = new List<string>();
			// A name outside the five cases leaves the list empty, so nothing matches.
			switch (ConditionString)
			{
				case "Image":
					extensions = FileExtensionHelper.IMAGES.ToList();
					break;
				case "Document":
					extensions = FileExtensionHelper.DOCUMENTS.ToList();
					break;
				case "Music":
					extensions = FileExtensionHelper.AUDIOS.ToList();
					break;
				case "Video":
					extensions = FileExtensionHelper.VIDEOS.ToList();
					break;
				case "Misc":
					extensions = FileExtensionHelper.MISCS.ToList();
					break;
			}
			string fileName = Path.GetFileName(filepath);
			foreach (string extension in extensions)
			{
				// Dots and spaces are trimmed from each extension, and the end of the name is
				// compared with case, so photo.jpg matches jpg but photo.JPG does not.
				if (fileName.EndsWith(extension.Trim(new char[] { '.' }).Trim(new char[] { ' ' })))
				{
					return true;
				}
			}
			return false;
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
				ValidationIssuesText = "Diese Dateibedingung ist ungültig. Dies ist ein Relikt aus früheren Beta-Versionen. Bitte setzten Sie Einstellungen zurück.";
				return false;
			}
		}
	}
}
