/*
 * Control base that runs a WPF drag-and-drop from itself and tracks whether one is in progress;
 * the logger is created once per instance.
 */
using System;
using System.Windows;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Views
{
	public class ModelReferencingDragControlBase : ModelReferencingControlBase, IModelReferencingDragControlBase
	{
		#region Members
		protected readonly ILogger _logger;
		#endregion

		#region Construction
		public ModelReferencingDragControlBase()
		{
			_logger = LogWrapper.CreateLogWrapper();
		} 
		#endregion

		#region Properties
		protected bool IsDragging { get; set; } 
		#endregion

		#region Methods
		/// <summary>
		/// Blocks in DragDrop.DoDragDrop until the drag ends, with IsDragging true in the meantime,
		/// which ImageColorPickerControl checks to ignore moves. Any exception is logged and
		/// reported as DragDropEffects.None.
		/// </summary>
		public DragDropEffects StartDrag(object dragData, DragDropEffects allowedEffects)
		{
			IsDragging = true;
			DragDropEffects result;
			try
			{
				result = DragDrop.DoDragDrop(this, dragData, allowedEffects);
			}
			catch (Exception exception)
			{
				_logger.ErrorFormat("Error from dragging operation:{0}{1}", Environment.NewLine, exception);
				result = DragDropEffects.None;
			}
			IsDragging = false;
			return result;
		} 
		#endregion
	}
}
