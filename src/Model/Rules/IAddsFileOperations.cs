/*
 * Internal contract: implementers return extra file operations, with deletes only if allowed.
 */
using System.Collections.Generic;
using pccleaner.ViewModel.ViewModels;

namespace pccleaner.Model.Rules
{
    interface IAddsFileOperations
    {
        List<FileOperationViewModel> AdditionalFileOperations(bool allowDeletes);
    }
}
