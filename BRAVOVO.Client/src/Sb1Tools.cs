/*
 * Static extension helpers around INonTransactableSb1Client turn exceptions into BobResult values,
 * convert integer HHMM or HHMMSS times to and from DateTime or TimeSpan on the 1899-12-30 base
 * date, and find a free contact name. Most other members only repackage arguments, unpacking
 * QueryInfo, wrapping an object type and DocEntry in BobData or looking up user codes, before
 * calling the client's own method of the same name. Attachment helpers upload local files to the
 * company attachment folder and return the path to store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using TelviTix;
using BRAVOVO.Client.Models;

using static DataAccess.ParameterParsing;

namespace BRAVOVO.Client
{
	#region Helper Classes

	public static class Sb1Tools
	{
		/// <summary>
		/// Bravovo errors keep their own code, message and object key. Any other error uses HResult and
		/// the type and key passed in.
		/// </summary>
		public static BobResult GetBobResult(this Exception exTest, string objectType, object objectKey)
		{
			// TrySimplify runs first, so the Sb1Exception test sees the simplified exception, not
			// the wrapper passed in.
			Exception exception = exTest.TrySimplify();
			if (exception is Sb1Exception sb1Exception)
				return new BobResult
				{
					ErrorCode = sb1Exception.ErrorCode,
					ErrorDescription = sb1Exception.Message,
					ObjectKey = sb1Exception.ObjectKey,
					ObjectType = sb1Exception.ObjectType,
				};
			// The objectType and objectKey arguments are used only on this path; a Sb1Exception
			// ignores them.
			return new BobResult
			{
				ErrorCode = exception.HResult,
				ErrorDescription = exception.Message,
				ObjectType = objectType,
				ObjectKey = objectKey
			};
		}
		public static BobResult GetBobResult(this Exception exception, string objectType) => exception.GetBobResult(objectType, null);
		public static BobResult GetBobResult(this Exception exception) => exception.GetBobResult(null, null);



		#region Date and Time

		/// <summary>
		/// Builds a SQL expression for an HHMM integer column: a value of 1430 gives hour 1430/100
		/// = 14 and minute 1430 - 1400 = 30, on 1899-12-30.
		/// </summary>
		public static string SQLIntTime2DateTime(string fieldName) => string.Format("DATETIMEFROMPARTS(1899, 12, 30, {0} / 100, {0} - {0} / 100 * 100, 0, 0)", fieldName);

		public static DateTime? IntTime2DateTime(this short? time) => time.HasValue ? (DateTime?)IntTime2DateTime(time.Value) : null;
		public static DateTime IntTime2DateTime(this short time) => IntTime2DateTime((int)time);
		public static DateTime? IntTime2DateTime(this int? time) => time.HasValue ? (DateTime?)IntTime2DateTime(time.Value) : null;
		/// <summary>
		/// Same split in C#: 930 gives 09:30 on 1899-12-30. Minutes above 59 or hours above 23 make
		/// the DateTime constructor throw ArgumentOutOfRangeException.
		/// </summary>
		public static DateTime IntTime2DateTime(this int time) => new DateTime(1899, 12, 30, time / 100, time - (time / 100) * 100, 0);
		public static TimeSpan? IntTime2TimeSpan(short? time) => time.HasValue ? (TimeSpan?)IntTime2TimeSpan(time.Value) : null;
		public static TimeSpan IntTime2TimeSpan(short time) => IntTime2TimeSpan((int)time);
		public static TimeSpan? IntTime2TimeSpan(int? time) => time.HasValue ? (TimeSpan?)IntTime2TimeSpan(time.Value) : null;
		/// <summary>
		/// Same HHMM split, but TimeSpan accepts overflowing parts, so 1275 gives 12 hours plus 75
		/// minutes, that is 13:15.
		/// </summary>
		public static TimeSpan IntTime2TimeSpan(int time) => new TimeSpan(time / 100, time - (time / 100) * 100, 0);
		public static TimeSpan? IntTimeS2TimeSpan(int? time) => time.HasValue ? (TimeSpan?)IntTimeS2TimeSpan(time.Value) : null;
		/// <summary>
		/// Splits HHMMSS: 143005 gives 143005/10000 = 14 hours, 1430 - 1400 = 30 minutes and 143005
		/// - 143000 = 5 seconds.
		/// </summary>
		public static TimeSpan IntTimeS2TimeSpan(int time) => new TimeSpan(time / 10000, (time / 100) - (time / 10000 * 100), time - (time / 100) * 100);
		public static DateTime? FixSAPTime(DateTime? value) => value.HasValue ? (DateTime?)FixSAPTime(value.Value) : null;
		/// <summary>
		/// Keeps only hour and minute on 1899-12-30, dropping the date and the seconds.
		/// </summary>
		public static DateTime FixSAPTime(DateTime value) => new DateTime(1899, 12, 30, value.Hour, value.Minute, 0);
		public static DateTime TimeSpan2SAPTime(TimeSpan value) => new DateTime(1899, 12, 30, value.Hours, value.Minutes, 0);
		public static int? TimeSpan2IntTime(TimeSpan? value) => value.HasValue ? (int?)TimeSpan2IntTime(value.Value) : null;
		/// <summary>
		/// Inverse of IntTime2TimeSpan: 14:30 gives 1430. Whole days and seconds are lost.
		/// </summary>
		public static int TimeSpan2IntTime(TimeSpan value) => value.Hours * 100 + value.Minutes;
		public static int? TimeSpan2IntTimeS(TimeSpan? value) => value.HasValue ? (int?)TimeSpan2IntTimeS(value.Value) : null;
		/// <summary>
		/// 14:30:05 gives 14*10000 + 30*100 + 5 = 143005.
		/// </summary>
		public static int TimeSpan2IntTimeS(TimeSpan value) => value.Hours * 10000 + value.Minutes * 100 + value.Seconds;

		/// <summary>
		/// The decimal is cast to double before conversion. Any duration type other than days,
		/// hours and minutes throws NotImplementedException.
		/// </summary>
		public static TimeSpan TimeSpanFromDuration(BoDurations durationType, decimal duration)
		{
			switch (durationType)
			{
				case BoDurations.du_Days: return TimeSpan.FromDays((double)duration);
				case BoDurations.du_Hours: return TimeSpan.FromHours((double)duration);
				case BoDurations.du_Minuts: return TimeSpan.FromMinutes((double)duration);
				default: throw new NotImplementedException();
			}
		}

		#endregion

		/// <summary>
		/// A numeric string is cast straight to the enum even when no member has that value;
		/// anything else must be a member name, or Enum.Parse throws.
		/// </summary>
		public static BoObjectTypes ParseObjectType(string objType) => int.TryParse(objType, out int i) ? (BoObjectTypes)i : (BoObjectTypes)Enum.Parse(typeof(BoObjectTypes), objType);

		/// <summary>
		/// Finds a contact name under one business partner that OCPR does not hold yet. The base is
		/// cut to 50 characters; while the current name exists, the next candidate adds "_" and a
		/// two-digit hex counter from 01 to FF, and a 50-character base first drops to 47
		/// characters so the result stays at 50. Each try costs one query.
		/// </summary>
		public static string CalculateCprShortName(this INonTransactableSb1Client sqlDB, string cardCode, string nombreBase)
		{
			nombreBase = nombreBase.Left(50);
			var nombre = nombreBase;
			for (var extensionNDx = (char)0; (int)(sqlDB.SapReadValue("SELECT COUNT(*) FROM OCPR WHERE CardCode = @cardCode AND Name = @name", new string[] { "@cardCode", "@name" }, new object[] { cardCode, nombre }) ?? 0) > 0 && extensionNDx < (char)255; extensionNDx++)
			{
				if (nombreBase.Length == 50)
					nombre = $"{nombreBase.Substring(0, 47)}_{((ushort)(extensionNDx + 1)).ToString("X").PadLeft(2, '0')}";
				else
					nombre = $"{nombreBase}_{((ushort)(extensionNDx + 1)).ToString("X").PadLeft(2, '0')}";
			}
			// After at most 255 suffixes the last candidate is checked once more; null means the
			// base and every suffix tried are taken.
			return (int)(sqlDB.SapReadValue("SELECT COUNT(*) FROM OCPR WHERE CardCode = @cardCode AND Name = @name", new string[] { "@cardCode", "@name" }, new object[] { cardCode, nombre }) ?? 0) == 0 ? nombre : null;
		}

		/// <summary>
		/// Only middle and last names are skipped when null or empty, each with one space before
		/// it: ("Ana", null, "Ruiz") gives "Ana Ruiz".
		/// </summary>
		public static string GetCompleteName(string firstName, string middleName, string lastName) => $"{firstName}{(string.IsNullOrEmpty(middleName) ? "" : " " + middleName)}{(string.IsNullOrEmpty(lastName) ? "" : " " + lastName)}";

		public static string CompleteName(this ContactEmployee contactEmployee) => GetCompleteName(contactEmployee.FirstName, contactEmployee.MiddleName, contactEmployee.LastName);

		#region SqlQueries

		#region From BRAVOVO

		/// <summary>
		/// QueryInfo overloads pass its query, names and values through; this group reads through
		/// the client's Sql methods, the group below through its Sap methods, and string overloads
		/// pass null parameters.
		/// </summary>
		public static IEnumerable<Dictionary<string, object>> SqlReadTable(this INonTransactableSb1Client bravovo, QueryInfo queryInfo) => bravovo.SqlReadTable(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues);
		public static Dictionary<string, object> SqlReadRow(this INonTransactableSb1Client bravovo, QueryInfo queryInfo) => bravovo.SqlReadRow(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues);
		public static object SqlReadValue(this INonTransactableSb1Client bravovo, QueryInfo queryInfo) => bravovo.SqlReadValue(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues);
		public static int SqlExecute(this INonTransactableSb1Client bravovo, QueryInfo queryInfo, int timeOut) => bravovo.SqlExecute(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues, timeOut);
		public static IEnumerable<Dictionary<string, object>> SqlReadTable(this INonTransactableSb1Client bravovo, string query) => bravovo.SqlReadTable(query, null, null);
		public static Dictionary<string, object> SqlReadRow(this INonTransactableSb1Client bravovo, string query) => bravovo.SqlReadRow(query, null, null);
		public static object SqlReadValue(this INonTransactableSb1Client bravovo, string query) => bravovo.SqlReadValue(query, null, null);
		/// <summary>
		/// With no timeout given, int.MaxValue is passed.
		/// </summary>
		public static int SqlExecute(this INonTransactableSb1Client bravovo, string query) => bravovo.SqlExecute(query, null, null, int.MaxValue);

		#endregion

		#region From SBO

		public static IEnumerable<Dictionary<string, object>> SapReadTable(this INonTransactableSb1Client bravovo, QueryInfo queryInfo) => bravovo.SapReadTable(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues);
		public static Dictionary<string, object> SapReadRow(this INonTransactableSb1Client bravovo, QueryInfo queryInfo) => bravovo.SapReadRow(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues);
		public static object SapReadValue(this INonTransactableSb1Client bravovo, QueryInfo queryInfo) => bravovo.SapReadValue(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues);
		public static IEnumerable<Dictionary<string, object>> SapReadTable(this INonTransactableSb1Client bravovo, string query) => bravovo.SapReadTable(query, null, null);
		public static Dictionary<string, object> SapReadRow(this INonTransactableSb1Client bravovo, string query) => bravovo.SapReadRow(query, null, null);
		/// <summary>
		/// Parameter names are taken from the query text by CalculateParams, so paramValues must
		/// follow the order of the names it returns.
		/// </summary>
		public static Dictionary<string, object> SapReadRow(this INonTransactableSb1Client bravovo, string query, object[] paramValues) => bravovo.SapReadRow(query, CalculateParams(query).ToArray(), paramValues);
		public static object SapReadValue(this INonTransactableSb1Client bravovo, string query) => bravovo.SapReadValue(query, null, null);

		#endregion

		#endregion

		#region Documents

		/// <summary>
		/// Each document helper wraps the object type and DocEntry in BobData for the client call.
		/// </summary>
		public static bool DocExists(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.DocExists(new BobData(objType, docEntry));
		public static bool DocExists(this INonTransactableSb1Client bravovo, OType oType, int docEntry) => bravovo.DocExists(oType.ObjectType, docEntry);
		public static void DocClose(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.DocClose(new BobData(objType, docEntry));
		public static Document DocGet(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.DocGet(new BobData(objType, docEntry));
		public static Document DocDuplicate(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry, BoObjectTypes destObjType) => bravovo.DocDuplicate(new BobData(objType, docEntry), destObjType);
		/// <summary>
		/// Duplicates into the same object type as the source.
		/// </summary>
		public static Document DocDuplicate(this INonTransactableSb1Client bravovo, BobData id) => bravovo.DocDuplicate(id, id.ObjectType);
		public static Document DocCopy(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry, BoObjectTypes destObjType, bool draft) => bravovo.DocCopy(new BobData(objType, docEntry), destObjType, draft);
		public static void DocDelete(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.DocDelete(new BobData(objType, docEntry));
		public static Document DocGenerateCancellation(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.DocGenerateCancellation(new BobData(objType, docEntry));
		public static StockTransfer WtrGet(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.WtrGet(new BobData(objType, docEntry));
		public static StockTransfer WtrDuplicate(this INonTransactableSb1Client bravovo, BoObjectTypes objType, int docEntry) => bravovo.WtrDuplicate(new BobData(objType, docEntry));

		#endregion

		#region Messages

		public static void SendInternalMessage(this INonTransactableSb1Client bravovo, IEnumerable<string> userCodes, string subject, string text, BoMsgPriorities priority = BoMsgPriorities.pr_Normal) => bravovo.SendInternalMessage(userCodes.ToArray(), subject, text, priority);
		/// <summary>
		/// The integer keys are joined into the IN list of the SQL text, the first column of each
		/// OUSR row is taken as a user code, and the message goes through the IEnumerable overload.
		/// </summary>
		public static void SendInternalMessage(this INonTransactableSb1Client bravovo, int[] userKeys, string subject, string text, BoMsgPriorities priority = BoMsgPriorities.pr_Normal) => bravovo.SendInternalMessage(bravovo.SqlReadTable("SELECT USER_CODE FROM OUSR WHERE INTERNAL_K IN (" + string.Join(",", userKeys) + ")").Select((item) => (string)item.Values.First()), subject, text, priority);
		public static void SendInternalMessage(this INonTransactableSb1Client bravovo, string userCode, string subject, string text, BoMsgPriorities priority = BoMsgPriorities.pr_Normal) => bravovo.SendInternalMessage(new[] { userCode }, subject, text, priority);
		/// <summary>
		/// A key with no OUSR user throws InvalidOperationException before any message is sent.
		/// </summary>
		public static void SendInternalMessage(this INonTransactableSb1Client bravovo, int userKey, string subject, string text, BoMsgPriorities priority = BoMsgPriorities.pr_Normal) => bravovo.SendInternalMessage(((string)bravovo.SqlReadValue($"SELECT USER_CODE FROM OUSR WHERE INTERNAL_K = {userKey}") ?? throw new InvalidOperationException()), subject, text, priority);

		#endregion

		#region Files

		public static void FileDownload(this INonTransactableSb1Client bravovo, string remoteFile, string clientFile)
		{
			// The downloaded stream is saved to clientFile and disposed afterwards.
			using (var stream = bravovo.FileDownload(remoteFile))
				stream.Save(clientFile);
		}
		public static void FileUpload(this INonTransactableSb1Client bravovo, string clientFile, string remoteFile, bool overwrite)
		{
			// Opened read-only with FileShare.ReadWrite, so a file another process holds open for
			// writing can still be sent; the stream is closed after the upload.
			using (var stream = new System.IO.FileStream(clientFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
				bravovo.FileUpload(stream, remoteFile, overwrite);
		}

		#endregion

		#region Attachments

		/// <summary>
		/// Uploads only new attachment lines (Line empty or 0) to the company attachment folder
		/// from OADP and points their SourcePath at that folder. Files already at the target path,
		/// compared case-insensitively, are skipped. Returns bravovo so calls can be chained.
		/// </summary>
		public static INonTransactableSb1Client AtcUpload(this INonTransactableSb1Client bravovo, ISupportsAttachments o)
		{
			var attachments = o.Attachments;
			if (attachments?.Count > 0)
			{
				// Throws InvalidOperationException if OADP gives no AttachPath. The trailing
				// separator is trimmed, so the SourcePath written below has none.
				var targetPath = ((string)(bravovo.SqlReadValue("SELECT AttachPath FROM OADP") ?? throw new InvalidOperationException())).TrimEnd(System.IO.Path.DirectorySeparatorChar);
				for (int i = 0; i < attachments.Count; ++i)
					if (attachments[i].Line.GetValueOrDefault() == 0)
					{
						// The line's ToString result serves as the local source path.
						string source = attachments[i].ToString(), target = System.IO.Path.Combine(targetPath, attachments[i].FileName);
						if (source.ToLowerInvariant() != target.ToLowerInvariant())
						{
							// Overwrites any file of that name in the target folder.
							bravovo.FileUpload(source, target, true);
							attachments[i].SourcePath = targetPath;
						}
					}
			}
			return bravovo;
		}

		/// <summary>
		/// Uploads only a non-empty rooted path, overwriting, to targetPath under the same file
		/// name, and returns the new path. Null, empty or relative sources, and sources already at
		/// the target when compared case-insensitively, come back unchanged.
		/// </summary>
		public static string TryUploadAttachment(this INonTransactableSb1Client bravovo, string source, string targetPath)
		{
			if (source?.Length > 0 && System.IO.Path.IsPathRooted(source))
			{
				var target = System.IO.Path.Combine(targetPath, System.IO.Path.GetFileName(source));
				if (source.ToLowerInvariant() != target.ToLowerInvariant())
				{
					bravovo.FileUpload(source, target, true);
					return target;
				}
			}
			return source;
		}

		#endregion

		#region WddSetDecision

		/// <summary>
		/// Both overloads pack the decision and remarks, and in the second also user name and
		/// password, into an ApprovalRequestDecision for the client.
		/// </summary>
		public static void WddSetDecision(this INonTransactableSb1Client bravovo, int code, BoApprovalRequestDecisionEnum decision, string remarks) => bravovo.WddSetDecision(code, new ApprovalRequestDecision(decision, remarks));
		public static void WddSetDecision(this INonTransactableSb1Client bravovo, int code, BoApprovalRequestDecisionEnum decision, string remarks, string userName, string password) => bravovo.WddSetDecision(code, new ApprovalRequestDecision(decision, remarks, userName, password));

		#endregion
	}

	#endregion
}
