/*
 * Lets any FrameworkElement be dragged with the mouse by setting an attached flag that hooks its
 * preview mouse events. A press records the pointer position and the element's current
 * TranslateTransform offset. Each move adds the pointer's travel to that offset, optionally locked
 * to one axis and clamped to per-element bounds. Release ends the drag and frees mouse capture.
 * The drag state lives in static fields, so all enabled elements share a single drag at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfApp.Configuration
{
    public class ControlDragExtends : DependencyObject
    {
        public enum DragDirection
        {
            /// <summary>
            /// 任意方向
            /// </summary>
            Any,
            /// <summary>
            /// 水平方向
            /// </summary>
            Horizontal,
            /// <summary>
            /// 垂直方向
            /// </summary>
            Vertical
        }
        /// <summary>
        /// Upper bound for the vertical offset, applied only in Vertical mode; the Int32.MaxValue
        /// default leaves it effectively unbounded.
        /// </summary>
        public static readonly DependencyProperty MaxYProperty =
            DependencyProperty.Register(
                "MaxY",
                typeof(int),
                typeof(ControlDragExtends),
                new PropertyMetadata(Int32.MaxValue));
        
        /// <summary>
        /// Upper bound for the horizontal offset, applied only in Horizontal mode.
        /// </summary>
        public static readonly DependencyProperty MaxXProperty =
            DependencyProperty.Register(
                "MaxX",
                typeof(int),
                typeof(ControlDragExtends),
                new PropertyMetadata(Int32.MaxValue));
        
        /// <summary>
        /// Lower bound for the vertical offset in Vertical mode; the offset is a render translation
        /// from the layout position, so the default 0 stops the element from moving above where
        /// layout placed it.
        /// </summary>
        public static readonly DependencyProperty MinYProperty =
            DependencyProperty.Register(
                "MinY",
                typeof(int),
                typeof(ControlDragExtends),
                new PropertyMetadata(0));

        /// <summary>
        /// Lower bound for the horizontal offset in Horizontal mode; with the default 0 the element
        /// cannot move left of its layout position.
        /// </summary>
        public static readonly DependencyProperty MinXProperty =
            DependencyProperty.Register(
                "MinX",
                typeof(int),
                typeof(ControlDragExtends),
                new PropertyMetadata(0));
        
        /// <summary>
        /// Axis lock for the drag; Any moves freely and ignores all four bounds.
        /// </summary>
        public static readonly DependencyProperty DragDirectionProperty =
            DependencyProperty.Register(
                "DragDirection",
                typeof(DragDirection),
                typeof(ControlDragExtends),
                new PropertyMetadata(DragDirection.Any));
        
        public static readonly DependencyProperty EnableDragMoveProperty =
            DependencyProperty.RegisterAttached(
                "EnableDragMove",
                typeof(bool),
                typeof(ControlDragExtends),
                new PropertyMetadata(
                    false,
                    OnEnableDragMove));
        /// <summary>
        /// Shared drag state: the press flag, the pointer position at the press, and the transform
        /// offset at the press, which every move is measured against.
        /// </summary>
        private static bool _isMouseDown = false;
        private static Point _mouseDownPosition;
        private static Point _mouseDownControlPosition;

        public static int GetMaxX(DependencyObject obj)
        {
            return (int)obj.GetValue(MaxXProperty);
        }

        public static void SetMaxX(DependencyObject obj, int value)
        {
            obj.SetValue(MaxXProperty, value);
        }

        public static int GetMaxY(DependencyObject obj)
        {
            return (int)obj.GetValue(MaxYProperty);
        }

        public static void SetMaxY(DependencyObject obj, int value)
        {
            obj.SetValue(MaxYProperty, value);
        }

        public static int GetMinX(DependencyObject obj)
        {
            return (int)obj.GetValue(MinXProperty);
        }

        public static void SetMinX(DependencyObject obj, int value)
        {
            obj.SetValue(MinXProperty, value);
        }

        public static int GetMinY(DependencyObject obj)
        {
            return (int)obj.GetValue(MinYProperty);
        }

        public static void SetMinY(DependencyObject obj, int value)
        {
            obj.SetValue(MinYProperty, value);
        }

        public static DragDirection GetDragDirection(DependencyObject obj)
        {
            return (DragDirection)obj.GetValue(DragDirectionProperty);
        }

        public static void SetDragDirection(DependencyObject obj, DragDirection value)
        {
            obj.SetValue(DragDirectionProperty, value);
        }

        public static bool GetEnableDragMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableDragMoveProperty);
        }

        public static void SetEnableDragMove(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableDragMoveProperty, value);
        }

        /// <summary>
        /// Subscribes the three preview handlers when the flag becomes true; targets that are not
        /// FrameworkElements are ignored, and setting the flag to false subscribes nothing.
        /// </summary>
        private static void OnEnableDragMove(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var element = d as FrameworkElement;

                if (element == null)
                {
                    return;
                }
                bool v = (bool)e.NewValue;
                if (v)
                {
                    element.PreviewMouseDown += Element_PreviewMouseDown;
                    element.PreviewMouseMove += Element_PreviewMouseMove;
                    element.PreviewMouseUp += Element_PreviewMouseUp;
                }
            }
        }

        /// <summary>
        /// Starts a drag on any mouse button, because PreviewMouseDown is not filtered by button.
        /// </summary>
        private static void Element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            _isMouseDown = true;
            // Passing null measures the pointer against the root of the element's tree, so the
            // later difference is not affected by the element moving under the pointer.
            _mouseDownPosition = e.GetPosition(null);
            Console.WriteLine(_mouseDownPosition);
            // Dragging works through a TranslateTransform; if RenderTransform is unset or of
            // another type, it is replaced by a fresh zero translation.
            TranslateTransform transform = element.RenderTransform as TranslateTransform;

            if (transform == null)
            {
                transform = new TranslateTransform();
                element.RenderTransform = transform;
            }

            // Snapshot of the offset at the press; each move adds the total pointer travel to it
            // instead of accumulating per-move deltas.
            _mouseDownControlPosition = new Point(transform.X, transform.Y);
            // Capture keeps move and up events arriving while the pointer is outside the element,
            // so a fast drag does not stop partway.
            element.CaptureMouse();
        }

        private static void Element_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            
            if (ControlDragExtends._isMouseDown)
            {
                FrameworkElement element = sender as FrameworkElement;

                if (element == null)
                {
                    return;
                }

                TranslateTransform transform = element.RenderTransform as TranslateTransform;

                if (transform == null)
                {
                    return;
                }

                // Example: a press at (100, 50) with the offset at (10, 0), followed by a move to
                // (130, 70), gives a travel of (30, 20), so left = 40 and top = 20.
                Vector offset = e.GetPosition(null) - ControlDragExtends._mouseDownPosition;

                double left = ControlDragExtends._mouseDownControlPosition.X + offset.X;
                double top = ControlDragExtends._mouseDownControlPosition.Y + offset.Y;

                // Continuing the example in Horizontal mode with MaxX 35: left is clamped to 35,
                // and top is reset to the current Y, so the element slides only sideways.
                switch (ControlDragExtends.GetDragDirection(element))
                {
                    case DragDirection.Horizontal:
                        left = Math.Max(ControlDragExtends.GetMinX(element), left);
                        left = Math.Min(ControlDragExtends.GetMaxX(element), left);
                        top = transform.Y;
                        break;
                    case DragDirection.Vertical:
                        top = Math.Max(ControlDragExtends.GetMinY(element), top);
                        top = Math.Min(ControlDragExtends.GetMaxY(element), top);
                        left = transform.X;
                        break;
                    case DragDirection.Any:
                        // 不做处理  
                        break;
                }

                transform.X = left;
                transform.Y = top;
            }
        }

        /// <summary>
        /// Clears the shared press flag, which ends the drag for every element, and releases the
        /// capture taken on press.
        /// </summary>
        private static void Element_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            ControlDragExtends._isMouseDown = false;
            element.ReleaseMouseCapture();
        }
    }

}
