/*
 * Matches an existing file by comparing its length in bytes with a chosen size. SelectedIndex
 * picks the size from FileSizes and SelectedIndexGLE picks the comparison from GLE, and both
 * setters save state at once through the main window. Matches turns the pair into one of eight
 * byte thresholds and one of three tests. A missing file, a blank path or an exception yields
 * false.
 */
using AbCommons.Commands;
using AbDefault;
using pccleaner.Model;
using pccleaner.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class FileSizeCondition : ConditionViewModel
	{
		private int _selectedIndex;

		private int _selectedIndexGLE;

		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.FileSizeDescription");
			}
		}

		public Dictionary<string, int> FileSizes
		{
			get
			{
				// Each value is the SelectedIndex case used in Matches; the sizes are binary, so
				// 512 KB is 524288 bytes, 1 MB is 1048576 and 1 GB is 1073741824.
				return new Dictionary<string, int>()
				{
					{ "0 KB", 0},
					{ "512 KB", 1 },
					{ "1 MB", 2 },
					{ "5 MB", 3 },
					{ "10 MB", 4 },
					{ "50 MB", 5 },
					{ "100 MB", 6 },
					{"1 GB", 7 }
				};
			}
		}

		public Dictionary<string, int> GLE
		{
			get
			{
				// The values 0, 1 and 2 select greater than, less than and equal to in Matches;
				// the keys are translated labels, rebuilt on each read.
				return new Dictionary<string, int>()
				{
					{ AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.FileSize.GreaterThan"), 0},
					{ AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.FileSize.LessThan"), 1},
					{ AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.FileSize.EqualTo"), 2}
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
				VMContainer.Get<MainWindowViewModel>().SaveState();
			}
		}

		public int SelectedIndexGLE
		{
			get
			{
				return this._selectedIndexGLE;
			}
			set
			{
				base.SetProperty<int>(ref this._selectedIndexGLE, value, "SelectedIndexGLE");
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

			// Any exception from reading the file, such as one for an invalid path, is swallowed
			// by the bare catch and gives false.
			try
			{
				FileInfo fileInfo = new FileInfo(filepath);
				if(fileInfo.Exists)
				{
					long filesize = fileInfo.Length;
					// Example: a 2 MB file is 2097152 bytes; with SelectedIndex 2 and
					// SelectedIndexGLE 0 it is above 1048576 and matches, while with
					// SelectedIndexGLE 1 it does not.
					switch (SelectedIndex)
					{
						// The 0 KB case has no less-than test, since a length cannot be negative:
						// less than 0 KB matches nothing, and greater than 0 KB matches every
						// non-empty file.
						case 0:
							if (filesize > 0 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize == 0 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						case 1:
							if (filesize > 524288 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 524288 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 524288 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						case 2:
							if (filesize > 1048576 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 1048576 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 1048576 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						// From here on each threshold is a multiple of 1048576: 5 MB is 5242880,
						// 10 MB is 10485760, 50 MB is 52428800 and 100 MB is 104857600.
						case 3:
							if (filesize > 5242880 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 5242880 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 5242880 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						case 4:
							if (filesize > 10485760 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 10485760 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 10485760 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						case 5:
							if (filesize > 52428800 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 52428800 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 52428800 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						case 6:
							if (filesize > 104857600 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 104857600 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 104857600 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
						case 7:
							if (filesize > 1073741824 && SelectedIndexGLE == 0)
							{
								return true;
							}
							if (filesize < 1073741824 && SelectedIndexGLE == 1)
							{
								return true;
							}
							if (filesize == 1073741824 && SelectedIndexGLE == 2)
							{
								return true;
							}
							break;
					}
					// An index outside 0 to 7, or a comparison that does not hold, ends here with
					// false.
					return false;
				}
			}
			catch
			{
			}

			return false;
		}
	}
}
