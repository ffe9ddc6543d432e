/*
 * Shows its Text in a templated TextBlock and re-raises clicks on the template's inner Button as
 * its own Click event. The style is loaded once from generic.xaml into a static dictionary shared
 * by every instance. Text set before the template is applied is parked in a field, then copied
 * into the TextBlock in OnApplyTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace GarneBex.OfficeCommon.Controls
{
    public class LookupButton : Control
    {

        /// <summary>
        /// Holds Text assigned while _mainTextBlock is still null. OnApplyTemplate copies it in and
        /// then clears it.
        /// </summary>
        private string _pendingTextChange;
        private Button _mainButton;
        private TextBlock _mainTextBlock;
        private bool _textChanged;
        public static readonly DependencyProperty TextProperty =
      DependencyProperty.Register("Text", typeof(string),
      typeof(LookupButton),
      new PropertyMetadata(OnTextChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// This is a plain CLR event that passes on the inner button's own event args.
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// Themes/Generic.xaml of this assembly, loaded once.
        /// </summary>
        private static ResourceDictionary _generic;

        public LookupButton()
        {
            DefaultStyleKey = typeof(LookupButton);

            // The style is applied here rather than found through a ThemeInfo attribute: a WPF
            // attribute on the assembly keeps its other resources from loading where WPF does
            // not run.
            if (_generic == null)
                _generic = (ResourceDictionary)Application.LoadComponent(new Uri("/GarneBex.OfficeCommon;component/src/themes/generic.xaml", UriKind.Relative));
            // The style is set as a local value, so it takes precedence over any implicit style.
            Style = (Style)_generic[typeof(LookupButton)];
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain parts named MainButton (a Button) and MainTextBlock (a
            // TextBlock). A part of any other type makes these casts throw.
            _mainButton = (Button)GetTemplateChild("MainButton");
            _mainTextBlock = (TextBlock)GetTemplateChild("MainTextBlock");


            _mainButton.Click += MainButton_Click;

            // An empty string counts as no pending text, so both null and "" blank the TextBlock.
            if (!string.IsNullOrEmpty(_pendingTextChange))
            {
                _mainTextBlock.Text = _pendingTextChange;
                _pendingTextChange = string.Empty;
                _textChanged = true;
            }
            else
            {
                _mainTextBlock.Text = string.Empty;
            }
        }




        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _changedObj = d as LookupButton;
            if (_changedObj != null)
            {
                // For example, Text="Code" set in markup usually arrives before the template
                // exists, so it is parked. Later changes go straight to the TextBlock.
                if (_changedObj._mainTextBlock == null)
                {
                    _changedObj._pendingTextChange = (e.NewValue == null) ? null : (string)e.NewValue;
                }
                else
                {
                    _changedObj._mainTextBlock.Text = (e.NewValue == null) ? null : (string)e.NewValue;
                }
                // Any new Text resets this flag. Only OnApplyTemplate sets it to true, when it
                // applies parked text.
                _changedObj._textChanged = false;
            }

        }

        private void MainButton_Click(object sender, RoutedEventArgs e)
        {
            // Forwarding through this handler makes handlers of Click see the LookupButton as the
            // sender.
            RaiseButtonClickEvent(e);
        }


        private void RaiseButtonClickEvent(RoutedEventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }
    }
}
