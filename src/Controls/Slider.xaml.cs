/*
 * Runs a horizontal slide carousel. A chain of one-shot timers moves SliderCurrIndex back and
 * forth across the children of SPSlides, and the left and right buttons move it by hand. Both
 * paths share that index and call MoveToSlide, which animates the scroll offset of SVSlides to the
 * chosen slide and updates the 1-based counter.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls;
using SolsaVik.Properties;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Slider.xaml 的交互逻辑
    /// </summary>
    public partial class Slider : UserControl
    {
        /// <summary>
        /// Zero-based index of the shown slide, changed by both the timer and the buttons.
        /// </summary>
        private int SliderCurrIndex = 0;
        /// <summary>
        /// True while the timer is stepping toward the last slide.
        /// </summary>
        private bool SliderForwards = true;

        public Slider()
        {
            InitializeComponent();
        }

        private void SVSlides_Loaded(object sender, RoutedEventArgs e)
        {
            SliderMin.Text = (SliderCurrIndex + 1).ToString();
            SliderMax.Text = SPSlides.Children.Count.ToString();

            // Each call makes a new timer. Its tick stops it and calls this method again, so one
            // timer is live per step and the interval is reread from settings.
            DispatcherTimer t1 = new DispatcherTimer();
            t1.Interval = TimeSpan.FromMilliseconds(Settings.Default.SliderTimeMilliseconds);
            t1.Start();

            t1.Tick += (_s, _e) => {
                t1.Stop();

                // Reverses at either end: with 3 slides the index runs 0, 1, 2, 1, 0, 1 and so on.
                if (SliderCurrIndex >= SPSlides.Children.Count - 1)
                {
                    SliderForwards = false;
                    SliderCurrIndex--;
                    MoveToSlide(SliderCurrIndex, 500);
                }
                else if (SliderCurrIndex <= 0)
                {
                    SliderForwards = true;
                    SliderCurrIndex++;
                    MoveToSlide(SliderCurrIndex, 500);
                }
                else
                {
                    if (SliderForwards)
                    {
                        SliderCurrIndex++;
                    }
                    else
                    {
                        SliderCurrIndex--;
                    }

                    MoveToSlide(SliderCurrIndex, 500);
                }

                SVSlides_Loaded(sender, e);
            };
        }

        private void SliderBtnLeft_Click(object sender, RoutedEventArgs e)
        {
            // The buttons stop at the first and last slide and do not wrap.
            if (SliderCurrIndex <= 0) return;

            SliderCurrIndex--;
            MoveToSlide(SliderCurrIndex, 500);
        }

        private void SliderBtnRight_Click(object sender, RoutedEventArgs e)
        {
            if (SliderCurrIndex >= SPSlides.Children.Count - 1) return;

            SliderCurrIndex++;
            MoveToSlide(SliderCurrIndex, 500);
        }

        public void MoveToSlide(int index, int milliseconds)
        {
            try
            {
                // Starting from the current offset lets a move begin where an unfinished animation
                // has reached.
                double currentOffset = (double)SVSlides.GetValue(Libs.SmoothHScrollViewer.MyOffsetProperty);
                double nextOffset = VisualTreeHelper.GetOffset(SPSlides.Children[index]).X;

                DoubleAnimation anim = new DoubleAnimation(currentOffset, nextOffset, new Duration(TimeSpan.FromMilliseconds(milliseconds)));
                SVSlides.BeginAnimation(Libs.SmoothHScrollViewer.MyOffsetProperty, anim);

                // The counter shows SliderCurrIndex, not the index argument.
                SliderMin.Text = (SliderCurrIndex + 1).ToString();
            }
            catch
            {
            }
        }
    }
}
