/*
 * Static helpers that animate a WPF element's opacity and position. FadeOut fades an element to
 * transparent and then hides it, and FadeIn shows it and fades it up. The four MoveIn methods fade
 * in while a new translate transform slides the element from an offset back to zero. Each call
 * builds its own animation objects and shares no state with other calls. In the MoveIn methods the
 * fade and slide durations are separate, so either can finish first.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SolsaVik.Libs
{
    class AnimHandler
    {
        /// <summary>
        /// Being async void, this returns to the caller as soon as the storyboard starts and cannot
        /// be awaited, so callers get no signal when the element is finally hidden.
        /// </summary>
        public static async void FadeOut(FrameworkElement element, int millisecondsDuration)
        {
            DoubleAnimation FadeOutAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsDuration),
                From = 1,
                To = 0
            };
            Storyboard.SetTarget(FadeOutAnimation, element);
            Storyboard.SetTargetProperty(
                FadeOutAnimation, new PropertyPath(FrameworkElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(FadeOutAnimation);
            // A storyboard holds its final value by default, so opacity stays at 0 after this ends
            // until another animation replaces it.
            storyboard.Begin();
            // Waits as long as the fade so hiding happens only once the element is transparent,
            // e.g. a 400 ms fade hides it at roughly 400 ms; Hidden still keeps its layout space.
            await Task.Delay(millisecondsDuration);
            element.Visibility = Visibility.Hidden;
        }

        public static void FadeIn(FrameworkElement element, int millisecondsDuration)
        {
            // Made visible first, otherwise an element left Hidden by FadeOut would animate
            // unseen.
            element.Visibility = Visibility.Visible;
            DoubleAnimation FadeInAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsDuration),
                From = 0,
                To = 1
            };
            Storyboard.SetTarget(FadeInAnimation, element);
            Storyboard.SetTargetProperty(
                FadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(FadeInAnimation);
            storyboard.Begin();
        }

        public static void MoveInFromRightAndFadeIn(FrameworkElement element, int millisecondsFade, int millisecondsMove)
        {
            element.Visibility = Visibility.Visible;
            // With no To value, opacity runs from 0 up to its non-animated value, so an element
            // whose opacity was set to 0.5 ends at 0.5 rather than 1.
            DoubleAnimation FadeInAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsFade),
                From = 0
            };
            Storyboard.SetTarget(FadeInAnimation, element);
            Storyboard.SetTargetProperty(
                FadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(FadeInAnimation);
            storyboard.Begin();

            TranslateTransform transform = new TranslateTransform();
            // Replacing RenderTransform drops any transform the element already had, and the new
            // transform starts at X 0, the value the slide returns to.
            element.RenderTransform = transform;
            // From 250 with no To: the element starts 250 units to the right and slides back to X
            // 0 over millisecondsMove.
            DoubleAnimation xanimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsMove),
                From = 250
            };
            // The slide runs on the transform itself, outside the storyboard, so the two
            // animations are timed independently; e.g. fade 200 and move 600 gives full opacity at
            // 200 ms while it keeps sliding until 600 ms.
            transform.BeginAnimation(TranslateTransform.XProperty, xanimation);
        }
        public static void MoveInFromLeftAndFadeIn(FrameworkElement element, int millisecondsFade, int millisecondsMove)
        {
            element.Visibility = Visibility.Visible;
            DoubleAnimation FadeInAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsFade),
                From = 0
            };
            Storyboard.SetTarget(FadeInAnimation, element);
            Storyboard.SetTargetProperty(
                FadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(FadeInAnimation);
            storyboard.Begin();

            TranslateTransform transform = new TranslateTransform();
            element.RenderTransform = transform;
            // Starts 50 units to the left and slides right to 0.
            DoubleAnimation xanimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsMove),
                From = -50
            };
            transform.BeginAnimation(TranslateTransform.XProperty, xanimation);
        }
        public static void MoveInFromTopAndFadeIn(FrameworkElement element, int millisecondsFade, int millisecondsMove)
        {
            element.Visibility = Visibility.Visible;
            DoubleAnimation FadeInAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsFade),
                From = 0
            };
            Storyboard.SetTarget(FadeInAnimation, element);
            Storyboard.SetTargetProperty(
                FadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(FadeInAnimation);
            storyboard.Begin();

            TranslateTransform transform = new TranslateTransform();
            element.RenderTransform = transform;
            // Negative Y is upward in WPF, so the element starts 50 units above its place and
            // drops into it.
            DoubleAnimation yanimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsMove),
                From = -50
            };
            transform.BeginAnimation(TranslateTransform.YProperty, yanimation);
        }
        public static void MoveInFromBotAndFadeIn(FrameworkElement element, int millisecondsFade, int millisecondsMove)
        {
            element.Visibility = Visibility.Visible;
            DoubleAnimation FadeInAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsFade),
                From = 0
            };
            Storyboard.SetTarget(FadeInAnimation, element);
            Storyboard.SetTargetProperty(
                FadeInAnimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(FadeInAnimation);
            storyboard.Begin();

            TranslateTransform transform = new TranslateTransform();
            element.RenderTransform = transform;
            // Positive Y starts the element 50 units below, and it rises into place.
            DoubleAnimation yanimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(millisecondsMove),
                From = 50
            };
            transform.BeginAnimation(TranslateTransform.YProperty, yanimation);
        }
    }
}
