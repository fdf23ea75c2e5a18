// MainView names this namespace in a using directive and takes nothing from it.
namespace pccleaner.Helper.AbPath { }
