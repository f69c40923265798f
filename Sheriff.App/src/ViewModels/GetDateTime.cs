using System.Windows.Input;
using VmTools;

namespace Sheriff.ViewModels;

public class GetDateTime : SheriffVM
{
	#region ---------------- Events -------------------
	/// <summary>
	/// Raised on each confirm or cancel; IsSuccess tells which.
	/// </summary>
	public event Action<Models.GetDateTimeResult> Closed;
	#endregion

	#region -------------- Properties -----------------
	public DateTime StartDate
	{
		get => startDate;
		set => SetProperty(ref startDate, value);
	}
	/// <summary>
	/// Defaults are today's date and the current time of day, taken when the instance is created.
	/// </summary>
	protected DateTime startDate = DateTime.Now.Date;

	public TimeSpan StartTime
	{
		get => startTime;
		set => SetProperty(ref startTime, value);
	}
	protected TimeSpan startTime = DateTime.Now.TimeOfDay;
	#endregion

	#region --------------- Commands ------------------
	/// <summary>
	/// Closed fires before the popup is popped, so the caller has the result first. A cancel result
	/// carries no start date.
	/// </summary>
	public ICommand SuccessCommand => new VmTools.Command(async () =>
	{
		// Trasformo in un risultato
		var result = new Models.GetDateTimeResult() { IsSuccess = true, StartDate = TelviTix.Tools.SetTime(this.StartDate, this.StartTime) };
		// Scateno l'evento di de-construction della Page
		Closed?.Invoke(result);
		// Fa il Dispose della Page
		await Mopups.Services.MopupService.Instance.PopAsync(true);
	});
	
	public ICommand CancelCommand => new VmTools.Command(async () =>
	{
		// Trasformo in un risultato
		var result = new Models.GetDateTimeResult() { IsSuccess = false };
		// Scateno l'evento di de-construction della Page
		Closed?.Invoke(result);
		// Fa il Dispose della Page
		await Mopups.Services.MopupService.Instance.PopAsync(true);
	});
	#endregion
}
