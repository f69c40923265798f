/*
 * A view model for closing one service call. It reads the call's ID, status and type through the
 * inherited query, and collects a rating and comments from the page. Its save command only raises
 * Save, while DoClose sends the close to Bravovo.CloseCall.
 */
using DataAccess;
using BRAVOVO.Client;
using Sheriff.Data;
using System;
using System.Windows.Input;
using VmTools;

namespace Sheriff.ViewModels
{
	public class CloseCall : ReadOnlyDboSheriffVM<CloseCall, int>, Models.Interfaces.IActivityCode
	{
		/// <summary>
		/// Both constructors build their query by passing Call.BaseQuery through FixOutputFields
		/// with the pattern "T0.[{0}]".
		/// </summary>
		public CloseCall()
			:base(FixOutputFields(Call.BaseQuery, "T0.[{0}]"))
		{
			this.PageTitle = "Cerrar llamada de servicio";
		}
		
		public CloseCall(int callID)
			:base(FixOutputFields(Call.BaseQuery, "T0.[{0}]"), callID)
		{
			this.PageTitle = "Cerrar llamada de servicio";
		}

		/// <summary>
		/// Sends ratingPoints and comments as they stand, with a fixed resolution text. Nothing
		/// here checks the rating; that check lives in SaveCommand's condition.
		/// </summary>
		public virtual void DoClose()
			=> this.Bravovo.CloseCall(this.ID, "Resuelto por el usuario", this.ratingPoints, this.comments);
		
		/// <summary>
		/// Counts the activities linked to this call in SCL5 whose OCLG row has Closed = 'N'. A
		/// result of 0 means every linked activity is closed, or none exists.
		/// </summary>
		public int CountOpenActivities()
			=> (int)this.Bravovo.SqlReadValue(string.Format(@"SELECT COUNT(*) FROM SCL5 AS T0 INNER JOIN OCLG AS T1 ON T1.ClgCode = T0.ClgID AND T1.Closed = 'N' AND T0.SrvcCallId = {0}", this.ID));

		[QueryParameter(true)]
		public int ID {
			get => this.GetProperty<int>();
			set => this.SetProperty(value, onChanged: this.UpdateSave);
		}

		public short Status {
			get => this.GetProperty<short>();
			set => this.SetProperty(value, onChanged: this.UpdateSave);
		}

		public short? CallTypeID {
			get => this.GetProperty<short?>();
			set => this.SetProperty(value, onChanged: this.UpdateSave);
		}

		protected short ratingPoints;
		[NonQueryParameter]
		public short RatingPoints {
			get => this.ratingPoints;
			set => this.SetProperty(ref this.ratingPoints, value, onChanged: this.UpdateSave);
		}

		protected string comments;
		[NonQueryParameter]
		public string Comments {
			get => this.comments;
			// No UpdateSave here, because comments play no part in the save condition.
			set => this.SetProperty(ref this.comments, value);
		}

		protected ICommand saveCommand;
		[NonQueryParameter]
		public ICommand SaveCommand {
			// Created on first read. It can execute only when ID > 0, Status is -3 and the rating
			// is above zero. For example, ID 12 with Status -3 and rating 0 stays disabled until
			// RatingPoints becomes 4.
			get => this.saveCommand ??= new Command(() => this.OnSave(this, EventArgs.Empty),
				() => this.ID > 0 && -3 == this.Status && this.ratingPoints > 0);
		}
		
		protected virtual void UpdateSave() => ((Command)this.SaveCommand).ChangeCanExecute();

		/// <summary>
		/// The last activity of the call, whose service order is signed once the call is closed.
		/// </summary>
		[NonQueryParameter]
		public int ActivityCode => (int?)this.Bravovo.ReadScalar("SELECT MAX(ClgID) FROM SCL5 WHERE SrvcCallId = @callID", new[] { "@callID" }, new object[] { this.ID }) ?? 0;

		/// <summary>
		/// The visit the call was solved in, when the page gives one.
		/// </summary>
		[NonQueryParameter]
		public Models.ActivityInfo ActivityInfo { get; set; }

		public event EventHandler Save;
		protected virtual void OnSave(object sender, EventArgs e) {
			this.Save?.Invoke(sender, e);
		}
	}
}
