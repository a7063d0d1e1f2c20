// Stands in for the ColorPicker library's ColorPicker control (the library is not served here).
// Written from the callers (the property dialogs in DSP.View): SelectedColor is set from code and
// read back through SelectedColorChanged; LastSelectedColorChanged tells when the user ends a pick;
// ThemeApplied tells when the control is shown. The colour is chosen with four sliders (A, R, G, B).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ColorPicker
{
    public class ColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        public static readonly RoutedEvent LastSelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            "LastSelectedColorChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        private readonly Slider[] sliders = new Slider[4];
        private readonly Rectangle preview = new Rectangle { Height = 20, Stroke = Brushes.Gray };
        private bool syncing;
        private bool picked;
        private Color lastSelectedColor = Colors.Black;

        public ColorPicker()
        {
            var panel = new StackPanel();
            panel.Children.Add(preview);
            string[] names = { "A", "R", "G", "B" };
            for (int i = 0; i < sliders.Length; i++)
            {
                sliders[i] = new Slider { Minimum = 0, Maximum = 255, IsSnapToTickEnabled = true, TickFrequency = 1, ToolTip = names[i] };
                sliders[i].ValueChanged += Slider_ValueChanged;
                panel.Children.Add(sliders[i]);
            }
            // A pick ends when the mouse or key is released over the sliders.
            panel.AddHandler(Mouse.MouseUpEvent, new MouseButtonEventHandler((s, e) => EndPick()), true);
            panel.AddHandler(Keyboard.KeyUpEvent, new KeyEventHandler((s, e) => EndPick()), true);
            Content = panel;
            ShowColor(SelectedColor);
            Loaded += (s, e) => ThemeApplied?.Invoke(this, EventArgs.Empty);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color> LastSelectedColorChanged
        {
            add { AddHandler(LastSelectedColorChangedEvent, value); }
            remove { RemoveHandler(LastSelectedColorChangedEvent, value); }
        }

        public event EventHandler ThemeApplied;

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            picker.ShowColor((Color)e.NewValue);
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }

        private void ShowColor(Color color)
        {
            syncing = true;
            sliders[0].Value = color.A;
            sliders[1].Value = color.R;
            sliders[2].Value = color.G;
            sliders[3].Value = color.B;
            syncing = false;
            preview.Fill = new SolidColorBrush(color);
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            e.Handled = true;
            if (syncing)
                return;
            picked = true;
            SelectedColor = Color.FromArgb((byte)sliders[0].Value, (byte)sliders[1].Value, (byte)sliders[2].Value, (byte)sliders[3].Value);
        }

        private void EndPick()
        {
            if (!picked)
                return;
            picked = false;
            Color old = lastSelectedColor;
            lastSelectedColor = SelectedColor;
            RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(old, lastSelectedColor, LastSelectedColorChangedEvent));
        }
    }
}
