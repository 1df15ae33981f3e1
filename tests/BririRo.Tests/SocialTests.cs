using BririRo.Facebook;
using BririRo.Instagram;
using BririRo.Pages;
using BririRo.Properties;
using BririRo.Services;
using BririRo.ViewModels;
using BririRo.Views;

namespace BririRo.Tests;

public class SocialTests
{
    static readonly string[] Media = ["beach.png", "dog.jpg", "sun.jpg", "party.mp4"];

    [Fact]
    public async Task FacebookSignInThenBackupEverythingToThePCFolder()
    {
        using var server = AppHost.SocialServer(out var media);
        Environment.SetEnvironmentVariable("BRIRIRO_FACEBOOK_URL", server.Url);
        var window = AppHost.Launch(null);
        Settings1.Default.FacebookAccessToken = "";
        Settings1.Default.DefaultFolder = AppHost.Folder();
        window.Dashboard().BackupFromFacebookCommand.Execute(null);
        AppHost.Eventually(() => window.CurrentPage() is BackupFacebookMainView);
        Assert.Equal("Ann Example", Settings1.Default.FacebookUserName);
        Assert.All(await FacebookManager.GetMediaAsync(), item => Assert.DoesNotContain("width=", item.Url));

        ((BackupFacebookMainVM)window.CurrentPage().BindingContext).BackupEverthingCommand.Execute(null);
        AppHost.Answer("");
        ((BackupFacebookDestVM)window.CurrentPage().BindingContext).TransferBririRoPCFolderCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("4 files were saved"));
        Assert.All(Media, name => Assert.Equal(File.ReadAllText(Path.Combine(media, name)), File.ReadAllText(Path.Combine(Settings1.Default.DefaultFolder, "Facebook", name))));
    }

    [Fact]
    public async Task ARejectedFacebookTokenIsForgottenWithTheApiError()
    {
        using var server = AppHost.SocialServer(out _);
        Environment.SetEnvironmentVariable("BRIRIRO_FACEBOOK_URL", server.Url);
        AppHost.Launch(null);
        Settings1.Default.FacebookAccessToken = "not-a-token";
        var error = await Assert.ThrowsAsync<SocialClient.ApiException>(FacebookManager.GetMediaAsync);
        Assert.Contains("Invalid OAuth access token", error.Message);
        Assert.False(FacebookManager.CheckAuthorization(false, false));
    }

    [Fact]
    public async Task SelectingNoMediaIsRefusedAndTheChosenGoToTheUsb()
    {
        using var server = AppHost.SocialServer(out _);
        Environment.SetEnvironmentVariable("BRIRIRO_FACEBOOK_URL", server.Url);
        var usb = AppHost.Folder();
        var window = AppHost.Launch(usb);
        await FacebookManager.SignInAsync(false);
        await App.NavigationService.NavigateTo(AppPages.BackupFacebookSelectImagesView, null);
        var choices = (SelectImagesVM<FacebookManager.MediaResult>)window.CurrentPage().BindingContext;
        AppHost.Eventually(() => choices.Media.Count == 4);

        AppHost.Answer("");
        choices.NextCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("Please select at least one photo or video."));
        Assert.IsType<BackupFacebookSelectImagesView>(window.CurrentPage());

        choices.Media[1].IsSelected = true;
        choices.Media[3].IsSelected = true;
        choices.NextCommand.Execute(null);
        AppHost.Eventually(() => window.CurrentPage() is BackupFacebookDestView);
        ((BackupFacebookDestVM)window.CurrentPage().BindingContext).TransferToUSBCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("2 files were saved"));
        Assert.Equal(["dog.jpg", "party.mp4"], Directory.GetFiles(Path.Combine(usb, "Facebook")).Select(Path.GetFileName).Order());
    }

    [Fact]
    public void InstagramSignInThenBackupEverythingToAPickedFolder()
    {
        using var server = AppHost.SocialServer(out var media);
        Environment.SetEnvironmentVariable("BRIRIRO_INSTAGRAM_URL", server.Url);
        var window = AppHost.Launch(null);
        Settings1.Default.InstagramAccessToken = "";
        window.Dashboard().BackupFromInstagramCommand.Execute(null);
        AppHost.Eventually(() => window.CurrentPage() is BackupInstagramMainView);
        Assert.Equal("ann_example", Settings1.Default.InstagramUserName);

        ((BackupInstagramMainVM)window.CurrentPage().BindingContext).BackupEverthingCommand.Execute(null);
        var picked = AppHost.Folder();
        AppHost.Answer(picked + "\n");
        ((BackupInstagramDestVM)window.CurrentPage().BindingContext).TransferToSelectedFolderCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("4 files were saved"));
        Assert.All(Media, name => Assert.Equal(File.ReadAllText(Path.Combine(media, name)), File.ReadAllText(Path.Combine(picked, name))));
    }
}
