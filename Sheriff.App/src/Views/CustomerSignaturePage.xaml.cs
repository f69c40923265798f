/*
 * Handles the step before signature capture for an activity, and the shell's "id" sets the view
 * model's ActivityCode. Continue saves the contact person on a worker thread, then replaces this
 * page with CaptureSignaturePage, passing the activity code and CntctCode. Errors appear as an
 * alert, and the busy flag is cleared in every case.
 */
namespace Sheriff.Views;

using MauiControls;

using MauiTools;

using Sheriff.ViewModels;

using VmTools;

[QueryProperty(nameof(ID), "id")]
public partial class CustomerSignaturePage : ContentPage
{
	public CustomerSignaturePage()
	{
		InitializeComponent();
	}//CustomerSignaturePage

	public int ID { get => this.ViewModel.ActivityCode; set => ViewModel.ActivityCode = value; }

	private async void Continue_Click(object sender, EventArgs e)
	{
		try
		{
            ((BaseViewModel)this.ViewModel).IsWorking = true;

            await Task.Run(this.ViewModel.CreateOrUpdateContactPerson);
		
			// CntctCode is read only after the contact person call finishes, so any value that
			// call sets is the one passed on.
			await Shell.Current.GoToAsync($"../{nameof(CaptureSignaturePage)}" +
				$"?id={this.ViewModel.ActivityCode}" +
				$"&cntctPrsnId={this.ViewModel.CntctCode}");
        }
		catch (Exception x)
		{
			await DisplayAlert(Title, x.ExtendedMessage(), "Aceptar");
		}//catch
        finally 
		{
			((BaseViewModel)this.ViewModel).IsWorking = false;
		}//finally
    }//Continue_Click
}//class CustomerSignaturePage
