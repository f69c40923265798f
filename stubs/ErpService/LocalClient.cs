// Part of the stand-in for the ERP back-end service (see README, "Stand-ins").
// The ERP client's interface served from the stand-in's own database, so that the service builds
// activities, service calls and contact persons with the library's own loading code. Only the SQL,
// user-field, attachment and file members work; the others are not needed there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using BusinessPartner = BRAVOVO.Client.BusinessPartner;
using ContactEmployee = BRAVOVO.Client.ContactEmployee;

namespace ErpService
{
    /// <summary>
    /// Implements the client interface by forwarding the query members, including the Sql- and
    /// Sap-prefixed ones, which all reach the same SqlRunner. User-field members go to
    /// UserFieldStore, AtcGet builds Attachments from the runner, and file transfer goes to
    /// FileStore. UFDataGetDef gives each defined field its default value, and gives a default
    /// string value only when the field has valid values. Every other member throws
    /// NotSupportedException, including UFValidValuesRead, and Dispose does nothing.
    /// </summary>
    public class LocalClient : INonTransactableSb1Client
    {
        readonly SqlRunner runner;
        readonly FileStore files;

        public LocalClient(SqlRunner runner, FileStore files)
        {
            this.runner = runner;
            this.files = files;
        }

        public Dictionary<string, IEnumerable<Dictionary<string, object>>> ReadAll(string query, string[] paramNames, object[] paramValues) => runner.ReadAll(query, paramNames, paramValues);
        public IEnumerable<Dictionary<string, object>> ReadTable(string query, string[] paramNames, object[] paramValues) => runner.ReadTable(query, paramNames, paramValues);
        public Dictionary<string, object> ReadRow(string query, string[] paramNames, object[] paramValues) => runner.ReadRow(query, paramNames, paramValues);
        public object ReadScalar(string query, string[] paramNames, object[] paramValues) => runner.ReadScalar(query, paramNames, paramValues);
        public int Execute(string query, string[] paramNames, object[] paramValues, int timeOut) => runner.Execute(query, paramNames, paramValues, timeOut);
        public void Dispose() { }

        public void Test() => throw new NotSupportedException();
        public void SendInternalMessage(string[] userCodes, string subject, string text, BoMsgPriorities priority) => throw new NotSupportedException();
        public string CompanyName => throw new NotSupportedException();
        public string CompanyDB => throw new NotSupportedException();
        public string LocalCurrency => throw new NotSupportedException();
        public string SystemCurrency => throw new NotSupportedException();
        public string SapUserName => throw new NotSupportedException();
        public IEnumerable<Dictionary<string, object>> SqlReadTable(string query, string[] paramNames, object[] paramValues) => runner.ReadTable(query, paramNames, paramValues);
        public Dictionary<string, object> SqlReadRow(string query, string[] paramNames, object[] paramValues) => runner.ReadRow(query, paramNames, paramValues);
        public object SqlReadValue(string query, string[] paramNames, object[] paramValues) => runner.ReadScalar(query, paramNames, paramValues);
        public int SqlExecute(string query, string[] paramNames, object[] paramValues, int timeOut) => runner.Execute(query, paramNames, paramValues, timeOut);
        public IEnumerable<Dictionary<string, object>> SapReadTable(string query, string[] paramNames, object[] paramValues) => runner.ReadTable(query, paramNames, paramValues);
        public Dictionary<string, object> SapReadRow(string query, string[] paramNames, object[] paramValues) => runner.ReadRow(query, paramNames, paramValues);
        public object SapReadValue(string query, string[] paramNames, object[] paramValues) => runner.ReadScalar(query, paramNames, paramValues);
        public Dictionary<string, Field> UFsGet(string tableName) => UserFieldStore.Definitions(runner, tableName);
        public IEnumerable<UserField> UFDataGetDef(string tableName) => UserFieldStore.Definitions(runner, tableName).Values.Select(f => new UserField(f, f.DefaultValue, f.ValidValues.Count > 0 ? f.DefaultStrValue : null));
        public IEnumerable<UserField> UFDataRead(string tableName, string[] filterFields, object[] filterValues) => UserFieldStore.Read(runner, tableName, filterFields, filterValues);
        public IEnumerable<ValidValue> UFValidValuesRead(string tableName, string fieldName) => throw new NotSupportedException();
        public Attachments AtcGet(int absEntry) => new Attachments(runner, absEntry);
        public Stream FileDownload(string remoteFile) => files.Download(remoteFile);
        public void FileUpload(Stream clientStream, string remoteFile, bool overwrite) => files.Upload(clientStream, remoteFile, overwrite);
        public decimal RttGet(string currency, DateTime rateDate) => throw new NotSupportedException();
        public decimal RttRead(string currency, DateTime rateDate) => throw new NotSupportedException();
        public void RttSet(string currency, DateTime rateDate, decimal value) => throw new NotSupportedException();
        public void UpdateExchangeRates(DateTime date) => throw new NotSupportedException();
        public ItemPrice GetItemPrice(string cardCode, string itemCode, int uomEntry, decimal quantity, string currency, DateTime refDate, int listNum) => throw new NotSupportedException();
        public void BobDataAdd(BoObjectTypes objType, IEnumerable<BobChildDataRow> data) => throw new NotSupportedException();
        public void BobDataDelete(BoObjectTypes objType, System.Collections.IEnumerable keys, bool skipNotFound) => throw new NotSupportedException();
        public void BobDataUpdate(BoObjectTypes objType, IEnumerable<BobDataRow> data, bool canAdd) => throw new NotSupportedException();
        public BobResult BobDataRowAdd(BobDataRow dataRow) => throw new NotSupportedException();
        public BobResult BobDataRowDelete(BobData bobData) => throw new NotSupportedException();
        public BobDataRow BobDataRowGet(BobData bobData) => throw new NotSupportedException();
        public BobResult BobDataRowUpdate(BobDataRow dataRow) => throw new NotSupportedException();
        public void UdoDataAdd(string udoCode, IEnumerable<BobChildDataRow> data) => throw new NotSupportedException();
        public void UdoDataDelete(string udoCode, System.Collections.IEnumerable keys, bool skipNotFound) => throw new NotSupportedException();
        public void UdoDataUpdate(string udoCode, IEnumerable<BobChildDataRow> data, bool canAdd) => throw new NotSupportedException();
        public BobDataRow UdoDataRowAdd(string udoCode, BobChildDataRow dataRow) => throw new NotSupportedException();
        public void UdoDataRowDelete(string udoCode, object key) => throw new NotSupportedException();
        public BobChildDataRow UdoDataRowGet(string udoCode, object key) => throw new NotSupportedException();
        public void UdoDataRowUpdate(string udoCode, BobChildDataRow dataRow) => throw new NotSupportedException();
        public void WddSetDecision(int code, ApprovalRequestDecision decision) => throw new NotSupportedException();
        public void PrjAdd(Project project) => throw new NotSupportedException();
        public void PrjDelete(string code) => throw new NotSupportedException();
        public Project PrjGet(string code) => throw new NotSupportedException();
        public void PrjUpdate(Project project) => throw new NotSupportedException();
        public bool DocExists(BobData id) => throw new NotSupportedException();
        public BobData DocAdd(Document docData) => throw new NotSupportedException();
        public void DocClose(BobData id) => throw new NotSupportedException();
        public Document DocCopy(BobData id, BoObjectTypes destObjType, bool draft) => throw new NotSupportedException();
        public Document DocCopyFrom(BoObjectTypes objType, int[] docEntries, Document destDoc) => throw new NotSupportedException();
        public void DocDelete(BobData id) => throw new NotSupportedException();
        public Document DocDuplicate(BobData id, BoObjectTypes destObjType) => throw new NotSupportedException();
        public Document DocGenerateCancellation(BobData id) => throw new NotSupportedException();
        public Document DocGet(BobData bobData) => throw new NotSupportedException();
        public BobData DocSaveDraftTo(int docEntry) => throw new NotSupportedException();
        public void DocUpdate(Document docData) => throw new NotSupportedException();
        public void CrdAdd(BusinessPartner crdData) => throw new NotSupportedException();
        public void CrdDelete(string cardCode) => throw new NotSupportedException();
        public BusinessPartner CrdDuplicate(string cardCode) => throw new NotSupportedException();
        public BusinessPartner CrdGet(string cardCode) => throw new NotSupportedException();
        public void CrdUpdate(BusinessPartner crdData) => throw new NotSupportedException();
        public int CprAdd(ContactEmployee cprData) => throw new NotSupportedException();
        public void CprUpdate(ContactEmployee cprData) => throw new NotSupportedException();
        public int JdtAdd(JournalEntry jdtData) => throw new NotSupportedException();
        public JournalEntry JdtDuplicate(int jdtNum) => throw new NotSupportedException();
        public JournalEntry JdtGet(int jdtNum) => throw new NotSupportedException();
        public void JdtUpdate(JournalEntry jdtData) => throw new NotSupportedException();
        public int ClgAdd(Contact clgData) => throw new NotSupportedException();
        public void ClgDelete(int activityCode) => throw new NotSupportedException();
        public Contact ClgGet(int activityCode) => throw new NotSupportedException();
        public void ClgUpdate(Contact clgData) => throw new NotSupportedException();
        public int SclAdd(ServiceCall sclData) => throw new NotSupportedException();
        public ServiceCall SclGet(int serviceCallID) => throw new NotSupportedException();
        public void SclUpdate(ServiceCall sclData) => throw new NotSupportedException();
        public int InsAdd(CustomerEquipmentCard insData) => throw new NotSupportedException();
        public CustomerEquipmentCard InsDuplicate(int equipmentCardNum) => throw new NotSupportedException();
        public CustomerEquipmentCard InsGet(int equipmentCardNum) => throw new NotSupportedException();
        public void InsUpdate(CustomerEquipmentCard insData) => throw new NotSupportedException();
        public int CtrAdd(ServiceContract ctrData) => throw new NotSupportedException();
        public ServiceContract CtrDuplicate(int contractID) => throw new NotSupportedException();
        public ServiceContract CtrGet(int contractID) => throw new NotSupportedException();
        public void CtrUpdate(ServiceContract ctrData) => throw new NotSupportedException();
        public int SltAdd(KnowledgeBaseSolution sltData) => throw new NotSupportedException();
        public void SltDelete(int solutionCode) => throw new NotSupportedException();
        public KnowledgeBaseSolution SltGet(int solutionCode) => throw new NotSupportedException();
        public void SltUpdate(KnowledgeBaseSolution sltData) => throw new NotSupportedException();
        public int BinAdd(BinLocation binData) => throw new NotSupportedException();
        public void BinDelete(int absEntry) => throw new NotSupportedException();
        public BinLocation BinDuplicate(int absEntry) => throw new NotSupportedException();
        public BinLocation BinGet(int absEntry) => throw new NotSupportedException();
        public void BinUpdate(BinLocation binData) => throw new NotSupportedException();
        public int BslAdd(WarehouseSublevelCode warehouseSublevelCode) => throw new NotSupportedException();
        public void BslDelete(int absEntry) => throw new NotSupportedException();
        public WarehouseSublevelCode BslGet(int absEntry) => throw new NotSupportedException();
        public void BslUpdate(WarehouseSublevelCode warehouseSublevelCode) => throw new NotSupportedException();
        public int SlpAdd(SalesPerson salesPerson) => throw new NotSupportedException();
        public void SlpDelete(int salesEmployeeCode) => throw new NotSupportedException();
        public SalesPerson SlpGet(int salesEmployeeCode) => throw new NotSupportedException();
        public void SlpUpdate(SalesPerson salesPerson) => throw new NotSupportedException();
        public BobData WtrAdd(StockTransfer wtrData) => throw new NotSupportedException();
        public StockTransfer WtrDuplicate(BobData id) => throw new NotSupportedException();
        public StockTransfer WtrGet(BobData id) => throw new NotSupportedException();
        public StockTransfer WtrReverse(int docEntry) => throw new NotSupportedException();
        public void WtrUpdate(StockTransfer wtrData) => throw new NotSupportedException();
        public int IpfAdd(LandedCost ipfData) => throw new NotSupportedException();
        public LandedCost IpfGet(int docEntry) => throw new NotSupportedException();
        public void IpfUpdate(LandedCost ipfData) => throw new NotSupportedException();
    }
}
