/*
 * Every value the dependency system gives MyOffset, through SetValue, a binding or an animation,
 * is passed on to ScrollToHorizontalOffset.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Libs
{
    /// <summary>
    /// ScrollViewer with Horizontal Smooth Scroll
    /// </summary>
    public class SmoothHScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty MyOffsetProperty =
            DependencyProperty.Register(nameof(MyOffset), typeof(double), typeof(SmoothHScrollViewer), new PropertyMetadata(onChanged));

        /// <summary>
        /// The getter reports the real scroll position rather than the stored property value.
        /// Setting this CLR property scrolls directly and leaves MyOffsetProperty unchanged.
        /// </summary>
        public double MyOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { ScrollToHorizontalOffset(value); }
        }

        private static void onChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SmoothHScrollViewer)d).MyOffset = (double)e.NewValue;
        }
    }
}
