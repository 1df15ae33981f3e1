/*
 * Shows a page that picks a label for Mac Catalyst or other platforms, builds a transfer view
 * model for the target directory and starts its transfer when the page appears. When the view
 * model raises Finished, the page waits about three seconds and returns to the root page, while
 * the image button returns at once.
 */
using BririRo.ViewModels;
using System;
using Microsoft.Maui.Controls;
using System.Threading.Tasks;
using BririRo.Resources.Strings;

namespace BririRo.Windows
{
    public partial class TransferToPCPage : ContentPage
    {
        const int WindowWidth = 550;
        const int WindowHeight = 450;
        private TransferDialogVM mTransferDialogVM;

         public TransferToPCPage(string toDir)
        {
            InitializeComponent();
            if (OperatingSystem.IsMacCatalyst())
            {
                TransferLabel.Text = AppResources.TransferfromBririRotoMAC;
            }
            else
            {
                TransferLabel.Text = AppResources.TransferallfilesfromBririRotoPC;
            }
            // The same instance serves as binding context and as the field OnAppearing starts, so
            // the handled Finished event belongs to the transfer shown.
            BindingContext = mTransferDialogVM = new TransferDialogVM(toDir);
            mTransferDialogVM.Finished += MTransferDialogVM_Finished;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if(mTransferDialogVM != null)
            {
                MainThread.InvokeOnMainThreadAsync(async () =>
                {
                   await mTransferDialogVM.StartTransfer();
                });
            }
        }

        private async void MTransferDialogVM_Finished()
        {
            // One second here plus two on the dispatcher gives roughly three seconds between
            // Finished and navigation.
            await Task.Delay(1000);
            Dispatcher.Dispatch(async () =>
            {
                await Task.Delay(2000);
                App.NavigationService.NavigateToRoot();
            });
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            App.NavigationService.NavigateToRoot();
        }
    }
}
