/*
 * Lists the kinds of color item; NotSet comes first, so it is the default value.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;

namespace WelroLio.Core.ItemObjects
{
    public enum ColorItemTypes
    {
        NotSet,
        Color,
        DropPlaceholder,
        WaitPlaceholder
    }
}
