/*
 * Maps business-object, SQL, user-field, file, rate, UDO and password operations onto HTTP routes
 * relative to the base URI, sending them through the inherited Http* methods. Typed create, read,
 * update and delete calls go through BobAdd, BobGet, BobDelete and BobUpdate. These pick the route
 * segment from BobUri by the compile-time model type. For adds and updates they upload attachments
 * first when the model supports them. Models read back are handed this client through SetBravovo
 * so they can make their own follow-up calls. Company info, user-field definitions and the typed
 * collections are fetched or built on first use and then kept in instance fields.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using TelviTix;
using WebApi.Client.Http;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using DataAccess;
using Errors = System.Collections.Generic.Dictionary<int, string>;
using System.IO;
using System.Web;
using System.Reflection;

namespace BRAVOVO.Client.Http
{
    public class Sb1Client : DataContractClientBase<Sb1ExceptionResponse>, ISecuredApp, INonTransactableSb1Client, ISqlDataSource
    {
        protected string userName;
        protected string companyName;
        protected string companyDB;
        protected string localCurrency;
        protected string systemCurrency;
        protected string sapUserName;
        protected UserInfo userInfo;
        /// <summary>
        /// Per-table user-field definitions, keyed by table name. UFsGet creates the cache on first
        /// use, and it lives as long as this client.
        /// </summary>
        protected Dictionary<string, Dictionary<string, Field>> ufCache;
        protected Documents documents;
        protected BusinessPartners businessPartners;
        protected JournalEntries journalEntries;
        protected Contacts contacts;
        protected ServiceCalls serviceCalls;
        protected CustomerEquipmentCards customerEquipmentCards;
        protected ServiceContracts serviceContracts;
        protected KnowledgeBaseSolutions knowledgeBaseSolutions;
        protected BinLocations binLocations;
        protected WarehouseSublevelCodes warehouseSublevelCodes;
        protected SalesPersons salesPersons;
        protected StockTransfers stockTransfers;
        protected LandedCosts landedCosts;
        /// <summary>
        /// Shared by all instances. Maps each model type to its non-public instance property named
        /// BRAVOVO. A type without that property maps to null, so the reflection lookup runs once
        /// per type either way.
        /// </summary>
        protected static ConcurrentDictionary<Type, PropertyInfo> setBravovo = new ConcurrentDictionary<Type, PropertyInfo>();
        /// <summary>
        /// Route segment for each model type. The Bob* methods index this with typeof(T). T is the
        /// generic argument, not the runtime type, so a type missing from this map throws
        /// KeyNotFoundException.
        /// </summary>
        protected static IReadOnlyDictionary<Type, string> BobUri = new Dictionary<Type, string>()
        {
            { typeof(Document), "doc" },
            { typeof(BusinessPartner), "crd" },
            { typeof(ContactEmployee), "cpr" },
            { typeof(JournalEntry), "jdt" },
            { typeof(Models.Contact), "clg" },
            { typeof(ServiceCall), "scl" },
            { typeof(CustomerEquipmentCard), "ins" },
            { typeof(ServiceContract), "ctr" },
            { typeof(KnowledgeBaseSolution), "slt" },
            { typeof(BinLocation), "bin" },
            { typeof(WarehouseSublevelCode), "bsl" },
            { typeof(SalesPerson), "slp" },
            { typeof(StockTransfer), "wtr" },
            { typeof(LandedCost), "ipf" },
            { typeof(Project), "prj" }
        };
        /// <summary>
        /// Maps each approval-request status to a one-letter code.
        /// </summary>
        protected static readonly Dictionary<BoApprovalRequestStatusEnum, string> arValueFromStatuses = new Dictionary<BoApprovalRequestStatusEnum, string>
        {
            { BoApprovalRequestStatusEnum.arsPending, "W" },
            { BoApprovalRequestStatusEnum.arsApproved, "Y" },
            { BoApprovalRequestStatusEnum.arsNotApproved, "N" },
            { BoApprovalRequestStatusEnum.arsPendingWOCorrections, "P" },
            { BoApprovalRequestStatusEnum.arsConditionallyApproved, "A" },
            { BoApprovalRequestStatusEnum.arsCancelled, "C" }
        };

        public Sb1Client(HttpMessageHandler handler, string baseUri, string companyDB, string userName, string password = null) : base(handler, baseUri, companyDB != null && userName != null ? companyDB + @"\" + userName?.ToLowerInvariant() : null, companyDB != null && userName != null && password != null ? (companyDB + @"\" + userName?.ToLowerInvariant() + password).ToBytes().ToMD5Hash() : null)
        {
            // Built the same way as the name passed to the base, so the password calls identify
            // the same user.
            if (companyDB != null && userName != null)
                this.userName = companyDB + @"\" + userName?.ToLowerInvariant();
        }

        /// <summary>
        /// Uses a fresh HttpClientHandler in place of a caller-supplied handler.
        /// </summary>
        public Sb1Client(string baseUri, string companyDB, string userName, string password = null) : this(new HttpClientHandler(), baseUri, companyDB, userName, password)
        {
        }

        /// <summary>
        /// No credentials are given, so the base gets null for both user and hash, and userName
        /// stays null.
        /// </summary>
        public Sb1Client(HttpMessageHandler handler, string baseUri) : this(handler, baseUri, null, null, null)
        {
        }

        public Sb1Client(string baseUri) : this(new HttpClientHandler(), baseUri, null, null, null)
        {
        }

        /// <summary>
        /// Uses its own HttpClient rather than the inherited one. It blocks on the GET and throws
        /// HttpRequestException when the status is not a success code.
        /// </summary>
        public void Test()
        {
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Get, baseUri + "test"))
                client.SendAsync(request).ConfigureAwait(false).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        public string[] GetDatabases() => HttpGetObject<string[]>("inf/databases");

        public void SendInternalMessage(string[] userCodes, string subject, string text, BoMsgPriorities priority)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the same instance so calls can be chained around an HTTP result. When T has no
        /// BRAVOVO property, the cached null skips SetValue and the object is returned unchanged.
        /// </summary>
        protected virtual T SetBravovo<T>(T doc, INonTransactableSb1Client bravovo)
        {
            setBravovo.GetOrAdd(typeof(T), key => key.GetProperty("BRAVOVO", BindingFlags.Instance | BindingFlags.NonPublic))?.SetValue(doc, bravovo);
            return doc;
        }

        /// <summary>
        /// TCode is whatever key type the server returns for the route, for example int, string or
        /// BobData. When the model implements ISupportsAttachments, Sb1Tools.AtcUpload runs first,
        /// and the client it returns (as Sb1Client) posts the object.
        /// </summary>
        protected virtual TCode BobAdd<TCode, TBob>(TBob bob) where TBob : class
        {
            var thisClient = bob is ISupportsAttachments withAttachments ? Sb1Tools.AtcUpload(this, withAttachments) as Sb1Client : this;
            return thisClient.HttpPostObject<TCode, TBob>(BobUri[typeof(TBob)], bob);
        }

        /// <summary>
        /// A BobData id becomes "{numeric ObjectType}/{ObjectKey}". For example, type value 17 and
        /// key 5 on a Document give "doc/17/5". Any other id is URL-encoded from ToString(), so the
        /// card code "C 01" gives "crd/C+01".
        /// </summary>
        protected virtual void BobDelete<T>(object bobId) =>
            HttpDeleteRequest(BobUri[typeof(T)] + "/" + (bobId is BobData boId ? $"{(int)boId.ObjectType}/{boId.ObjectKey}" : HttpUtility.UrlEncode(bobId.ToString())));

        /// <summary>
        /// Uses the same path rules as BobDelete. With duplicate true, "?duplicate=true" is
        /// appended. The result is bound to this client before it is returned.
        /// </summary>
        protected virtual T BobGet<T>(object bobId, bool duplicate = false) where T: class =>
            SetBravovo(HttpGetObject<T>(BobUri[typeof(T)] + "/" + (bobId is BobData boId ? $"{(int)boId.ObjectType}/{boId.ObjectKey}" : HttpUtility.UrlEncode(bobId.ToString())) + (duplicate ? "?duplicate=true" : "")), this);

        /// <summary>
        /// No key appears in the path; the PUT body carries the whole model. The attachment upload
        /// follows the same rule as BobAdd.
        /// </summary>
        protected virtual void BobUpdate<T>(T bob) where T: class
        {
            var thisClient = bob is ISupportsAttachments withAttachments ? Sb1Tools.AtcUpload(this, withAttachments) as Sb1Client : this;
            thisClient.HttpPutObject(BobUri[typeof(T)], bob);
        }

        /// <summary>
        /// Depends on the userName set by a credentialed constructor.
        /// </summary>
        public void ResetPassword() => HttpPutObject("pwd/reset", new PasswordData(userName));

        public void ChangePassword(string veriCode, string newPassword) => HttpPutObject("pwd/change", new PasswordData(userName, veriCode, newPassword));

        /// <summary>
        /// The value is fetched on first read and then cached. A null response is not cached, so
        /// the next read asks the server again.
        /// </summary>
        public string CompanyName { get => companyName ?? (companyName = HttpGetObject<string>("inf/adm/CompnyName")); }

        /// <summary>
        /// The constructor's companyDB argument only goes into the user name and is never stored
        /// here, so the first read always comes from the server.
        /// </summary>
        public string CompanyDB { get => companyDB ?? (companyDB = HttpGetObject<string>("inf/CompanyDB")); }

        public string LocalCurrency { get => localCurrency ?? (localCurrency = HttpGetObject<string>("inf/adm/MainCurncy")); }

        public string SystemCurrency { get => systemCurrency ?? (systemCurrency = HttpGetObject<string>("inf/adm/SysCurrncy")); }

        public string SapUserName { get => sapUserName ?? (sapUserName = HttpGetObject<string>("inf/SapUserName")); }

        public UserInfo UserInfo { get => userInfo ?? (userInfo = HttpGetObject<UserInfo>("inf/UserData")); }

        /// <summary>
        /// Every Sql* method wraps the query and its parallel name and value arrays in a QueryInfo
        /// and POSTs it. Only the sub-route and the result type differ.
        /// </summary>
        public Dictionary<string, IEnumerable<Dictionary<string, object>>> SqlReadAll(string query, string[] paramNames, object[] paramValues) => HttpPostObject<Dictionary<string, IEnumerable<Dictionary<string, object>>>, QueryInfo>("sql/all", new QueryInfo(query, paramNames, paramValues));

        public IEnumerable<Dictionary<string, object>> SqlReadTable(string query, string[] paramNames, object[] paramValues) => HttpPostObject<IEnumerable<Dictionary<string, object>>, QueryInfo>("sql", new QueryInfo(query, paramNames, paramValues));

        public Dictionary<string, object> SqlReadRow(string query, string[] paramNames, object[] paramValues) => HttpPostObject<Dictionary<string, object>, QueryInfo>("sql/row", new QueryInfo(query, paramNames, paramValues));

        public object SqlReadValue(string query, string[] paramNames, object[] paramValues) => HttpPostObject<object, QueryInfo>("sql/scalar", new QueryInfo(query, paramNames, paramValues));

        /// <summary>
        /// The timeout travels in the query string, not in the QueryInfo body.
        /// </summary>
        public int SqlExecute(string query, string[] paramNames, object[] paramValues, int timeOut) => HttpPostObject<int, QueryInfo>($"sql/script?timeOut={timeOut}", new QueryInfo(query, paramNames, paramValues));

        /// <summary>
        /// The explicit ISqlDataSource members forward to the public Sql* methods, so code that
        /// holds the interface uses the same "sql" routes.
        /// </summary>
        Dictionary<string, IEnumerable<Dictionary<string, object>>> ISqlDataSource.ReadAll(string query, string[] paramNames, object[] paramValues) => SqlReadAll(query, paramNames, paramValues);

        IEnumerable<Dictionary<string, object>> ISqlDataSource.ReadTable(string query, string[] paramNames, object[] paramValues) => SqlReadTable(query, paramNames, paramValues);

        Dictionary<string, object> ISqlDataSource.ReadRow(string query, string[] paramNames, object[] paramValues) => SqlReadRow(query, paramNames, paramValues);

        object ISqlDataSource.ReadScalar(string query, string[] paramNames, object[] paramValues) => SqlReadValue(query, paramNames, paramValues);

        int ISqlDataSource.Execute(string query, string[] paramNames, object[] paramValues, int timeOut)
        {
            return SqlExecute(query, paramNames, paramValues, timeOut);
        }

        /// <summary>
        /// Posts to the "sap" routes instead of "sql". BPAddress reads its CRD1 row through
        /// SapReadRow.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> SapReadTable(string query, string[] paramNames, object[] paramValues) => 
            HttpPostObject<IEnumerable<Dictionary<string, object>>, DataAccess.QueryInfo>("sap", new DataAccess.QueryInfo(query, paramNames, paramValues));

        public Dictionary<string, object> SapReadRow(string query, string[] paramNames, object[] paramValues) => 
            HttpPostObject<Dictionary<string, object>, DataAccess.QueryInfo>("sap/row", new DataAccess.QueryInfo(query, paramNames, paramValues));

        public object SapReadValue(string query, string[] paramNames, object[] paramValues) => 
            HttpPostObject<object, DataAccess.QueryInfo>("sap/scalar", new DataAccess.QueryInfo(query, paramNames, paramValues));

        /// <summary>
        /// Builds one UserField per cached definition with its default value. A string default is
        /// passed only when the field has valid values; otherwise that argument is null.
        /// </summary>
        public IEnumerable<UserField> UFDataGetDef(string tableName)
            => UFsGet(tableName).Values.Select(uf => new UserField(uf, uf.DefaultValue, uf.ValidValues.Count > 0 ? uf.DefaultStrValue : null));

        /// <summary>
        /// The table name goes in the query slot of QueryInfo, and the filter fields and values are
        /// matched by position. BPAddress filters on CardCode and LineNum.
        /// </summary>
        public IEnumerable<UserField> UFDataRead(string tableName, string[] filterFields, object[] filterValues)
            => HttpPostObject<IEnumerable<UserField>, DataAccess.QueryInfo>("ufs", new DataAccess.QueryInfo(tableName, filterFields, filterValues));

        /// <summary>
        /// The table name is appended to "ufs/" without URL encoding. The fetched definitions are
        /// reused for later calls with the same name.
        /// </summary>
        public Dictionary<string, Field> UFsGet(string tableName) => (ufCache ?? (ufCache = new Dictionary<string, Dictionary<string, Field>>()))
            .GetOrAdd(tableName, key => HttpGetObject<Dictionary<string, Field>>("ufs/" + key));

        public IEnumerable<ValidValue> UFValidValuesRead(string tableName, string fieldName)
        {
            throw new NotImplementedException();
        }

        public Attachments AtcGet(int absEntry) => HttpGetObject<Attachments>($"atc/{absEntry}");

        /// <summary>
        /// The remote path is URL-encoded into the query string, and the body is read as binary.
        /// </summary>
        public Stream FileDownload(string remoteFile) => HttpGetStream("fso?filePath=" + HttpUtility.UrlEncode(remoteFile), DataFormat.Binary);

        /// <summary>
        /// The overwrite flag is appended through bool.ToString, giving "&amp;overwrite=True" or
        /// "&amp;overwrite=False".
        /// </summary>
        public void FileUpload(Stream clientStream, string remoteFile, bool overwrite) => HttpPostStream("fso?filePath=" + HttpUtility.UrlEncode(remoteFile) + "&overwrite=" + overwrite, clientStream, DataFormat.Binary);

        /// <summary>
        /// The date is formatted as yyyy-MM-dd in the path. The explicit cast from object is an
        /// unboxing, so the response must deserialize to a boxed decimal.
        /// </summary>
        public decimal RttGet(string currency, DateTime rateDate) => (decimal)HttpGetObject<object>($"rtt/{rateDate:yyyy-MM-dd}/{currency}");

        /// <summary>
        /// Queries with parameters in the query string and takes Rate from the first row. An empty
        /// result makes First() throw InvalidOperationException.
        /// </summary>
        public decimal RttRead(string currency, DateTime rateDate) =>
            (decimal)HttpGetObject<IEnumerable<Dictionary<string, object>>>($"rtt?rateDate={rateDate:yyyy-MM-dd}&currency={currency}").First()["Rate"];

        public void RttSet(string currency, DateTime rateDate, decimal value) => HttpPutObject<object>($"rtt/{rateDate:yyyy-MM-dd}/{currency}", value);

        /// <summary>
        /// Sends a PUT with no body and blocks on Wait, so a failure surfaces wrapped in an
        /// AggregateException.
        /// </summary>
        public void UpdateExchangeRates(DateTime date) => HttpRequest(HttpMethod.Put, $"rtt/{date:yyyy-MM-dd}").Wait();

        /// <summary>
        /// Only the item code goes in the path, URL-encoded. The other pricing inputs travel in a
        /// GetItemPrice object.
        /// </summary>
        public ItemPrice GetItemPrice(string cardCode, string itemCode, int uomEntry, decimal quantity, string currency, DateTime refDate, int listNum) =>
            HttpGetObject<ItemPrice, GetItemPrice>("pln/" + HttpUtility.UrlEncode(itemCode), new GetItemPrice { CardCode = cardCode, UomEntry = uomEntry, Quantity = quantity, Currency = currency, RefDate = refDate, ListNum = listNum });

        public void BobDataAdd(BoObjectTypes objType, IEnumerable<BobChildDataRow> data) => HttpPostObject($"bob/{(int)objType}", data);

        /// <summary>
        /// The deletion is sent as a PUT carrying the key collection in the body. skipNotFound is
        /// passed through in the query string.
        /// </summary>
        public void BobDataDelete(BoObjectTypes objType, System.Collections.IEnumerable keys, bool skipNotFound) => HttpPutObject($"bob/{(int)objType}?skipNotFound={skipNotFound}", keys);

        public BobResult BobDataRowAdd(BobDataRow dataRow) => HttpPostObject<BobResult, BobDataRow>("bob", dataRow);

        /// <summary>
        /// Reports a server-side failure as a BobResult instead of throwing. ErrorCode 0 means the
        /// delete succeeded.
        /// </summary>
        public BobResult BobDataRowDelete(BobData bobData)
        {
            try
            {
                HttpDeleteObject("bob", bobData);
                return new BobResult { ErrorCode = 0 };
            }
            catch (Exception error) when (error.TrySimplify() is Sb1Exception ex)
            {
                return new BobResult { ErrorCode = ex.ErrorCode, ErrorDescription = ex.Message, ObjectType = bobData.ObjectType.ToString(), ObjectKey = bobData.ObjectKey};
            }
        }

        public BobDataRow BobDataRowGet(BobData bobData) => HttpGetObject<BobDataRow>($"bob/{(int)bobData.ObjectType}/{HttpUtility.UrlEncode(bobData.ObjectKey.ToString())}");

        public BobResult BobDataRowUpdate(BobDataRow dataRow) => HttpPutObject<BobResult, BobDataRow>("bob", dataRow);

        public void BobDataUpdate(BoObjectTypes objType, IEnumerable<BobDataRow> data, bool canAdd) => HttpPutObject($"bob/{(int)objType}?canAdd={canAdd}", data);

        public void UdoDataAdd(string udoCode, IEnumerable<BobChildDataRow> data) => HttpPostObject("udo/" + HttpUtility.UrlEncode(udoCode), data);

        public void UdoDataDelete(string udoCode, System.Collections.IEnumerable keys, bool skipNotFound) => HttpPutObject($"udo/{HttpUtility.UrlEncode(udoCode)}?skipNotFound={skipNotFound}", keys);

        /// <summary>
        /// The UDO code is URL-encoded into the path on every udo route.
        /// </summary>
        public BobDataRow UdoDataRowAdd(string udoCode, BobChildDataRow dataRow) => HttpPostObject<BobDataRow, BobChildDataRow>("udo/" + HttpUtility.UrlEncode(udoCode), dataRow);

        public void UdoDataRowDelete(string udoCode, object key) => HttpDeleteRequest("udo/" + HttpUtility.UrlEncode(udoCode) + "/" + HttpUtility.UrlEncode(key.ToString()));

        public BobChildDataRow UdoDataRowGet(string udoCode, object key) => HttpGetObject<BobChildDataRow>("udo/" + HttpUtility.UrlEncode(udoCode) + "/" + HttpUtility.UrlEncode(key.ToString()));

        /// <summary>
        /// Sent as a POST to the same route as UdoDataRowAdd.
        /// </summary>
        public void UdoDataRowUpdate(string udoCode, BobChildDataRow dataRow) => HttpPostObject("udo/" + HttpUtility.UrlEncode(udoCode), dataRow);

        public void UdoDataUpdate(string udoCode, IEnumerable<BobChildDataRow> data, bool canAdd) => HttpPostObject($"udo/{HttpUtility.UrlEncode(udoCode)}?canAdd={canAdd}", data);

        public void WddSetDecision(int code, ApprovalRequestDecision decision) => HttpPutObject($"wdd/{code}", decision);

        /// <summary>
        /// Posts directly instead of through BobAdd, so no attachment upload runs, and the returned
        /// code is discarded.
        /// </summary>
        public void PrjAdd(Project prjData) => HttpPostObject<string, Project>(BobUri[typeof(Project)], prjData);

        public void PrjDelete(string code) => BobDelete<Project>(code);

        public Project PrjGet(string code) => BobGet<Project>(code);

        public void PrjUpdate(Project prjData) => HttpPutObject(BobUri[typeof(Project)], prjData);

        public BobData DocAdd(Document docData) => BobAdd<BobData, Document>(docData);

        public void DocClose(BobData id) => HttpPutRequest($"doc/close/{(int)id.ObjectType}/{id.ObjectKey}");

        public Document DocCopy(BobData id, BoObjectTypes destObjType, bool draft) => 
            SetBravovo(HttpGetObject<Document>($"doc/copy/{(int)id.ObjectType}/{id.ObjectKey}/{(int)destObjType}?draft={draft}"), this);

        /// <summary>
        /// The entry numbers are joined with spaces into one path segment. For example, entries 1,
        /// 2 and 3 give ".../1 2 3". An empty array leaves that segment empty.
        /// </summary>
        public Document DocCopyFrom(BoObjectTypes objType, int[] docEntries, Document destDoc) => 
            SetBravovo(HttpPostObject<Document, Document>($"doc/copy/{(int)objType}/{string.Join(" ", docEntries)}", destDoc), this);

        public void DocDelete(BobData id) => BobDelete<Document>(id);

        /// <summary>
        /// Unlike DocCopy, the path has no "copy" part and no draft flag.
        /// </summary>
        public Document DocDuplicate(BobData id, BoObjectTypes destObjType) => SetBravovo(HttpGetObject<Document>($"doc/{(int)id.ObjectType}/{id.ObjectKey}/{(int)destObjType}"), this);

        /// <summary>
        /// Issues a HEAD request and blocks on Result. 200 means true and 404 means false. Any
        /// other status throws NotImplementedException.
        /// </summary>
        public bool DocExists(BobData id)
        {
            switch (HttpRequestStatus(HttpMethod.Head, $"doc/{(int)id.ObjectType}/{id.ObjectKey}").Result)
            {
                case System.Net.HttpStatusCode.OK:
                    return true;
                case System.Net.HttpStatusCode.NotFound:
                    return false;
                default:
                    throw new NotImplementedException();
            }
        }

        public Document DocGenerateCancellation(BobData id) => SetBravovo(HttpGetObject<Document>($"doc/cancel/{(int)id.ObjectType}/{id.ObjectKey}"), this);

        public Document DocGet(BobData id) => BobGet<Document>(id);

        /// <summary>
        /// The entry number is posted as a bare body value rather than inside an object.
        /// </summary>
        public BobData DocSaveDraftTo(int docEntry) => HttpPostObject<BobData, object>("doc/saveDraftTo", docEntry);

        public void DocUpdate(Document docData) => BobUpdate(docData);

        public int CprAdd(ContactEmployee cprData) => BobAdd<int, ContactEmployee>(cprData);

        public void CprUpdate(ContactEmployee cprData) => BobUpdate(cprData);

        /// <summary>
        /// The card code returned by the server is discarded.
        /// </summary>
        public void CrdAdd(BusinessPartner crdData) => BobAdd<string, BusinessPartner>(crdData);

        public void CrdDelete(string cardCode) => BobDelete<BusinessPartner>(cardCode);

        /// <summary>
        /// The same GET as CrdGet, with the duplicate flag set.
        /// </summary>
        public BusinessPartner CrdDuplicate(string cardCode) => BobGet<BusinessPartner>(cardCode, true);

        public BusinessPartner CrdGet(string cardCode) => BobGet<BusinessPartner>(cardCode);

        public void CrdUpdate(BusinessPartner crdData) => BobUpdate(crdData);

        public int JdtAdd(JournalEntry jdtData) => BobAdd<int, JournalEntry>(jdtData);

        public JournalEntry JdtDuplicate(int jdtNum) => BobGet<JournalEntry>(jdtNum, true);

        public JournalEntry JdtGet(int jdtNum) => BobGet<JournalEntry>(jdtNum);

        public void JdtUpdate(JournalEntry jdtData) => BobUpdate(jdtData);

        /// <summary>
        /// Like PrjAdd, this bypasses BobAdd, so contacts get no attachment upload.
        /// </summary>
        public int ClgAdd(Models.Contact clgData) => HttpPostObject<int, Models.Contact>(BobUri[typeof(Models.Contact)], clgData);

        public void ClgDelete(int activityCode) => BobDelete<Models.Contact>(activityCode);

        public Models.Contact ClgGet(int activityCode) => BobGet<Models.Contact>(activityCode);

        public void ClgUpdate(Models.Contact clgData) => HttpPutObject(BobUri[typeof(Models.Contact)], clgData);

        public int SclAdd(ServiceCall sclData) => BobAdd<int, ServiceCall>(sclData);

        public ServiceCall SclGet(int serviceCallID) => BobGet<ServiceCall>(serviceCallID);

        public void SclUpdate(ServiceCall sclData) => BobUpdate(sclData);

        public int InsAdd(CustomerEquipmentCard insData) => BobAdd<int, CustomerEquipmentCard>(insData);

        public CustomerEquipmentCard InsDuplicate(int equipmentCardNum) => BobGet<CustomerEquipmentCard>(equipmentCardNum, true);

        public CustomerEquipmentCard InsGet(int equipmentCardNum) => BobGet<CustomerEquipmentCard>(equipmentCardNum);

        public void InsUpdate(CustomerEquipmentCard insData) => BobUpdate(insData);

        public int CtrAdd(ServiceContract ctrData) => BobAdd<int, ServiceContract>(ctrData);

        public ServiceContract CtrDuplicate(int contractID) => BobGet<ServiceContract>(contractID, true);

        public ServiceContract CtrGet(int contractID) => BobGet<ServiceContract>(contractID);

        public void CtrUpdate(ServiceContract ctrData) => BobUpdate(ctrData);

        public int SltAdd(KnowledgeBaseSolution sltData) => BobAdd<int, KnowledgeBaseSolution>(sltData);

        public void SltDelete(int solutionCode) => BobDelete<KnowledgeBaseSolution>(solutionCode);

        public KnowledgeBaseSolution SltGet(int solutionCode) => BobGet<KnowledgeBaseSolution>(solutionCode);

        public void SltUpdate(KnowledgeBaseSolution sltData) => BobUpdate(sltData);

        public int BinAdd(BinLocation binData) => BobAdd<int, BinLocation>(binData);

        public void BinDelete(int absEntry) => BobDelete<BinLocation>(absEntry);

        public BinLocation BinDuplicate(int absEntry) => BobGet<BinLocation>(absEntry, true);

        public BinLocation BinGet(int absEntry) => BobGet<BinLocation>(absEntry);

        public void BinUpdate(BinLocation binData) => BobUpdate(binData);

        public int BslAdd(WarehouseSublevelCode warehouseSublevelCode) => BobAdd<int, WarehouseSublevelCode>(warehouseSublevelCode);

        public void BslDelete(int absEntry) => BobDelete<WarehouseSublevelCode>(absEntry);

        public WarehouseSublevelCode BslGet(int absEntry) => BobGet<WarehouseSublevelCode>(absEntry);

        public void BslUpdate(WarehouseSublevelCode warehouseSublevelCode) => BobUpdate(warehouseSublevelCode);

        public int SlpAdd(SalesPerson salesPerson) => BobAdd<int, SalesPerson>(salesPerson);

        public void SlpDelete(int salesEmployeeCode) => BobDelete<SalesPerson>(salesEmployeeCode);

        public SalesPerson SlpGet(int salesEmployeeCode) => BobGet<SalesPerson>(salesEmployeeCode);

        public void SlpUpdate(SalesPerson salesPerson) => BobUpdate(salesPerson);

        public BobData WtrAdd(StockTransfer wtrData) => BobAdd<BobData, StockTransfer>(wtrData);

        public StockTransfer WtrDuplicate(BobData id) => BobGet<StockTransfer>(id, true);

        public StockTransfer WtrGet(BobData id) => BobGet<StockTransfer>(id);

        /// <summary>
        /// Returns an unsaved StockTransfer bound to this client. The server builds it from the
        /// given entry.
        /// </summary>
        public StockTransfer WtrReverse(int docEntry) => SetBravovo(HttpGetObject<StockTransfer>($"wtr/reverse/{docEntry}"), this);

        public void WtrUpdate(StockTransfer wtrData) => BobUpdate(wtrData);

        public int IpfAdd(LandedCost ipfData) => BobAdd<int, LandedCost>(ipfData);

        public LandedCost IpfGet(int docNum) => BobGet<LandedCost>(docNum);

        public void IpfUpdate(LandedCost ipfData) => BobUpdate(ipfData);

        /// <summary>
        /// The collection type must declare a non-public instance constructor that takes one
        /// ISb1Client parameter. This client is passed as that argument. If no such constructor
        /// exists, GetConstructor returns null and the Invoke call fails.
        /// </summary>
        protected T CreateCollection<T>() =>
            (T)typeof(T)
                .GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(ISb1Client) }, null)
                .Invoke(new object[] { this });

        /// <summary>
        /// Each collection is created on first access and then reused, and all of them share this
        /// client.
        /// </summary>
        public Documents Documents { get => documents ?? (documents = CreateCollection<Documents>()); }

        public BusinessPartners BusinessPartners { get => businessPartners ?? (businessPartners = CreateCollection<BusinessPartners>()); }

        public JournalEntries JournalEntries { get => journalEntries ?? (journalEntries = CreateCollection<JournalEntries>()); }

        public Contacts Contacts { get => contacts ?? (contacts = CreateCollection<Contacts>()); }

        public ServiceCalls ServiceCalls { get => serviceCalls ?? (serviceCalls = CreateCollection<ServiceCalls>()); }

        public CustomerEquipmentCards CustomerEquipmentCards { get => customerEquipmentCards ?? (customerEquipmentCards = CreateCollection<CustomerEquipmentCards>()); }

        public ServiceContracts ServiceContracts { get => serviceContracts ?? (serviceContracts = CreateCollection<ServiceContracts>()); }

        public KnowledgeBaseSolutions KnowledgeBaseSolutions { get => knowledgeBaseSolutions ?? (knowledgeBaseSolutions = CreateCollection<KnowledgeBaseSolutions>()); }

        public BinLocations BinLocations { get => binLocations ?? (binLocations = CreateCollection<BinLocations>()); }

        public WarehouseSublevelCodes WarehouseSublevelCodes { get => warehouseSublevelCodes ?? (warehouseSublevelCodes = CreateCollection<WarehouseSublevelCodes>()); }

        public SalesPersons SalesPersons { get => salesPersons ?? (salesPersons = CreateCollection<SalesPersons>()); }

        public StockTransfers StockTransfers { get => stockTransfers ?? (stockTransfers = CreateCollection<StockTransfers>()); }

        public LandedCosts LandedCosts { get => landedCosts ?? (landedCosts = CreateCollection<LandedCosts>()); }

        /// <summary>
        /// Adds nothing to the base disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
