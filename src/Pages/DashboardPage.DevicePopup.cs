/*
 * Wires the dashboard page to an injected view model and builds list cells that show a language's
 * flag and name on a blue background.
 */
using BririRo.ViewModels;

namespace BririRo.Pages;

public partial class DashboardPage : ContentPage
{
	public DashboardPage(DashboardPageViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

	private static DataTemplate CreateLanguageTemplate()
	{
		return new DataTemplate(() =>
		{
			var grid = new Grid
			{
				Background = new SolidColorBrush(Color.FromRgb(45, 146, 219))
			};

			var flag = new Image
			{
				Margin = new Thickness(10),
				HorizontalOptions = LayoutOptions.Start,
				HeightRequest = 25,
				WidthRequest = 30
			};
			// Binding paths resolve against each list item, so these names must match its
			// properties exactly.
			flag.SetBinding(Image.SourceProperty, "flagimage");
			grid.Children.Add(flag);

			var name = new Label
			{
				Margin = new Thickness(0, 0, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Colors.White,
				FontSize = 16,
				HeightRequest = 30
			};
			name.SetBinding(Label.TextProperty, "languagename");
			// The grid defines no rows or columns, so the label shares the flag's single cell: it
			// sits centered over the row while the flag stays at the start.
			grid.Children.Add(name);

			return new ViewCell { View = grid };
		});
	}
}
