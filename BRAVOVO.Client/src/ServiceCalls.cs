/*
 * Gives access to service calls by Int32 ID through the BobCollection base, built on a query over
 * OSCL. Adding, updating and fetching are passed on to the client's SclAdd, SclUpdate and SclGet,
 * and removal is not offered.
 */
using System;
namespace BRAVOVO.Client
{
	public class ServiceCalls : BobCollection<ServiceCall, Int32, ServiceCallParameters>
	{
		protected internal static string BaseQuery = "SELECT AddrName, AddrType, AssignDate, AssignTime, assignee, AtcEntry, isQueue, callType, City, closeDate, closeTime, contctCode, cntrctDate, contractID, Country, createDate, createTime, customer, custmrName, NumAtCard, descrption, DisplInCal, DocNum, Duration, DurType, EndDate, EndTime, isEntitled, Handwrtten, internalSN, itemCode, itemName, itemGroup, Location, manufSN, origin, PIndicator, priority, ProSubType, problemTyp, Queue, Reminder, RemQty, RemType, resolution, resolDate, resolOnDat, resolOnTim, resolTime, responder, respAssign, respByDate, respByTime, respOnDate, respOnTime, Room, Series, BPType, callID, StartDate, StartTime, State, status, Street, subject, technician, UpdateTime FROM OSCL";

		protected internal ServiceCalls(INonTransactableSb1Client bravovo) : base(bravovo, BaseQuery)
		{
		}

		public override Int32 Add(ServiceCall sclData)
		{
			return bravovo.SclAdd(sclData);
		}

		public override void Update(ServiceCall sclData)
		{
			bravovo.SclUpdate(sclData);
		}

		public override ServiceCall this[Int32 serviceCallID]
		{
			get
			{
				// SclGet's result is resolved before it is returned, so the indexer hands back the
				// ServiceCall itself.
				return bravovo.SclGet(serviceCallID).Resolve();
			}
		}

		public override void Remove(Int32 serviceCallID)
		{
			// Any call to Remove throws, whatever the ID.
			throw new NotSupportedException();
		}
	}
}
