using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace BririRo.CustomControls
{
    public class CountryPickerItem : ContentView
    {
        /// <summary>
        /// Both properties default to null, so the flag and name stay blank until a value is set or
        /// bound.
        /// </summary>
        public static readonly BindableProperty CountryNameProperty = BindableProperty.Create(nameof (CountryName), typeof (string), typeof (CountryPickerItem));
        public static readonly BindableProperty FlagImageSourceProperty = BindableProperty.Create(nameof (FlagImageSource), typeof (string), typeof (CountryPickerItem));

        public string CountryName
        {
            get => (string) this.GetValue(CountryPickerItem.CountryNameProperty);
            set => this.SetValue(CountryPickerItem.CountryNameProperty, (object) value);
        }

        public string FlagImageSource
        {
            get => (string) this.GetValue(CountryPickerItem.FlagImageSourceProperty);
            set => this.SetValue(CountryPickerItem.FlagImageSourceProperty, (object) value);
        }

        public CountryPickerItem()
        {
            // These bindings take this control as their source, so they read its own properties
            // whatever BindingContext it inherits. The path strings must match the property names.
            Microsoft.Maui.Controls.Image image = new Microsoft.Maui.Controls.Image();
            ((BindableObject) image).SetBinding(Microsoft.Maui.Controls.Image.SourceProperty, (BindingBase) new Binding("FlagImageSource", source: ((object) this)));
            ((VisualElement) image).HeightRequest = 25.0;
            ((VisualElement) image).WidthRequest = 25.0;
            Microsoft.Maui.Controls.Label label = new Microsoft.Maui.Controls.Label();
            ((BindableObject) label).SetBinding(Microsoft.Maui.Controls.Label.TextProperty, (BindingBase) new Binding("CountryName", source: ((object) this)));
            // The text is always white and does not follow the app theme.
            label.TextColor = Microsoft.Maui.Graphics.Color.FromRgb(byte.MaxValue, byte.MaxValue, byte.MaxValue);
            this.Content = (View) new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    (IView) image,
                    (IView) label
                }
            };
        }
    }
}
