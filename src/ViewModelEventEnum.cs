/*
 * Two-value enum distinguishing an added view model from a removed one.
 */
namespace pccleaner
{
    public enum ViewModelEventEnum { Added, Removed }
}
