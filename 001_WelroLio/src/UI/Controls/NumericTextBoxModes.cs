/*
 * Numeric text box modes; Decimal is the only one besides NotSet.
 */
namespace WelroLio.UI.Controls
{
    public enum NumericTextBoxModes
    {
        NotSet = 0,
        Decimal
    }
}
