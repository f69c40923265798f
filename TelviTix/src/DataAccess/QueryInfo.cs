using System.Runtime.Serialization;

namespace DataAccess {
	/// <summary>
	/// A query with its parameters, as it travels to a data source.
	/// </summary>
	[DataContract]
	public class QueryInfo
	{
		public QueryInfo() { }
		public QueryInfo(string query, string[] paramNames, object[] paramValues)
		{
			Query = query;
			ParamNames = paramNames;
			ParamValues = paramValues;
		}

		[DataMember]
		public string Query { get; set; }
		[DataMember]
		public string[] ParamNames { get; set; }
		[DataMember]
		public object[] ParamValues { get; set; }
	}
}
