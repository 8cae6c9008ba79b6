/*
 * Raises events when the mouse moves over the image, carrying the element, size and point, and
 * when it leaves, and when a drag is requested.
 */
using System;
using System.Windows;

namespace WelroLio.UI.Controls
{
	public interface IImageColorPickerView : Views.IModelReferencingDragControlBase
	{
		event Action<FrameworkElement, Size, Point> MouseOverImage;
		event Action MouseLeftImage;
		event Action DragRequested;
	}
}
