using DataAccess;
using TelviTix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using static TelviTix.Tools;
using static DataAccess.DataTools;

namespace BRAVOVO.Client
{
	/// <summary>
	/// SAP Business One Serial/Batch serial/batch numbers with relevant data;
	/// </summary>
	[DataContract]
	public class AvailableBtnSri : IEquatable<AvailableBtnSri>, INotifyPropertyChanged
	{
		/// <summary>
		/// Lists serial numbers with OSRI Status 0. Each row has Quantity 1. Price is the OSRN cost
		/// total divided by the quantity still in stock, or 0 when the cost total is 0. For
		/// example, CostTotal 120, Quantity 3 and QuantOut 1 give a Price of 60. A null or empty
		/// itemCode or whsCode is sent as DBNull, which turns that filter off. Rows come earliest
		/// expiry first, then earliest receipt.
		/// </summary>
		public static IEnumerable<AvailableBtnSri> SNByWH(INonTransactableSb1Client bravovo, string itemCode = null, string whsCode = null)
		{
			return GetObjectList<AvailableBtnSri>(bravovo.SqlReadTable(
				@"SELECT T0.ItemCode, T0.SuppSerial, T0.IntrSerial, T0.SysSerial AS SysNumber, T0.BatchId AS BatchNum, T0.InDate, T0.ExpDate, T0.WhsCode, CAST(1 AS numeric(19,6)) AS Quantity,
					CASE WHEN T1.CostTotal != 0 THEN T1.CostTotal / (T1.Quantity - T1.QuantOut) ELSE 0 END AS Price, T0.Located, T0.PrdDate, T0.Notes, T0.GrntExp, T0.GrntStart
					FROM OSRI T0
						INNER JOIN OSRN T1 ON T1.ItemCode = T0.ItemCode AND T1.SysNumber = T0.SysSerial
					WHERE T0.[Status] = 0 AND (T0.ItemCode = @itemCode OR @itemCode IS NULL) AND (T0.WhsCode = @whsCode OR @whsCode IS NULL)
					ORDER BY ExpDate, InDate",
				new[] { "@itemCode", "@whsCode" }, new object[] { !string.IsNullOrEmpty(itemCode) ? (object)itemCode : DBNull.Value, !string.IsNullOrEmpty(whsCode) ? (object)whsCode : DBNull.Value }));
		}

		/// <summary>
		/// Lists OIBT batch rows whose quantity is not zero. Price is the sum of Balance /
		/// (Quantity - QuantOut) over every OBTN row with the same item and batch number, skipping rows with
		/// nothing left. For example, rows 50/5 and 30/3 give 10 + 10 = 20. With no such row the
		/// SQL yields NULL. The warranty columns are always NULL for batches. Filters and order
		/// work as in SNByWH.
		/// </summary>
		public static IEnumerable<AvailableBtnSri> BNByWH(INonTransactableSb1Client bravovo, string itemCode = null, string whsCode = null)
		{
			return GetObjectList<AvailableBtnSri>(bravovo.SqlReadTable(
				@"SELECT T0.ItemCode, T0.SuppSerial, T0.IntrSerial, T0.SysNumber, T0.BatchNum, T0.InDate, T0.ExpDate, T0.WhsCode, T0.Quantity,
					(SELECT SUM(CASE WHEN X0.Quantity - X0.QuantOut = 0 THEN 0 ELSE X0.Balance / (X0.Quantity - X0.QuantOut) END) FROM OBTN AS X0 WHERE X0.ItemCode = T0.ItemCode AND X0.DistNumber = T0.BatchNum AND X0.Quantity - X0.QuantOut != 0) AS Price,
					T0.Located, T0.PrdDate, T0.Notes, CAST(NULL AS datetime) AS GrntExp, CAST(NULL AS datetime) AS GrntStart
					FROM OIBT T0
					WHERE T0.Quantity != 0 AND (T0.ItemCode = @itemCode OR @itemCode IS NULL) AND (T0.WhsCode = @whsCode OR @whsCode IS NULL)
					ORDER BY ExpDate, InDate",
				new[] { "@itemCode", "@whsCode" }, new object[] { !string.IsNullOrEmpty(itemCode) ? (object)itemCode : DBNull.Value, !string.IsNullOrEmpty(whsCode) ? (object)whsCode : DBNull.Value }));
		}

		/// <summary>
		/// Default construtor. Required for object serializastion.
		/// </summary>
		public AvailableBtnSri()
		{
			;
		}

		public AvailableBtnSri(string itemCode, string batchNum, string suppSerial, string intrSerial, int sysNumber, DateTime? inDate,
			DateTime? expDate, string whsCode, decimal quantity, decimal price, string located, DateTime? prdDate, string notes, DateTime? grntExp, DateTime? grntStart)
		{
			this.itemCode = itemCode;
			this.batchNum = batchNum;
			this.suppSerial = suppSerial;
			this.intrSerial = intrSerial;
			this.sysNumber = sysNumber;
			this.inDate = inDate;
			this.expDate = expDate;
			this.whsCode = whsCode;
			this.quantity = quantity;
			this.price = price;
			this.located = located;
			this.prdDate = prdDate;
			this.notes = notes;
			this.grntExp = grntExp;
			this.grntStart = grntStart;
		}

		/// <summary>
		/// Each setter below raises PropertyChanged only when the value actually changes.
		/// </summary>
		protected string itemCode;

		/// <summary>
		/// Object inventory code.
		/// </summary>
		public string ItemCode { get => itemCode; set { if (value != itemCode) { itemCode = value; NotifyPropertyChanged(nameof(ItemCode)); } } }

		protected string batchNum;

		/// <summary>
		/// Batch number;
		/// </summary>
		public string BatchNum { get => batchNum; set { if (value != batchNum) { batchNum = value; NotifyPropertyChanged(nameof(BatchNum)); } } }

		protected string suppSerial;

		/// <summary>
		/// Serial/batch number from supplier.
		/// </summary>
		public string SuppSerial { get => suppSerial; set { if (value != suppSerial) { suppSerial = value; NotifyPropertyChanged(nameof(SuppSerial)); } } }

		protected string intrSerial;

		/// <summary>
		/// Internal serial/batch number.
		/// </summary>
		public string IntrSerial { get => intrSerial; set { if (value != intrSerial) { intrSerial = value; NotifyPropertyChanged(nameof(IntrSerial)); } } }

		protected int sysNumber;

		/// <summary>
		/// System number.
		/// </summary>
		public int SysNumber { get => sysNumber; set { if (value != sysNumber) { sysNumber = value; NotifyPropertyChanged(nameof(SysNumber)); } } }

		protected DateTime? inDate;

		/// <summary>
		/// Reception date.
		/// </summary>
		public DateTime? InDate { get => inDate; set { if (value != inDate) { inDate = value; NotifyPropertyChanged(nameof(InDate)); } } }

		protected DateTime? expDate;

		/// <summary>
		/// No description available on B1 help center.
		/// </summary>
		public DateTime? ExpDate { get => expDate; set { if (value != expDate) { expDate = value; NotifyPropertyChanged(nameof(ExpDate)); } } }

		protected string whsCode;

		/// <summary>
		/// Warehouse code.
		/// </summary>
		public string WhsCode { get => whsCode; set { if (value != whsCode) { whsCode = value; NotifyPropertyChanged(nameof(WhsCode)); } } }

		protected decimal quantity;

		/// <summary>
		/// Quantity of the item batch or serial number.
		/// </summary>
		public decimal Quantity { get => quantity; set { if (value != quantity) { quantity = value; NotifyPropertyChanged(nameof(Quantity)); } } }

		protected decimal price;

		/// <summary>
		/// Batch/serial number price.
		/// </summary>
		public decimal Price { get => price; set { if (value != price) { price = value; NotifyPropertyChanged(nameof(Price)); } } }

		protected string located;

		/// <summary>
		/// Physical location of batch/serial number.
		/// </summary>
		public string Located { get => located; set { if (value != located) { located = value; NotifyPropertyChanged(nameof(Located)); } } }

		protected DateTime? prdDate;

		/// <summary>
		/// Production date.
		/// </summary>
		public DateTime? PrdDate { get => prdDate; set { if (value != prdDate) { prdDate = value; NotifyPropertyChanged(nameof(PrdDate)); } } }

		protected string notes;

		/// <summary>
		/// Remarks.
		/// </summary>
		public string Notes { get => notes; set { if (value != notes) { notes = value; NotifyPropertyChanged(nameof(Notes)); } } }

		protected DateTime? grntExp;

		/// <summary>
		/// End of warranty period.
		/// </summary>
		public DateTime? GrntExp { get => grntExp; set { if (value != grntExp) { grntExp = value; NotifyPropertyChanged(nameof(GrntExp)); } } }

		protected DateTime? grntStart;

		/// <summary>
		/// Start of warranty period.
		/// </summary>
		public DateTime? GrntStart { get => grntStart; set { if (value != grntStart) { grntStart = value; NotifyPropertyChanged(nameof(GrntStart)); } } }

		/// <summary>
		/// Two entries are equal when ItemCode matches ignoring case and SysNumber is the same.
		/// Batch number, warehouse and quantity are not compared, so entries differing only in
		/// those count as equal.
		/// </summary>
		public bool Equals(AvailableBtnSri other) => other != null
			&& itemCode?.ToLowerInvariant() == other.itemCode?.ToLowerInvariant() && sysNumber == other.sysNumber;

		public override bool Equals(object obj) => Equals(obj as AvailableBtnSri);

		/// <summary>
		/// Must hash the same keys Equals compares. A null item code hashes like an empty one.
		/// </summary>
		public override int GetHashCode() => Tuple.Create(itemCode?.ToLowerInvariant() ?? "", sysNumber).GetHashCode();

		/// <summary>
		/// Shallow copy. The PropertyChanged delegate field is copied too, so the clone keeps the
		/// original's subscribers.
		/// </summary>
		public AvailableBtnSri Clone() => (AvailableBtnSri)MemberwiseClone();

		/// <summary>
		/// Fires when control value has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);

		protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

	}
}
