/*
 * SelectImagesVM loads an account's media through the function it is given and wraps each item in
 * a Choice with its own check flag. Its NextCommand passes the checked items to the destination
 * page. SelectImagesView builds the page in code: a back link, a check list bound to Media, and
 * the next button. The two small subclasses fix the media type, loader and destination for
 * Facebook and Instagram.
 */
using BririRo.Facebook;
using BririRo.Helpers;
using BririRo.Instagram;
using BririRo.Models;
using BririRo.Resources.Strings;
using BririRo.Services;
using BririRo.ViewModels;

namespace BririRo.Views;

/// <summary>A social account's media, each with a check box, and a button that opens the
/// destination view with the chosen ones; none chosen is refused.</summary>
public class SelectImagesVM<T> : BaseViewModel where T : MediaItem
{
    /// <summary>
    /// Each row has its own notifying flag, so toggling one check box touches only that Choice;
    /// NextCommand reads the flags when tapped.
    /// </summary>
    public class Choice : BaseViewModel
    {
        private bool mIsSelected;
        public T Media { get; init; }
        public bool IsSelected { get => mIsSelected; set => Set(ref mIsSelected, value); }
    }

    private readonly AppPages mDestination;
    /// <summary>
    /// Starts as an empty list so the page can bind before loading ends; Load replaces the whole
    /// list, and Set raises the change.
    /// </summary>
    private List<Choice> mMedia = new List<Choice>();

    public SelectImagesVM(Func<Task<List<T>>> getMedia, AppPages destination)
    {
        mDestination = destination;
        // Loading starts from the constructor without being awaited; the task is discarded, and
        // Load catches its own failures.
        _ = Load(getMedia);
    }

    public List<Choice> Media { get => mMedia; set => Set(ref mMedia, value); }

    public Command GoBackCommand => new Command(() => App.NavigationService.NavigateToRoot());

    public Command NextCommand => new Command(async () =>
    {
        var chosen = Media.Where(choice => choice.IsSelected).Select(choice => choice.Media).ToArray();
        // Checked items keep the loaded order and reach the destination page as a T array.
        if (chosen.Length == 0)
            await CommonMethods.Alert(AppResources.SelectPhotosandVideosManually, AppResources.SelectAtLeastOne);
        else
            await App.NavigationService.NavigateTo(mDestination, chosen);
    });

    private async Task Load(Func<Task<List<T>>> getMedia)
    {
        try
        {
            // If getMedia throws, Media stays as it was, normally empty, and the error's message
            // is shown in an alert.
            Media = (await getMedia()).Select(media => new Choice { Media = media }).ToList();
        }
        catch (Exception e)
        {
            await CommonMethods.Alert(AppResources.SelectPhotosandVideosManually, e.Message);
        }
    }
}

public class SelectImagesView<T> : ContentPage where T : MediaItem
{
    public SelectImagesView(SelectImagesVM<T> viewModel)
    {
        // The title is the runtime class name, e.g. BackupFacebookSelectImagesView on the Facebook
        // page.
        Title = GetType().Name;
        BackgroundColor = Color.FromArgb("#2A2C30");
        NavigationPage.SetHasNavigationBar(this, false);
        BindingContext = viewModel;
        var back = new Label { Text = AppResources.Main, TextColor = Colors.White, Margin = new Thickness(5) };
        back.GestureRecognizers.Add(new TapGestureRecognizer { Command = viewModel.GoBackCommand });
        var list = new VerticalStackLayout { Spacing = 5 };
        // The template builds one row per item, and BindableLayout makes that item's Choice the
        // row's BindingContext, so the two bindings below resolve against it.
        BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
        {
            var check = new CheckBox();
            check.SetBinding(CheckBox.IsCheckedProperty, nameof(SelectImagesVM<T>.Choice.IsSelected));
            var name = new Label { TextColor = Colors.White, VerticalOptions = LayoutOptions.Center };
            // The label binds the media object itself, so it shows that object's text form.
            name.SetBinding(Label.TextProperty, nameof(SelectImagesVM<T>.Choice.Media));
            return new HorizontalStackLayout { check, name };
        }));
        // Resolves against the page's BindingContext, the view model, so assigning a new Media
        // list rebuilds the rows.
        list.SetBinding(BindableLayout.ItemsSourceProperty, nameof(SelectImagesVM<T>.Media));
        // The style is looked up in the application's resources; a missing key throws
        // KeyNotFoundException while the page is built.
        var next = new Button { Text = AppResources.BackupSelected, Command = viewModel.NextCommand, Style = (Style)Application.Current.Resources["MainButtonStyle"] };
        Content = new ScrollView
        {
            Content = new VerticalStackLayout
            {
                back,
                new Label { Text = AppResources.SelectPhotosandVideosManually, TextColor = Colors.White, FontSize = 18, HorizontalOptions = LayoutOptions.Center },
                list,
                next,
            },
        };
    }
}

/// <summary>
/// Creating this page also creates its view model, which starts loading at once.
/// </summary>
public class BackupFacebookSelectImagesView()
    : SelectImagesView<FacebookManager.MediaResult>(new SelectImagesVM<FacebookManager.MediaResult>(FacebookManager.GetMediaAsync, AppPages.BackupFacebookDestView));

public class BackupInstagramSelectImagesView()
    : SelectImagesView<InstagramManager.MediaResult>(new SelectImagesVM<InstagramManager.MediaResult>(InstagramManager.GetMediaAsync, AppPages.BackupInstagramDestView));
