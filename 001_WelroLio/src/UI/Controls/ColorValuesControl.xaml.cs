/*
 * Shows a wrapped tooltip for whichever visible Image the pointer is over inside this control,
 * using the text from the image's ListInfoItem<String> data context. OnMouseMove hit-tests the
 * pointer position. _lastImage remembers the image that got the last tooltip, so that tooltip can
 * be closed and detached when the pointer moves to another image or off every image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
	/// <summary>
	/// Interaction logic for ColorValuesControl.xaml
	/// </summary>
	public partial class ColorValuesControl
	{
		private Image _lastImage;
		
		#region Construction
		public ColorValuesControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Overrides
		protected override void OnMouseMove(MouseEventArgs e)
		{
			var mousePoint = e.GetPosition(this);
			var hitResult = VisualTreeHelper.HitTest(this, mousePoint);
			var image = hitResult.VisualHit as Image;
			if (image != null && image.IsVisible)
			{
				// The code only reacts when the pointer reaches a different image; moving within
				// the same image leaves its open tooltip alone.
				if (!ReferenceEquals(_lastImage, image))
				{
					if (_lastImage != null && _lastImage.ToolTip != null)
					{
						((ToolTip)_lastImage.ToolTip).IsOpen = false;
						_lastImage.ToolTip = null;
					}
					_lastImage = image;
					var imageInfoItem = _lastImage.DataContext as ListInfoItem<String>;
					// _lastImage is already updated at this point, so an image without this data
					// context gets no tooltip but is still tracked and cleared later.
					if (imageInfoItem == null)
					{
						return;
					}
					var toolTip = new ToolTip
					{
						Content = new TextBlock
						{
							MaxWidth = 250,
							Text = imageInfoItem.ToolTip,
							TextWrapping = TextWrapping.Wrap
						},
						IsOpen = true
					};
					_lastImage.ToolTip = toolTip;
				}
			}
			else if(_lastImage != null)
			{
				if (_lastImage.ToolTip != null)
				{
					((ToolTip)_lastImage.ToolTip).IsOpen = false;
					_lastImage.ToolTip = null;
				}
				_lastImage = null;
			}
		}
		#endregion
	}
}
