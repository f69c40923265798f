/*
 * Shows one card record chosen by the shell's "id" query value and sends taps on it to other
 * pages. Setting ID writes into the view model, and OnAppearing then refreshes it. A tapped
 * attachment is downloaded to the app data folder and opened by the system. Other items, the
 * contract label, the details link and the view model's service request each navigate by shell
 * route.
 */
namespace Sheriff.Views;

using Microsoft.Maui.ApplicationModel;

using MauiTools;

using Models;

using Sheriff.ViewModels;


[QueryProperty(nameof(ID), "id")]
public partial class CardPage
{
	public CardPage()
	{
		InitializeComponent();
	}//CardPage

	/// <summary>
	/// Loads the record of the id the shell gave, as CallPage does, and shows it.
	/// </summary>
	protected override void OnAppearing()
	{
		ViewModel.Refresh();
		base.OnAppearing();
	}


	public int ID { get => this.ViewModel.ID; set => ViewModel.ID = value; }

	private async void ContractID_Tapped(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"ContractPage?id={((Label)sender).Text}");
	}//ContractID_Tapped

	private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
	{
		try
		{
			if (e.Item is Models.AttachmentSummary atch)
			{
				// When storage access is refused, nothing is saved, opened or shown.
				if (await UITools.RequestStorage(this))
				{
					var file = AttachmentPath(atch.FileName);

					using (Stream stream = ViewModel.Download(atch))
					{
						stream.Save(file);
					}//using

					await Launcher.OpenAsync(new OpenFileRequest() { File = new ReadOnlyFile(file) });
				}//if
			}
			else
				await Shell.Current.GoToAsync($"{e.Item.GetType().Name}Page" +
					$"?id={e.Item.GetType().GetProperty("ID")?.GetValue(e.Item) ?? throw new NotSupportedException()}");
		}
		catch (Exception x)
		{
			await DisplayAlert(Title, x.ExtendedMessage(), "Aceptar");
		}//catch
	}//ListView_ItemTapped

	/// <summary>
	/// Resolves fileName under the data folder, or under the current folder when none is set, and
	/// throws if the full path leaves that folder. With folder /data, "../x" resolves to /x, which
	/// lacks the prefix /data/ and is refused.
	/// </summary>
	private static string AttachmentPath(string fileName)
	{
		var folder = Path.GetFullPath(string.IsNullOrEmpty(App.DataFolder) ? "." : App.DataFolder);
		var file = Path.GetFullPath(Path.Combine(folder, fileName));
		var prefix = Path.EndsInDirectorySeparator(folder) ? folder : folder + Path.DirectorySeparatorChar;

		if (!file.StartsWith(prefix, StringComparison.Ordinal))
			throw new InvalidOperationException("Nombre de archivo no válido.");

		return file;
	}//AttachmentPath

	private async void ViewModel_RequestService(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"{nameof(Views.RequestServicePage)}?id={ViewModel.ID}");
	}//ViewModel_RequestService

	private async void Details_Tapped(object sender, EventArgs e)
	{
		await Shell.Current.GoToAsync($"DetailsPage?objType={(int)BaseObjTypes.ARIN0}&objectKey={ID}");
	}//Details_Tapped
}//class CardPage
