/*
 * Marks a profile as valid, invalid, or in the wrong color space.
 */
using System.Windows;
using WelroLio.Core.ColorObjects;
using StructureMap;

namespace WelroLio.UI.Dialogs
{
    enum ProfileState
    {
        ValidProfile,
        InvalidProfile,
        WrongColorSpace,
    }
}
