/*
 * Extends the query-backed record with user-defined fields. A row's columns prefixed with U_
 * become UserField entries matched against the field definitions, the other columns go into data,
 * and definitions with no column get empty fields. When no definitions are supplied, Load fetches
 * them from the client by table name. Changes inside UserFields are raised again as property
 * changes of the record, and Save uploads link-type field files before the add or update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using DataAccess;
using TelviTix;

namespace BRAVOVO.Client.Models
{
	[DataContract]
	public abstract class BobWUserFields<TBob, TId>: BobBase<TBob, TId>, ISupportsUserFields where TBob: BobBase<TBob, TId>
	{
		/// <summary>
		/// Cache for the queries GetFullQuery builds, keyed only by the TBob type name, so
		/// baseQuery and fields are not part of the key; in those queries a memo field named Notes
		/// is selected as CAST(U_Notes AS nvarchar(MAX)) AS U_Notes, and any other field plainly as
		/// U_Notes.
		/// </summary>
		private static readonly Dictionary<string, string> SQLQueries = new Dictionary<string, string>();
		[DataMember]
		protected Dictionary<string, Field> fields;
		protected UserFields userFields;

		/// <summary>
		/// Returns the class's specific query, adding all the proper "AS" operators for user fields, and wrapping in an outer query if needed.
		/// </summary>
		/// <param name="fields">The user field definitions</param>
		/// <param name="createSubQuery">If set true, will wrap the built query with an outer query.
		/// <para>Helpful if the existing query has a where clause which overrides the user field joining.</para>
		/// </param>
		/// <returns>A string of the query after the base query has been properly manipulated.</returns>
		public static string GetFullQuery(string baseQuery, Dictionary<string, Field> fields, bool createSubQuery = false)
			=> string.Format(createSubQuery ? "SELECT * FROM ({0}) AS T0" : "{0}",
				SQLQueries.GetOrAdd(typeof(TBob).Name, s => DbObjectBase<TBob, TId>.FixOutputFields(
					(baseQuery.StartsWith("SELECT ") ? baseQuery : GetBaseQuery(baseQuery)),
					GetPropertyNames()
						.Concat(
							fields.Select(f => f.Value.Type == BoFieldTypes.db_Memo
								? string.Format("CAST({0} AS nvarchar(MAX)) AS {0}", "U_" + f.Key)
								: "U_" + f.Key)
						),
					"{0}")));

		public BobWUserFields(string query, Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields) : base(query, null)
		{
			this.data = data;
			UserFields = userFields;
			this.fields = fields;
		}

		/// <summary>
		/// Load ignores a null row, so data stays unset unless a row is passed; the query gains the
		/// U_ columns only when both tableName and fields are known.
		/// </summary>
		public BobWUserFields(string query, Dictionary<string, Field> fields, Dictionary<string, object> data) : base(query, null)
		{
			this.fields = fields;
			this.Load(data);

			if (tableName != null && fields != null)
				this.query = GetFullQuery(this.query, fields);
		}

		public BobWUserFields(string query, Dictionary<string, Field> fields) : this(query, fields, null) => InitializeData();

		public BobWUserFields(string query, Dictionary<string, Field> fields, ISqlDataSource sqlDB, TId id) : this(query, fields, null) => Load(sqlDB, id);

		/// <summary>
		/// Passes null fields, so Load has to fetch the definitions from the client by table name.
		/// </summary>
		public BobWUserFields(INonTransactableSb1Client bravovo, string tableName, TId id): this(tableName, null, bravovo, id) { }

		protected virtual void InitializeData()
		{
			data = new Dictionary<string, object>();
			UserFields = new UserFields(fields);
		}


		protected override void OnDeserializedMethod_Internal(StreamingContext context)
		{
			base.OnDeserializedMethod_Internal(context);

			if (userFields != null)
				userFields.PropertyChanged += UserFields_PropertyChanged;
		}

		[DataMember]
		[NonQueryParameter]
		public UserFields UserFields
		{
			get => userFields;
			protected set
			{
				userFields = value;

				if (userFields != null)
					userFields.PropertyChanged += UserFields_PropertyChanged;
			}
		}

		protected void UserFields_PropertyChanged(object source, System.ComponentModel.PropertyChangedEventArgs args) => NotifyPropertyChanged(args.PropertyName);


		protected override TBob Load(ISqlDataSource sqlDB, TId id)
		{
			if (fields == null)
				if (tableName != null && sqlDB is INonTransactableSb1Client bravovo)
					fields = bravovo.UFsGet(tableName);
				else
					throw new ArgumentNullException("fields");

			return base.Load(sqlDB, id);
		}

		/// <summary>
		/// Example: row {ContractID: 5, Remarks: DBNull, U_Color: "Red"} with definitions Color and
		/// Size gives data {ContractID: 5}, Color holding Red and Size as an empty field; a U_
		/// column with no definition throws KeyNotFoundException.
		/// </summary>
		protected override void Load(Dictionary<string, object> dataRow)
		{
			if (dataRow != null)
			{
				if (fields == null)
					throw new NullReferenceException(new NullReferenceException().Message + " (fields)");

				data = new Dictionary<string, object>();
				var userFieldsDct = new Dictionary<string, UserField>();
				foreach (var row in dataRow)
					if (row.Key.StartsWith("U_"))
					{
						var propKey = row.Key.Substring(2);
						userFieldsDct.Add(propKey, new UserField(fields[propKey], row.Value));
					}
					else if (DBNull.Value != row.Value)
						data.Add(row.Key, row.Value);

				// The counts differ only when some definitions had no column in the row, and each
				// of those gets a UserField without a value.
				if (fields.Count != userFieldsDct.Count)
					foreach (var fld in fields.Select(fld => fld.Key)
						.Except(userFieldsDct.Select(fld => fld.Key)))
						userFieldsDct.Add(fld, new UserField(fields[fld]));

				UserFields = new UserFields(userFieldsDct);
			}
		}

		/// <summary>
		/// Link uploads run first, so Add or Update writes the values the uploads return.
		/// </summary>
		public override TId Save(INonTransactableSb1Client bravovo)
		{
			TryUploadAttachmentFields(bravovo);
			return base.Save(bravovo);
		}

		protected override void TriggerUpdate()
		{
			base.TriggerUpdate();
			foreach (var uf in UserFields)
				NotifyPropertyChanged($"U_{uf.Field.Name}");
		}

		protected virtual void TryUploadAttachmentFields(INonTransactableSb1Client bravovo)
		{
			// The attachment folder is read from OADP at most once per call and only if a link
			// field exists, with its trailing directory separator trimmed.
			string attachPath = null;
			foreach (var uf in UserFields)
				if (BoFldSubTypes.st_Link == uf.Field.SubType)
					uf.Value = Sb1Tools.TryUploadAttachment(bravovo, (string)uf.Value, attachPath ?? (attachPath = ((string)Sb1Tools.SqlReadValue(bravovo, "SELECT AttachPath FROM OADP")).TrimEnd(System.IO.Path.DirectorySeparatorChar)));
		}
	}
}
