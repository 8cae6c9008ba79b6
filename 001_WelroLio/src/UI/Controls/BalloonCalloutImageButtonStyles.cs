/*
 * Lists four display styles for a balloon callout image button.
 */
namespace WelroLio.UI.Controls
{
	public enum BalloonCalloutImageButtonStyles
	{
		Normal,
		BackButton,
		WizardButtonSmall,
		WizardButtonLarge
	}
}
