/*
 * Selects files by where they lie relative to the folder named in ConditionString. IsValid
 * requires that string to name an existing directory and otherwise stores a translated message.
 * Through IAddsFileOperations the condition can also turn the folder's files into file operations,
 * recursively or not depending on IncludeSubdirectories. Matches tests a single path against the
 * same folder.
 */
using AbDefault;
using pccleaner.Helper;
using pccleaner.Model.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class FileInFolderCondition : ConditionViewModel, IAddsFileOperations
	{
		private bool _includeSubdirectories;

		private bool _ignoreDefaultFolders;

		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.FileInFolderDescription");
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

		public bool IgnoreDefaultFolders
		{
			get
			{
				return this._ignoreDefaultFolders;
			}
			set
			{
				base.SetProperty<bool>(ref this._ignoreDefaultFolders, value, "IgnoreDefaultFolders");
			}
		}

		public List<FileOperationViewModel> AdditionalFileOperations(bool allowDeletes)
		{
            List<FileOperationViewModel> result = new List<FileOperationViewModel>();
			if (!IsValid)
			{
				return result;
			}
			// Operations are produced only when IgnoreDefaultFolders is set; otherwise the list
			// stays empty even for a valid folder.
			if (_ignoreDefaultFolders)
			{
				if (_includeSubdirectories)
				{
					// FastDirectoryEnumerator walks every level here, while the other branch reads
					// only the files lying directly in the folder.
					var newFileOps = FileOperationViewModel.CreateFileOperations(FastDirectoryEnumerator.EnumerateFiles(ConditionString, "*", SearchOption.AllDirectories), allowDeletes);
					result.AddRange(newFileOps);
				}
				else
				{
					result = FileOperationViewModel.CreateFileOperations(Directory.GetFiles(ConditionString, "*", SearchOption.TopDirectoryOnly).ToList(), allowDeletes);
				}
			}
			return result;
		}

		public override bool IsValid
		{
			get
			{
				if (string.IsNullOrWhiteSpace(ConditionString) || !Directory.Exists(ConditionString))
				{
					ValidationIssuesText = AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.FileInFolderValidation");
					return false;
				}
				return true;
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

		public override bool Matches(string filepath)
		{
			if (string.IsNullOrWhiteSpace(filepath))
			{
				return false;
			}
			// With subfolders, any path below the folder matches, case-insensitively; the separator
			// after the folder keeps "C:\Temp2" out of "C:\Temp".
			if (IncludeSubdirectories)
			{
				// This is a Contains test, not a prefix test, so the folder text may occur
				// anywhere in the path; a file lying directly in the folder also matches.
				if (filepath.ToLowerInvariant().Contains(ConditionString.TrimEnd(Path.DirectorySeparatorChar).ToLowerInvariant() + Path.DirectorySeparatorChar))
				{
					return true;
				}
			}
			else
			{
				FileInfo fi = new FileInfo(filepath);
				// The file's parent directory must equal ConditionString, ignoring case, so
				// C:\Temp\a.txt matches C:\Temp but not C:\Temp\ written with a trailing
				// separator.
				if (fi.Directory.FullName.ToLowerInvariant() == ConditionString.ToLowerInvariant())
				{
					return true;
				}
			}
			return false;
		}
    }
}
