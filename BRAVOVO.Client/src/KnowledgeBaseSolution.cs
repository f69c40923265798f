/*
 * Holds one knowledge base solution record for OSLT, with change notification for its editable
 * values, attachments and user fields. A client comes through a constructor or the BRAVOVO
 * property. Load reads a row by SltCode and maps its columns to fields, while user field values
 * are read lazily on first access to UserFields, or filled with empty definitions when no record
 * exists. Save updates the record when SolutionCode is positive and adds one otherwise, storing
 * the new code; Copy loads another record's values and clears the code so the next Save adds them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using TelviTix;

namespace BRAVOVO.Client
{
	[DataContract]
	public class KnowledgeBaseSolution : DataContractSerializable<KnowledgeBaseSolution>, INotifyPropertyChanged, BRAVOVO.Client.Models.ISupportsAttachments, BRAVOVO.Client.Models.ISupportsUserFields
	{
		[DataMember]
		protected string cause;
		[DataMember]
		protected int? createdBy;
		[DataMember]
		protected DateTime? creationDate;
		[DataMember]
		protected string description;
		[DataMember]
		protected string itemCode;
		[DataMember]
		protected DateTime? lastUpdateDate;
		[DataMember]
		protected int? lastUpdatedBy;
		[DataMember]
		protected int? owner;
		[DataMember]
		protected string solution;
		[DataMember]
		protected int solutionCode;
		[DataMember]
		protected int? status;
		[DataMember]
		protected string symptom;

		public BRAVOVO.Client.Models.Attachments Attachments
		{
			get => attachments;
		}

		public string Cause
		{
			get => cause;
			set
			{
				// The equality check stops a same-value assignment from raising PropertyChanged;
				// each editable property follows this pattern.
				if (value != cause)
				{
					cause = value;
					NotifyPropertyChanged("Cause");
				}
			}
		}

		/// <summary>
		/// Creator, dates, owner and code have no setter; only Load changes them, and Save and Copy
		/// also change the code.
		/// </summary>
		public int? CreatedBy
		{
			get => createdBy;
		}

		public DateTime? CreationDate
		{
			get => creationDate;
		}

		public string Description
		{
			get => description;
			set
			{
				if (value != description)
				{
					description = value;
					NotifyPropertyChanged("Description");
				}
			}
		}

		public string ItemCode
		{
			get => itemCode;
			set
			{
				if (value != itemCode)
				{
					itemCode = value;
					NotifyPropertyChanged("ItemCode");
				}
			}
		}

		public DateTime? LastUpdateDate
		{
			get => lastUpdateDate;
		}

		public int? LastUpdatedBy
		{
			get => lastUpdatedBy;
		}

		public int? Owner
		{
			get => owner;
		}

		public string Solution
		{
			get => solution;
			set
			{
				if (value != solution)
				{
					solution = value;
					NotifyPropertyChanged("Solution");
				}
			}
		}

		public int SolutionCode
		{
			get => solutionCode;
		}

		public int? Status
		{
			get => status;
			set
			{
				if (value != status)
				{
					status = value;
					NotifyPropertyChanged("Status");
				}
			}
		}

		public string Symptom
		{
			get => symptom;
			set
			{
				if (value != symptom)
				{
					symptom = value;
					NotifyPropertyChanged("Symptom");
				}
			}
		}

		[DataMember]
		public BRAVOVO.Client.Models.UserFields UserFields
		{
			// User field values are read only when a code exists and a client is set; otherwise
			// the set is empty. The result is cached in userFields, so later reads return it even
			// after the client or code changes.
			get => userFields ?? (UserFields = solutionCode <= 0 || BRAVOVO == null ? new BRAVOVO.Client.Models.UserFields() : new BRAVOVO.Client.Models.UserFields(BRAVOVO.UFDataRead("OSLT", new[] { "SltCode" }, new object[] { solutionCode })));
			protected set
			{
				userFields = value;
				if (userFields != null)
					userFields.PropertyChanged += UserFields_PropertyChanged;
			}
		}

		#region Non-serialized members

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			PropertyChanged?.Invoke(this, args);
		}

		protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			// https://msdn.microsoft.com/en-us/magazine/dn342868.aspx
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		protected internal INonTransactableSb1Client BRAVOVO
		{
			get => bravovo;
			set
			{
				// Definitions are fetched only when no user fields are held yet, so values already
				// read or deserialized are kept.
				if (value != bravovo)
				{
					bravovo = value;
					// If no existing user fields, fetch an empty version.
					if (bravovo != null && (userFields?.Count ?? 0) == 0)
						UserFields = new BRAVOVO.Client.Models.UserFields(bravovo.UFDataGetDef("OSLT"));
				}
			}
		}

		[DataMember]
		protected BRAVOVO.Client.Models.Attachments attachments = new BRAVOVO.Client.Models.Attachments();
		[DataMember]
		protected bool loaded = false;
		protected BRAVOVO.Client.Models.UserFields userFields = null;
		/// <summary>
		/// Not a data member, so a deserialized instance has no client until BRAVOVO is set.
		/// </summary>
		protected INonTransactableSb1Client bravovo = null;

		#endregion

		public KnowledgeBaseSolution()
		{
		}

		[OnDeserialized]
		protected void OnDeserializedMethod(StreamingContext context)
		{
			// Hooks change forwarding on user fields present after deserialization.
			if (userFields != null)
				userFields.PropertyChanged += UserFields_PropertyChanged;
		}

#pragma warning disable IDE0060

		public KnowledgeBaseSolution(INonTransactableSb1Client bravovo) : this(bravovo, 0)
		{
		}

		public KnowledgeBaseSolution(INonTransactableSb1Client bravovo, int solutionCode) : this()
		{
			this.solutionCode = solutionCode;
			// Writing the field skips the BRAVOVO setter; Load then reads the row when the code is
			// positive or fetches empty definitions when it is 0.
			this.bravovo = bravovo;
			Load(false, false);
		}

		#region Internal constructors

		protected internal KnowledgeBaseSolution(INonTransactableSb1Client bravovo, Dictionary<string, object> properties) : this()
		{
			// Passing null user fields leaves them to the lazy UserFields getter.
			this.bravovo = bravovo;
			Load(properties, null, false);
		}

		protected internal KnowledgeBaseSolution(int solutionCode) : this()
		{
			// With no client, nothing is loaded and only the code is kept.
			this.solutionCode = solutionCode;
		}

		#endregion

#pragma warning restore IDE0060

		protected void Load(Dictionary<string, object> properties, IEnumerable<BRAVOVO.Client.Models.UserField> userFields, bool copy)
			{
				// Every listed key must be present, or the dictionary indexer throws; SltCode
				// below is unboxed directly, so it must hold a boxed int.
				attachments = bravovo.AtcGet(properties["AtcEntry"].ConvertValue<int>());
				cause = properties["Cause"].ConvertValue<string>();
				createdBy = properties["CreatedBy"].ConvertValue<int?>();
				creationDate = properties["DateCreate"].ConvertValue<DateTime?>();
				description = properties["Descriptio"].ConvertValue<string>();
				itemCode = properties["ItemCode"].ConvertValue<string>();
				lastUpdateDate = properties["DateUpdate"].ConvertValue<DateTime?>();
				lastUpdatedBy = properties["UpdateBy"].ConvertValue<int?>();
				owner = properties["Owner"].ConvertValue<int?>();
				solution = properties["Subject"].ConvertValue<string>();
				solutionCode = (int)properties["SltCode"];
				status = properties["StatusNum"].ConvertValue<int?>();
				symptom = properties["Symptom"].ConvertValue<string>();
				// This is the parameter: null, the non-copy case, leaves the current user fields
				// in place.
				if (userFields != null)
					UserFields = new BRAVOVO.Client.Models.UserFields(userFields);
				// A copy stays unloaded, so once Copy clears the code a later Load(false, ...) can
				// still run.
				loaded = !copy;
			}

		protected bool Load(bool force, bool copy)
		{
			// | binds tighter than &&, so this reads (!loaded | force) && BRAVOVO != null: it loads
			// when not yet loaded or forced, and never without a client.
			if (!loaded | force && BRAVOVO != null)
			{
				if (solutionCode > 0)
				{
					var properties = BRAVOVO.SapReadRow($"{KnowledgeBaseSolutions.BaseQuery} WHERE SltCode = @sltCode", new[] { "@sltCode" }, new object[] { solutionCode });
					// A missing row raises Sb1Exception with code -2028 rather than leaving the
					// fields as they were.
					if (properties == null)
						throw new BRAVOVO.Client.Models.Sb1Exception(global::BRAVOVO.Client.Models.BoObjectTypes.oKnowledgeBaseSolutions, solutionCode, null, "No matching records found.", -2028);
					// Only a copy reads user field values now, because the code is cleared
					// afterwards and the lazy getter would then return an empty set.
					Load(properties, copy ? BRAVOVO.UFDataRead("OSLT", new[] { "SltCode" }, new object[] { solutionCode }) : null, copy);
				}
				else
				{
					// If no existing user fields, fetch an empty version.
					if ((userFields?.Count ?? 0) == 0)
						UserFields = new BRAVOVO.Client.Models.UserFields(bravovo.UFDataGetDef("OSLT"));
				}
				return true;
			}
			return false;
		}

		public void Copy(int solutionCode)
		{
			this.solutionCode = solutionCode;
			// Load returns false when already loaded or when no client is set. Example: new
			// KnowledgeBaseSolution(client) leaves loaded false, so Copy(42) reads record 42 and
			// its user fields, the code returns to 0, and Save calls SltAdd. An instance built
			// with code 42 is already loaded, so Copy throws.
			if (!Load(false, true))
				throw new InvalidOperationException();
			this.solutionCode = 0;
		}

		public override KnowledgeBaseSolution Resolve()
		{
			// Reading the property forces the lazy user field read while a client is set.
			var _ = UserFields;
			return this;
		}

		public virtual int Save()
		{
			if (SolutionCode > 0)
			{
				// BRAVOVO reads null while SltUpdate runs, so the lazy UserFields getter cannot go to
				// the database meanwhile. Writing the field directly skips the BRAVOVO setter, so
				// restoring it does not refetch definitions.
				var temp = BRAVOVO;
				bravovo = null;
				try
				{
					temp.SltUpdate(this);
				}
				finally
				{
					bravovo = temp;
				}
				return solutionCode;
			}
			else
				return solutionCode = BRAVOVO.SltAdd(this);
		}

		/// <summary>
		/// Listeners receive the user field's own property name, not UserFields.
		/// </summary>
		protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
			=> NotifyPropertyChanged(args.PropertyName);
	}
}
