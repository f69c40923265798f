/*
 * Base for records read through a SQL query into a data dictionary. The id-taking constructors
 * call Load, which fails when no row matches. Save calls the subclass's Add or Update, choosing by
 * whether data holds a primary key value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using DataAccess;

namespace BRAVOVO.Client.Models
{
	[DataContract]
	public abstract class BobBase<TBob, TId>: DbObjectBase<TBob, TId> where TBob: BobBase<TBob, TId>
	{
		public BobBase(string query, Dictionary<string, object> data) : base(query, data) { }
		public BobBase(string query) : this(query, new Dictionary<string, object>()) { }
		public BobBase(string query, ISqlDataSource sqlDB, TId id) : this(query, (Dictionary<string, object>)null) => Load(sqlDB, id);
		public BobBase(INonTransactableSb1Client bravovo, string tableName, TId id): this(tableName, (ISqlDataSource)bravovo, id) { }

		protected override TBob Load(ISqlDataSource sqlDB, TId id)
		{
			base.Load(sqlDB, id);
			// If data is still null after base.Load, no row matched, and that is reported as an
			// Sb1Exception with code -2028.
			if (data == null)
				throw new Sb1Exception(BoObjectTypes.oContacts, id, null, "No matching records found.", -2028);
			return this as TBob;
		}

		protected virtual bool IsNew
		{
			get
			{
				// The key name comes from the first public property whose QueryParameter attribute
				// marks it as primary key; First throws if the type has no such property.
				var primaryKeyPropName = GetType()
					.GetProperties()
					.First(item => item.GetCustomAttribute<QueryParameterAttribute>()?.IsPrimaryKey ?? false)
					.Name;
				object idObj = data.TryGetValue(primaryKeyPropName, out idObj)
					? idObj
					: null;
				// A missing key value means new and a positive int or short means existing;
				// anything else, such as 0, a negative number or a long, throws
				// NotSupportedException.
				return
					idObj == null
						? true
						: idObj is int intId && intId > 0
							|| idObj is short shortId && shortId > 0
							? false
							: throw new NotSupportedException();
			}
		}

		/// <returns>New ID</returns>
		public abstract TId Add(INonTransactableSb1Client bravovo);

		/// <returns>ID</returns>
		public abstract TId Update(INonTransactableSb1Client bravovo);


		/// <summary>
		/// Default approach, adding or updating, for saving the object to the data source. Can be overridden with more detail.
		/// </summary>
		/// <returns>The ID of this object</returns>
		public virtual TId Save(INonTransactableSb1Client bravovo)
		{
			if (IsNew)
				return Add(bravovo);
			else
				return Update(bravovo);
		}
	}
}
