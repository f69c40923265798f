/*
 * Adds an attachment collection to records with user fields. Loading by id builds the collection
 * from the AtcEntry value in data. Save uploads attachments before the user-field links and before
 * the add or update. Changes to the collection are raised again through AttachmentsChanged.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DataAccess;

namespace BRAVOVO.Client.Models
{
	[DataContract]
	public abstract class BobWUsrFldsNAtch<TBob, TId>: BobWUserFields<TBob, TId>, ISupportsAttachments where TBob: BobBase<TBob, TId>
	{
		protected Attachments attachments;


		public BobWUsrFldsNAtch(string query, Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields, Attachments attachments) : base(query, fields, data, userFields) => Attachments = attachments;

		public BobWUsrFldsNAtch(string query, Dictionary<string, Field> fields, Dictionary<string, object> dataRow, Attachments attachments) : base(query, fields, dataRow) => Attachments = attachments;

		public BobWUsrFldsNAtch(string query, Dictionary<string, Field> fields): base(query, fields) => Attachments = new Attachments();

		/// <summary>
		/// Attachments is set by the Load override, which the base constructor calls.
		/// </summary>
		public BobWUsrFldsNAtch(string query, Dictionary<string, Field> fields, ISqlDataSource sqlDB, TId id) : base(query, fields, sqlDB, id) { }

		public BobWUsrFldsNAtch(INonTransactableSb1Client bravovo, string tableName, TId id) : base(bravovo, tableName, id) { }

		protected override TBob Load(ISqlDataSource sqlDB, TId id)
		{
			base.Load(sqlDB, id);

			// An int AtcEntry loads the existing attachment entry; a missing key or a non-int
			// value gives an empty collection, and DBNull columns never reach data.
			if (data != null)
				Attachments = data.ContainsKey("AtcEntry") && data["AtcEntry"] is int i
					? new Attachments(sqlDB, i)
					: new Attachments();

			return this as TBob;
		}


		/// <summary>
		/// AtcUpload runs before base.Save, which then uploads link fields and adds or updates.
		/// </summary>
		public override TId Save(INonTransactableSb1Client bravovo)
		{
			Sb1Tools.AtcUpload(bravovo, this);

			return base.Save(bravovo);
		}


		protected override void OnDeserializedMethod_Internal(StreamingContext context)
		{
			base.OnDeserializedMethod_Internal(context);

			if (attachments != null)
				attachments.CollectionChanged += Attachments_Changed;
		}

		[DataMember]
		[NonQueryParameter]
		public Attachments Attachments
		{
			get => attachments;
			protected set
			{
				attachments = value;

				if (attachments != null)
					attachments.CollectionChanged += Attachments_Changed;
			}
		}

		public event System.Collections.Specialized.NotifyCollectionChangedEventHandler AttachmentsChanged;

		/// <summary>
		/// Passes on the collection's own source and event arguments unchanged.
		/// </summary>
		protected void Attachments_Changed(object source, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => AttachmentsChanged?.Invoke(source, e);
	}
}
