/*
 * Adorner that draws one element as its single visual child and moves it by an offset, showing a
 * preview under the pointer during drag and drop. Callers set the offset through UpdatePosition,
 * which asks the owning adorner layer to redo layout. GetDesiredTransform then applies the offset.
 * The size policy decides whether the preview keeps its own size or stretches to the available
 * width.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace WelroLio.UI.DnD
{
    public class DragAdorner<T> : Adorner, IDragAdorner where T : UIElement
    {
        /// <summary>
        /// Half the dragged element's render size, taken when the element is supplied.
        /// </summary>
        protected double XCenter;
        protected double YCenter;

        protected T _draggedElement;
        private double _leftOffset;
        private double _topOffset;

        public DragAdorner(UIElement dragAreaElement) : base(dragAreaElement)
        {
            // Default policy: the adorner takes only the dragged element's own desired size.
            AdornerSizePolicy = AdornerSizePolicies.UseMinimumContainerSize;
        }

        public DragAdorner(UIElement dragAreaElement, T draggedElement)
            : this(dragAreaElement)
        {
            this.XCenter = draggedElement.RenderSize.Width / 2;
            this.YCenter = draggedElement.RenderSize.Height / 2;
            this._draggedElement = draggedElement;
        }

        public T DraggedElement
        {
            get
            {
                return _draggedElement;
            }
        }

        /// <summary>
        /// When true, DragAdornerManager's end-of-drag cleanup leaves this adorner in its layer.
        /// </summary>
        public bool IsOnlyRemovedManually { get; set; }
        public AdornerSizePolicies AdornerSizePolicy { get; set; }

        public bool UpdatePosition(double leftOffset, double topOffset)
        {
            // An unchanged offset returns false and skips the layer update; DragAdornerManager
            // only re-sorts visibility on true.
            if (leftOffset == _leftOffset && topOffset == _topOffset)
            {
                return false;
            }

            this._leftOffset = leftOffset;
            this._topOffset = topOffset;
            Update();
            return true;

        }
        public void Update()
        {
            // Parent is null until the adorner has been added to a layer, in which case nothing is
            // updated.
            AdornerLayer adornerLayer = (AdornerLayer)Parent;
            if (adornerLayer != null)
            {
                adornerLayer.Update(this.AdornedElement);
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _draggedElement;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// finalSize here is the available size; e.g. with ExpandContainerWidth and 300 available
        /// for a 40-high element, the adorner asks for 300 by 40.
        /// </summary>
        protected override Size MeasureOverride(Size finalSize)
        {
            _draggedElement.Measure(finalSize);
            switch (AdornerSizePolicy)
            {
                case AdornerSizePolicies.UseMinimumContainerSize:
                    return _draggedElement.DesiredSize;
                case AdornerSizePolicies.ExpandContainerWidth:
                    return new Size(finalSize.Width, _draggedElement.DesiredSize.Height);
                default:
                    {
                        throw new ArgumentException("Undefined AdornerSizePolicy");
                    }
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            switch (AdornerSizePolicy)
            {
                case AdornerSizePolicies.UseMinimumContainerSize:
                    _draggedElement.Arrange(new Rect(_draggedElement.DesiredSize));
                    break;
                case AdornerSizePolicies.ExpandContainerWidth:
                    _draggedElement.Arrange(new Rect(finalSize));
                    break;
                default:
                    {
                        throw new ArgumentException("Undefined AdornerSizePolicy");
                    }
            }
            return finalSize;
        }

        /// <summary>
        /// Appends a translation after the base transform, so offsets (30, 12) move the preview 30
        /// right and 12 down from the adorned element's origin.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_leftOffset, _topOffset));
            return result;
        }

        #region IDragAdorner
        UIElement IDragAdorner.AdornedElement
        {
            get { return AdornedElement; }
        }

        Visibility IDragAdorner.Visibility
        {
            get { return Visibility; }
            set
            {
                Visibility = value;
            }
        }
        #endregion
    }
}
