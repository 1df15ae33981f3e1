/*
 * Shows a 25 by 25 image beside a white text label in a horizontal row. The image source is bound
 * to the view's own FlagImageSource property and the label text to its CountryName property.
 * Setting either property, directly or through a binding, updates the row.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace BririRo.CustomControls
{
    public class CountryPickerItem : ContentView
    {
        public static readonly BindableProperty CountryNameProperty = BindableProperty.Create(nameof (CountryName), typeof (string), typeof (CountryPickerItem));
        /// <summary>
        /// Kept as a string and passed to Image.Source only through the binding set up in the
        /// constructor.
        /// </summary>
        public static readonly BindableProperty FlagImageSourceProperty = BindableProperty.Create(nameof (FlagImageSource), typeof (string), typeof (CountryPickerItem));

        public string CountryName
        {
            get => (string) this.GetValue(CountryPickerItem.CountryNameProperty);
            set => this.SetValue(CountryPickerItem.CountryNameProperty, value);
        }

        public string FlagImageSource
        {
            get => (string) this.GetValue(CountryPickerItem.FlagImageSourceProperty);
            set => this.SetValue(CountryPickerItem.FlagImageSourceProperty, value);
        }

        public CountryPickerItem()
        {
            Microsoft.Maui.Controls.Image image = new Microsoft.Maui.Controls.Image();
            // source: this binds to the view itself rather than its BindingContext, so the row
            // still follows these properties whatever context a parent passes down.
            image.SetBinding(Microsoft.Maui.Controls.Image.SourceProperty, new Binding("FlagImageSource", source: this));
            image.HeightRequest = 25.0;
            image.WidthRequest = 25.0;
            Microsoft.Maui.Controls.Label label = new Microsoft.Maui.Controls.Label();
            label.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new Binding("CountryName", source: this));
            label.TextColor = Microsoft.Maui.Graphics.Colors.White;
            this.Content = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children = {
                    image,
                    label
                }
            };
        }
    }
}
