// Part of the stand-in for the ERP back-end service (see README, "Stand-ins").
// Activities (OCLG), service calls (OSCL with their SCL5 lines), contact persons (OCPR) and
// business-object rows, read with the client library's own loading code and written back to the
// same tables the app's SQL reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using BusinessPartner = BRAVOVO.Client.BusinessPartner;
using ContactEmployee = BRAVOVO.Client.ContactEmployee;
using DataAccess;

namespace ErpService
{
    public partial class BusinessObjects
    {
        readonly SqlRunner runner;
        readonly LocalClient client;

        public BusinessObjects(SqlRunner runner, LocalClient client)
        {
            this.runner = runner;
            this.client = client;
        }

        #region Activities

        public Contact GetActivity(int activityCode) => new Contact(client.UFsGet(Contact.TableName), client, activityCode);

        public int AddActivity(Contact activity)
        {
            var columns = Columns(activity);
            int code = (int)runner.ReadScalar($"INSERT INTO OCLG ({string.Join(", ", columns.Keys)}) VALUES ({string.Join(", ", columns.Keys.Select((c, i) => "@p" + i))}) RETURNING ClgCode",
                columns.Keys.Select((c, i) => "@p" + i).ToArray(), columns.Values.ToArray());
            SaveActivityParts(activity, code);
            return code;
        }

        public void UpdateActivity(Contact activity)
        {
            int code = activity.ActivityCode ?? throw new ArgumentException("La actividad no tiene código.");
            var columns = Columns(activity);
            if (columns.Count > 0)
                UpdateColumns(Contact.TableName, columns, code, "ClgCode");
            SaveActivityParts(activity, code);
        }

        public void DeleteActivity(int activityCode) =>
            runner.Execute("DELETE FROM OCLG WHERE ClgCode = @code", new[] { "@code" }, new object[] { activityCode }, 30);

        void SaveActivityParts(Contact activity, int code)
        {
            UserFieldStore.Write(runner, Contact.TableName, activity.UserFields, new[] { "ClgCode" }, new object[] { code });
            var atcEntry = SaveAttachments(activity.Attachments, runner.ReadScalar("SELECT AtcEntry FROM OCLG WHERE ClgCode = @code", new[] { "@code" }, new object[] { code }) as int?);
            if (atcEntry != null)
                runner.Execute("UPDATE OCLG SET AtcEntry = @atc WHERE ClgCode = @code", new[] { "@atc", "@code" }, new object[] { atcEntry, code }, 30);
        }

        /// <summary>
        /// The columns and values of an activity's or a project's properties: plain columns as they
        /// are, CASE formulas turned back into the codes they read.
        /// </summary>
        static Dictionary<string, object> Columns(object activity)
        {
            var data = (Dictionary<string, object>)activity.GetType().GetField("data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(activity);
            var columns = new Dictionary<string, object>();
            foreach (var property in activity.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.SetMethod?.IsPublic == true && data.ContainsKey(p.Name)))
            {
                var attribute = property.GetCustomAttribute<QueryParameterAttribute>();
                if (attribute?.IsPrimaryKey == true || property.GetCustomAttribute<NonQueryParameterAttribute>() != null)
                    continue;
                var expression = attribute == null ? property.Name : attribute.Formula != null ? string.Format(attribute.Formula, attribute.FieldName ?? property.Name) : attribute.FieldName ?? property.Name;
                var value = data[property.Name];
                var caseExpression = Regex.Match(expression, @"^CASE\s+(\w+)\s");
                if (caseExpression.Success)
                {
                    var code = Regex.Matches(expression, @"WHEN\s+'([^']*)'\s+THEN\s+(-?\d+)").FirstOrDefault(m => value != null && m.Groups[2].Value == Convert.ToInt32(value).ToString());
                    columns[caseExpression.Groups[1].Value] = code?.Groups[1].Value;
                }
                else if (Regex.IsMatch(expression, @"^\w+$"))
                    columns[expression] = value;
            }
            return columns;
        }

        /// <summary>
        /// New attachment lines (no line number yet) become ATC1 rows of the entry, which is
        /// created when there is none; the files were uploaded by the client already.
        /// </summary>
        int? SaveAttachments(Attachments attachments, int? atcEntry)
        {
            var added = attachments?.Where(a => (a.Line ?? 0) == 0).ToList() ?? new List<Attachment>();
            if (added.Count == 0)
                return null;
            atcEntry ??= NextEntry("ATC1", "AbsEntry");
            foreach (var attachment in added)
                runner.Execute("INSERT INTO ATC1 (AbsEntry, Line, srcPath, trgtPath, FileName, FileExt, Date) VALUES (@entry, (SELECT ISNULL(MAX(Line), 0) + 1 FROM ATC1 WHERE AbsEntry = @entry), @path, @path, @name, @ext, GETDATE())",
                    new[] { "@entry", "@path", "@name", "@ext" },
                    new object[] { atcEntry, attachment.SourcePath, Path.GetFileNameWithoutExtension(attachment.FileName), Path.GetExtension(attachment.FileName).TrimStart('.') }, 30);
            return atcEntry;
        }

        #endregion

        #region Service calls

        public ServiceCall GetServiceCall(int callID) => new ServiceCall(client, callID).Resolve();

        /// <summary>
        /// Saves the fields the app changes on a call, its user fields and those of its activity
        /// lines.
        /// </summary>
        public void UpdateServiceCall(ServiceCall call)
        {
            runner.Execute("UPDATE OSCL SET status = @status, resolution = @resolution, subject = @subject, descrption = @description, ProSubType = @proSubType, " +
                "closeDate = @closeDate, closeTime = @closeTime WHERE callID = @callID",
                new[] { "@status", "@resolution", "@subject", "@description", "@proSubType", "@closeDate", "@closeTime", "@callID" },
                new object[] { call.Status, call.Resolution, call.Subject, call.Description, call.ProblemSubType, call.ClosingDate,
                    call.ClosingTimeEx is DateTime time ? (short)(time.Hour * 100 + time.Minute) : null, call.ServiceCallID }, 30);
            UserFieldStore.Write(runner, "OSCL", call.UserFields, new[] { "callID" }, new object[] { call.ServiceCallID });
            foreach (var line in call.Activities ?? Enumerable.Empty<ServiceCallActivity>())
                UserFieldStore.Write(runner, "SCL5", line.UserFields, new[] { "SrvcCallId", "Line" }, new object[] { call.ServiceCallID, line.LineNum });
        }

        #endregion

        #region Contact persons

        /// <summary>
        /// OCPR columns by the contact person's fields.
        /// </summary>
        static readonly (string Field, string Column)[] ContactColumns =
        {
            ("address", "Address"), ("cardCode", "CardCode"), ("cityOfBirth", "BirthCity"), ("dateOfBirth", "BirthDate"), ("e_Mail", "E_MailL"),
            ("emailGroupCode", "EmlGrpCode"), ("fax", "Fax"), ("firstName", "FirstName"), ("lastName", "LastName"), ("middleName", "MiddleName"),
            ("mobilePhone", "Cellolar"), ("name", "Name"), ("pager", "Pager"), ("password", "Password"), ("phone1", "Tel1"), ("phone2", "Tel2"),
            ("placeOfBirth", "BirthPlace"), ("position", "Position"), ("profession", "Profession"), ("remarks1", "Notes1"), ("remarks2", "Notes2"), ("title", "Title"),
        };

        public int AddContact(ContactEmployee contact)
        {
            var names = ContactColumns.Select((c, i) => "@p" + i).ToArray();
            int code = (int)runner.ReadScalar($"INSERT INTO OCPR ({string.Join(", ", ContactColumns.Select(c => c.Column))}, Active) VALUES ({string.Join(", ", names)}, @active) RETURNING CntctCode",
                names.Append("@active").ToArray(), ContactColumns.Select(c => Member(contact, c.Field)).Append(Active(contact)).ToArray());
            UserFieldStore.Write(runner, "OCPR", contact.UserFields, new[] { "CntctCode" }, new object[] { code });
            return code;
        }

        public void UpdateContact(ContactEmployee contact)
        {
            var names = ContactColumns.Select((c, i) => "@p" + i).ToArray();
            runner.Execute($"UPDATE OCPR SET {string.Join(", ", ContactColumns.Select((c, i) => $"{c.Column} = @p{i}"))}, Active = @active WHERE CntctCode = @code",
                names.Append("@active").Append("@code").ToArray(), ContactColumns.Select(c => Member(contact, c.Field)).Append(Active(contact)).Append(contact.InternalCode).ToArray(), 30);
            UserFieldStore.Write(runner, "OCPR", contact.UserFields, new[] { "CntctCode" }, new object[] { contact.InternalCode });
        }

        static string Active(ContactEmployee contact) => (BoYesNoEnum?)Member(contact, "active") == BoYesNoEnum.tNO ? "N" : "Y";

        #endregion

        #region Business-object rows

        /// <summary>
        /// Tables and key columns of the business objects whose rows can be written by column.
        /// </summary>
        static readonly Dictionary<string, (string Table, string Key)> RowTables = new()
        {
            { nameof(BoObjectTypes.oEmployeesInfo), ("OHEM", "empID") },
            { nameof(BoObjectTypes.oBusinessPartners), ("OCRD", "CardCode") },
            { nameof(BoObjectTypes.oContacts), ("OCLG", "ClgCode") },
            { nameof(BoObjectTypes.oServiceCalls), ("OSCL", "callID") },
            { nameof(BoObjectTypes.oCustomerEquipmentCards), ("OINS", "insID") },
            { nameof(BoObjectTypes.oItems), ("OITM", "ItemCode") },
        };

        public BobResult UpdateRow(BobDataRow row)
        {
            try
            {
                var target = BobTable(row.ObjectType);
                return new BobResult { ErrorCode = 0, ObjectType = row.ObjectType, ObjectKey = SaveRow(target.Table, target.Key, row.ObjectKey, row.Properties, false, row.ObjectType) };
            }
            catch (Exception ex)
            {
                return ex.GetBobResult(row.ObjectType, row.ObjectKey);
            }
        }

        #endregion

        #region Fields and rows

        /// <summary>
        /// A field of the type or of its bases, public or not; null where there is none.
        /// </summary>
        static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is { } field)
                    return field;
            return null;
        }

        static object Member(object bob, string name) =>
            Field(bob.GetType(), name) is { } field ? field.GetValue(bob) : bob.GetType().GetProperty(name).GetValue(bob);

        void InsertColumns(string table, Dictionary<string, object> columns) =>
            runner.Execute($"INSERT INTO {table} ({string.Join(", ", columns.Keys)}) VALUES ({string.Join(", ", columns.Keys.Select((c, i) => "@p" + i))})",
                columns.Keys.Select((c, i) => "@p" + i).ToArray(), columns.Values.ToArray(), 30);

        int UpdateColumns(string table, Dictionary<string, object> columns, object key, string keyColumn = "DocEntry") =>
            runner.Execute($"UPDATE {table} SET {string.Join(", ", columns.Keys.Select((c, i) => $"{c} = @p{i}"))} WHERE {keyColumn} = @key",
                columns.Keys.Select((c, i) => "@p" + i).Append("@key").ToArray(), columns.Values.Append(key).ToArray(), 30);

        int NextEntry(string table, string column = "DocEntry") =>
            Convert.ToInt32(runner.ReadScalar($"SELECT ISNULL(MAX({column}), 0) + 1 FROM {table}", null, null));

        #endregion
    }
}
