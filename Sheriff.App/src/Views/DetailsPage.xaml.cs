/*
 * Shows the records related to an object whose type and key arrive as shell query parameters;
 * these pass straight to the view model, which reloads on each appearance. Tapping a list label
 * highlights it and acts on the item it carries. A contract item opens the card page by its InsID.
 * An attachment is saved into the app data folder once storage access is granted, then handed to
 * the system launcher. Any other item opens a page named after its type, keyed by its ID property.
 */
namespace Sheriff.Views;

[QueryProperty("ObjType", "objType")]
[QueryProperty("ObjectKey", "objectKey")]
public partial class DetailsPage : ContentPage
{
   public DetailsPage()
	{
		InitializeComponent();
   }

   /// <summary>
   /// Loads the records related to the object the shell gave.
   /// </summary>
   protected override void OnAppearing()
   {
      ViewModel.Refresh();
      base.OnAppearing();
   }


   public int ObjType
   {
      get => ViewModel.ObjType;
      set => ViewModel.ObjType = value;
   }

   public int ObjectKey
   {
      get => ViewModel.ObjectKey;
      set => ViewModel.ObjectKey = value;
   }

   /// <summary>
   /// Holds the label highlighted last, so the next tap can clear it to transparent and only one
   /// row stays marked.
   /// </summary>
   Label _lastItem;
   private async void ListItem_Tapped(object sender, TappedEventArgs e)
   {
      try
      {
         if (sender is Label currentItem)
         {
            if (_lastItem != null)
               _lastItem.BackgroundColor = Colors.Transparent;

            currentItem.BackgroundColor = Color.FromArgb("#ffd07d");
            _lastItem = currentItem;

            object itemData = e.Parameter;
            if (itemData != null)
            {
               if (itemData is Models.ContractItem item)
                  Dispatcher.DispatchAsync(async () => await Shell.Current.GoToAsync(nameof(CardPage) + $"?id={item.InsID}"));
               else if (itemData is Models.AttachmentSummary atch)
               {
                  if (await MauiTools.UITools.RequestStorage(this))
                  {
                     // Throws for a file name that would leave the data folder; the catch below
                     // then only prints the message.
                     var file = GetAttachmentPath(App.DataFolder, atch.FileName);
                     Dispatcher.DispatchAsync(
                        () =>
                        {
                           using var strm = ViewModel.Download(atch);
                           TelviTix.Tools.Save(strm, file);
                        });

                     Dispatcher.DispatchAsync(
                           async () => await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(
                              new Microsoft.Maui.ApplicationModel.OpenFileRequest()
                              {
                                 File = new Microsoft.Maui.Storage.ReadOnlyFile(file)
                              }));
                  }
               }
               else
                  Dispatcher.DispatchAsync(async () => 
                     await Shell.Current.GoToAsync(
                           itemData.GetType().Name + "Page" +
                           $"?id={itemData.GetType().GetProperty("ID")?.GetValue(itemData) ?? throw new NotSupportedException()}")
                  );
            }
         }
      }
      catch (Exception ex)
      {
         System.Diagnostics.Debug.Print(ex.Message);
      }
   }

   /// <summary>
   /// Resolves both paths in full and requires the file to lie under the folder plus a trailing
   /// separator. With folder "/data", "a.pdf" gives "/data/a.pdf" and passes. "../x" resolves to
   /// "/x" and throws. An empty folder means the current directory. The separator is added so that
   /// "/data2/f" is not taken as inside "/data".
   /// </summary>
   private static string GetAttachmentPath(string folder, string fileName)
   {
      var file = Path.Combine(folder, fileName);
      var baseFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
      var prefix = Path.EndsInDirectorySeparator(baseFolder) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
      if (!Path.GetFullPath(file).StartsWith(prefix, StringComparison.Ordinal))
         throw new InvalidOperationException("Invalid attachment file name.");
      return file;
   }
}
