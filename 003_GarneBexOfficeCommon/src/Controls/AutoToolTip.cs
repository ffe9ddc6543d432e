using System;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    public class AutoToolTip
    {
        // Using a DependencyProperty as the backing store for Active.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ActiveProperty =
            DependencyProperty.RegisterAttached("Active", typeof(bool), typeof(AutoToolTip),
                new PropertyMetadata(false, OnAutoTooltipPropertyChanged));

        public static bool GetActive(DependencyObject obj)
        {
            return (bool) obj.GetValue(ActiveProperty);
        }

        public static void SetActive(DependencyObject obj, bool value)
        {
            obj.SetValue(ActiveProperty, value);
        }

        private static void OnAutoTooltipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;
            // Only TextBlock targets are handled; on any other element the property is stored but
            // has no effect.
            if (textBlock == null) return;
            // Turning on forces word-ellipsis trimming and computes the tooltip once before
            // listening for resizes; turning off only unsubscribes and leaves the current tooltip
            // and trimming in place.
            if (e.NewValue.Equals(true))
            {
                textBlock.TextTrimming = TextTrimming.WordEllipsis;
                ComputeAutoTooltip(textBlock);
                textBlock.SizeChanged += TextBlock_SizeChanged;
            }
            else
                textBlock.SizeChanged -= TextBlock_SizeChanged;
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ComputeAutoTooltip(sender as TextBlock);
        }

        private static void ComputeAutoTooltip(TextBlock textBlock)
        {
            // The text counts as trimmed when the rendered width plus horizontal margins is less than
            // the desired width measured without constraints; only then does the tooltip carry the
            // full text, otherwise it is cleared.
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (Math.Ceiling(textBlock.ActualWidth) + textBlock.Margin.Left + textBlock.Margin.Right <
                textBlock.DesiredSize.Width)
                ToolTipService.SetToolTip(textBlock, textBlock.Text);
            else
                ToolTipService.SetToolTip(textBlock, null);
        }
    }
}
