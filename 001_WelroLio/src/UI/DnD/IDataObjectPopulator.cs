/*
 * CanPopulate reports whether a data object can be filled; Populate fills it.
 */
using System.Windows;

namespace WelroLio.UI.DnD
{
    public interface IDataObjectPopulator
    {
        bool CanPopulate(IDataObject dataObject);
        void Populate(IDataObject dataObject);
    }
}
