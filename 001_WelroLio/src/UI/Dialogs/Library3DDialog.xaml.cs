namespace WelroLio.UI.Dialogs
{
	/// <summary>
	/// Interaction logic for Library3DDialog.xaml
	/// </summary>
	public partial class Library3DDialog : SkinnedToolWindow
	{
		/// <summary>
		/// Its content is a WPFCloud that shows the palette colors in 3D.
		/// </summary>
		public Library3DDialog()
		{
			InitializeComponent();
		}
	}
}
