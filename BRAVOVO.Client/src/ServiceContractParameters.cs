/*
 * Holds optional filter values for service contracts. Each QueryParameter attribute names the OCTR
 * column its property maps to, such as Remarks2 for Remarks and Remarks1 for TemplateRemarks, and
 * some also set QueryOperator.Like.
 */
using System;
using DataAccess;

namespace BRAVOVO.Client
{
	/// <summary>
	/// Parameters object for filtering a list of <see cref="ServiceContracts"/>
	/// </summary>
	public class ServiceContractParameters
	{
		/// <summary>
		/// A <see langword="null"/> value effectively resets the filter and will return all <see cref="ServiceContracts"/>
		/// </summary>
		[QueryParameter("CntctCode")]
		public int? ContactCode { get; set; }
		/// <summary>
		/// Carries the primary-key attribute form that BobBase.IsNew looks for on record types.
		/// </summary>
		[QueryParameter(isPrimaryKey: true)]
		public int? ContractID { get; set; }
		[QueryParameter("CntrcType", QueryOperator.Like)]
		public string ContractType { get; set; }
		[QueryParameter("CstmrCode")]
		public string CustomerCode { get; set; }
		[QueryParameter("CstmrName")]
		public string CustomerName { get; set; }
		[QueryParameter("Descriptio")]
		public string Description { get; set; }
		public DateTime? EndDate { get; set; }
		[QueryParameter("InclHldays", QueryOperator.Like)]
		public string IncludeHolidays { get; set; }
		[QueryParameter("InclWork", QueryOperator.Like)]
		public string IncludeLabor { get; set; }
		[QueryParameter("InclParts", QueryOperator.Like)]
		public string IncludeParts { get; set; }
		[QueryParameter("InclTravel", QueryOperator.Like)]
		public string IncludeTravel { get; set; }
		public short? Owner { get; set; }
		[QueryParameter("Remarks2")]
		public string Remarks { get; set; }
		[QueryParameter("BPType", QueryOperator.Like)]
		public string ServiceBPType { get; set; }
		[QueryParameter("SrvcType", QueryOperator.Like)]
		public string ServiceType { get; set; }
		[QueryParameter(QueryOperator.Like)]
		public DateTime? StartDate { get; set; }
		public string Status { get; set; }
		[QueryParameter("Remarks1")]
		public string TemplateRemarks { get; set; }
		/// <summary>
		/// Maps to TermDate, a column that ServiceContracts.BaseQuery also selects.
		/// </summary>
		[QueryParameter("TermDate")]
		public DateTime? TerminationDate { get; set; }
	}
}
