/*
 * Holds optional search criteria for service calls, each nullable so that an unset criterion stays
 * null. QueryParameter attributes tie most properties to an OSCL column name that also appears in
 * ServiceCalls.BaseQuery, some of them with QueryOperator.IN as well. A few properties carry no
 * attribute at all.
 */
using System;
using DataAccess;

namespace BRAVOVO.Client
{
	public class ServiceCallParameters
	{
		[QueryParameter("AssignDate")]
		public DateTime? AssignedDate { get; set; }

		[QueryParameter("AssignTime")]
		public Int16? AssignedTime { get; set; }

		[QueryParameter("assignee")]
		public Int16? AssigneeCode { get; set; }

		[QueryParameter("callType")]
		public Int16? CallType { get; set; }

		[QueryParameter("closeDate")]
		public DateTime? ClosingDate { get; set; }

		[QueryParameter("closeTime")]
		public Int16? ClosingTime { get; set; }

		[QueryParameter("contctCode")]
		public Int32? ContactCode { get; set; }

		[QueryParameter("contractID")]
		public Int32? ContractID { get; set; }

		/// <summary>
		/// Only an operator is given here, and the property name itself matches the Country column
		/// of the base query.
		/// </summary>
		[QueryParameter(QueryOperator.IN)]
		public string Country { get; set; }

		[QueryParameter("createDate")]
		public DateTime? CreationDate { get; set; }

		[QueryParameter("createTime")]
		public Int16? CreationTime { get; set; }

		[QueryParameter("customer")]
		public string CustomerCode { get; set; }

		[QueryParameter("custmrName")]
		public string CustomerName { get; set; }

		[QueryParameter("NumAtCard")]
		public string CustomerRefNo { get; set; }

		[QueryParameter("descrption")]
		public string Description { get; set; }

		/// <summary>
		/// This and the other IN criteria, Country, EntitledforService, Priority and ServiceBPType,
		/// are all typed as strings.
		/// </summary>
		[QueryParameter("DisplInCal", QueryOperator.IN)]
		public string DisplayInCalendar { get; set; }

		/// <summary>
		/// DocNum, Location, StartDate and StartTime have no QueryParameter attribute, although the
		/// base query selects columns with the same names.
		/// </summary>
		public Int32? DocNum { get; set; }

		[QueryParameter("isEntitled", QueryOperator.IN)]
		public string EntitledforService { get; set; }

		[QueryParameter("internalSN")]
		public string InternalSerialNum { get; set; }

		[QueryParameter("itemCode")]
		public string ItemCode { get; set; }

		[QueryParameter("itemName")]
		public string ItemDescription { get; set; }

		[QueryParameter("itemGroup")]
		public Int32? ItemGroupCode { get; set; }

		public Int16? Location { get; set; }

		[QueryParameter("manufSN")]
		public string ManufacturerSerialNum { get; set; }

		[QueryParameter("origin")]
		public Int16? Origin { get; set; }

		[QueryParameter("priority", QueryOperator.IN)]
		public string Priority { get; set; }

		[QueryParameter("ProSubType")]
		public Int16? ProblemSubType { get; set; }

		[QueryParameter("problemTyp")]
		public Int16? ProblemType { get; set; }

		[QueryParameter("resolution")]
		public string Resolution { get; set; }

		[QueryParameter("resolDate")]
		public DateTime? ResolutionDate { get; set; }

		[QueryParameter("resolOnDat")]
		public DateTime? ResolutionOnDate { get; set; }

		[QueryParameter("respByDate")]
		public DateTime? ResponseByDate { get; set; }

		[QueryParameter("respOnDate")]
		public DateTime? ResponseOnDate { get; set; }

		[QueryParameter("BPType", QueryOperator.IN)]
		public string ServiceBPType { get; set; }

		/// <summary>
		/// This is the only attribute here with a third, boolean argument.
		/// </summary>
		[QueryParameter("callID", true)]
		public Int32? ServiceCallID { get; set; }

		public DateTime? StartDate { get; set; }

		/// <summary>
		/// Typed Int32, while the other time criteria are Int16.
		/// </summary>
		public Int32? StartTime { get; set; }

		[QueryParameter("status")]
		public Int16? Status { get; set; }

		[QueryParameter("subject")]
		public string Subject { get; set; }

		/// <summary>
		/// TechnicianCode is Int32, while AssigneeCode is Int16.
		/// </summary>
		[QueryParameter("technician")]
		public Int32? TechnicianCode { get; set; }
	}
}
