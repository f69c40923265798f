/*
 * Declares the operations a client object offers against one company database. These cover
 * parameterised reads in two families, user-field metadata, attachments and file transfer,
 * exchange rates and item pricing. They also cover generic business-object and user-defined-object
 * row handling, plus add, get, update and delete calls for many record kinds. Records pass in and
 * out as types from the Models namespace, while the query methods return rows as column-name
 * dictionaries. The interface extends IDisposable, so whoever obtains an instance should dispose
 * it when done, for example with a using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataAccess;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    public interface INonTransactableSb1Client : ISqlDataSource, IDisposable
    {
        void Test();
        /// <summary>
        /// Takes all recipients as one array of user codes, with a single subject, text and
        /// priority shared by all of them; the priority values come from BoMsgPriorities.
        /// </summary>
        void SendInternalMessage(string[] userCodes, string subject, string text, BoMsgPriorities priority);
        string CompanyName { get; }
        string CompanyDB { get; }

        string LocalCurrency { get; }
        string SystemCurrency { get; }
        string SapUserName { get; }
        
        /// <summary>
        /// Query parameters travel as two parallel arrays paired by index, for example paramNames
        /// {"code", "date"} with paramValues {"C001", DateTime.Today}. The table form yields one
        /// dictionary per row keyed by column name, the row form a single such dictionary, and the
        /// value form a bare object.
        /// </summary>
        IEnumerable<Dictionary<string, object>> SqlReadTable(string query, string[] paramNames, object[] paramValues);
        Dictionary<string, object> SqlReadRow(string query, string[] paramNames, object[] paramValues);
        object SqlReadValue(string query, string[] paramNames, object[] paramValues);
        /// <summary>
        /// Only SqlExecute takes a timeOut and returns an int; none of the read methods accept a
        /// timeout.
        /// </summary>
        int SqlExecute(string query, string[] paramNames, object[] paramValues, int timeOut);

        /// <summary>
        /// The Sap-prefixed methods repeat the read signatures of the Sql-prefixed ones but have no
        /// execute counterpart.
        /// </summary>
        IEnumerable<Dictionary<string, object>> SapReadTable(string query, string[] paramNames, object[] paramValues);
        Dictionary<string, object> SapReadRow(string query, string[] paramNames, object[] paramValues);
        object SapReadValue(string query, string[] paramNames, object[] paramValues);

        Dictionary<string, Field> UFsGet(string tableName);
        IEnumerable<UserField> UFDataGetDef(string tableName);
        /// <summary>
        /// UFDataRead filters with a second pair of parallel arrays, filterFields and filterValues,
        /// in the same shape as the query parameters.
        /// </summary>
        IEnumerable<UserField> UFDataRead(string tableName, string[] filterFields, object[] filterValues);
        IEnumerable<ValidValue> UFValidValuesRead(string tableName, string fieldName);

        #region Attachment
        Attachments AtcGet(int absEntry);
        /// <summary>
        /// FileDownload hands back a Stream, which the caller disposes after reading; FileUpload
        /// reads from the caller's stream and takes an overwrite flag for an existing remote file.
        /// </summary>
        Stream FileDownload(string remoteFile);
        void FileUpload(Stream clientStream, string remoteFile, bool overwrite);
        #endregion

        #region Currency
        /// <summary>
        /// RttGet and RttRead share one signature, a currency code and a date returning a decimal
        /// rate, and RttSet writes a value for the same pair.
        /// </summary>
        decimal RttGet(string currency, DateTime rateDate);
        decimal RttRead(string currency, DateTime rateDate);
        void RttSet(string currency, DateTime rateDate, decimal value);
        void UpdateExchangeRates(DateTime date);
        #endregion

        #region Pricing
        ItemPrice GetItemPrice(string cardCode, string itemCode, int uomEntry, decimal quantity, string currency, DateTime refDate, int listNum);
        #endregion

        #region BusinessObject - BOBOBOBOBOBOBOBOBOB
        /// <summary>
        /// The bulk add takes BobChildDataRow items while the bulk update takes BobDataRow items
        /// plus canAdd. The delete accepts a non-generic IEnumerable, so keys of any type can be
        /// passed, with skipNotFound as a flag.
        /// </summary>
        void BobDataAdd(BoObjectTypes objType, IEnumerable<BobChildDataRow> data);
        void BobDataDelete(BoObjectTypes objType, System.Collections.IEnumerable keys, bool skipNotFound);
        void BobDataUpdate(BoObjectTypes objType, IEnumerable<BobDataRow> data, bool canAdd);

        BobResult BobDataRowAdd(BobDataRow dataRow);
        BobResult BobDataRowDelete(BobData bobData);
        BobDataRow BobDataRowGet(BobData bobData);
        BobResult BobDataRowUpdate(BobDataRow dataRow);
        #endregion

        #region UserDefinedObject Data CRUD - UDOUDOUDOUDOUDOUDOUDOUDOU
        /// <summary>
        /// User-defined objects are addressed by a udoCode string, and unlike BobDataUpdate the
        /// bulk update here takes BobChildDataRow items.
        /// </summary>
        void UdoDataAdd(string udoCode, IEnumerable<BobChildDataRow> data);
        void UdoDataDelete(string udoCode, System.Collections.IEnumerable keys, bool skipNotFound);
        void UdoDataUpdate(string udoCode, IEnumerable<BobChildDataRow> data, bool canAdd);

        BobDataRow UdoDataRowAdd(string udoCode, BobChildDataRow dataRow);
        void UdoDataRowDelete(string udoCode, object key);
        BobChildDataRow UdoDataRowGet(string udoCode, object key);
        void UdoDataRowUpdate(string udoCode, BobChildDataRow dataRow);
        #endregion

        #region Approval Requests
        void WddSetDecision(int code, ApprovalRequestDecision decision);
        #endregion

        // projects
        void PrjAdd(Project project);
        /// <summary>
        /// PrjAdd and CrdAdd return nothing, so later calls for those records rely on a string code
        /// the caller already has, such as the project code or card code.
        /// </summary>
        void PrjDelete(string code);
        Project PrjGet(string code);
        void PrjUpdate(Project project);

        // documents
        bool DocExists(BobData id);
        /// <summary>
        /// DocAdd returns the BobData identifier that DocExists, DocGet, DocClose and DocDelete
        /// take. DocSaveDraftTo turns an int docEntry into such an identifier, and DocCopyFrom
        /// takes several entries as an int array together with destDoc.
        /// </summary>
        BobData DocAdd(Document docData);
        void DocClose(BobData id);
        Document DocCopy(BobData id, BoObjectTypes destObjType, bool draft);
        Document DocCopyFrom(BoObjectTypes objType, int[] docEntries, Document destDoc);
        void DocDelete(BobData id);
        Document DocDuplicate(BobData id, BoObjectTypes destObjType);
        Document DocGenerateCancellation(BobData id);
        Document DocGet(BobData bobData);
        BobData DocSaveDraftTo(int docEntry);
        void DocUpdate(Document docData);

        // business partners
        void CrdAdd(BusinessPartner crdData);
        void CrdDelete(string cardCode);
        BusinessPartner CrdDuplicate(string cardCode);
        BusinessPartner CrdGet(string cardCode);
        void CrdUpdate(BusinessPartner crdData);

        // contacts (employees of BP)
        int CprAdd(ContactEmployee cprData);
        void CprUpdate(ContactEmployee cprData);

        // journal entries
        int JdtAdd(JournalEntry jdtData);
        JournalEntry JdtDuplicate(int jdtNum);
        JournalEntry JdtGet(int jdtNum);
        void JdtUpdate(JournalEntry jdtData);

        // activities
        int ClgAdd(Contact clgData);
        void ClgDelete(int activityCode);
        Contact ClgGet(int activityCode);
        void ClgUpdate(Contact clgData);

        // service-call
        int SclAdd(ServiceCall sclData);
        ServiceCall SclGet(int serviceCallID);
        void SclUpdate(ServiceCall sclData);

        // customer-equipment-card
        int InsAdd(CustomerEquipmentCard insData);
        CustomerEquipmentCard InsDuplicate(int equipmentCardNum);
        CustomerEquipmentCard InsGet(int equipmentCardNum);
        void InsUpdate(CustomerEquipmentCard insData);

        // service-contract
        int CtrAdd(ServiceContract ctrData);
        ServiceContract CtrDuplicate(int contractID);
        ServiceContract CtrGet(int contractID);
        void CtrUpdate(ServiceContract ctrData);

        // solution
        int SltAdd(KnowledgeBaseSolution sltData);
        void SltDelete(int solutionCode);
        KnowledgeBaseSolution SltGet(int solutionCode);
        void SltUpdate(KnowledgeBaseSolution sltData);

        // warehouse-location
        int BinAdd (BinLocation binData);
        void BinDelete(int absEntry);
        BinLocation BinDuplicate(int absEntry);
        BinLocation BinGet(int absEntry);
        void BinUpdate(BinLocation binData);

        int BslAdd(WarehouseSublevelCode warehouseSublevelCode);
        void BslDelete(int absEntry);
        WarehouseSublevelCode BslGet(int absEntry);
        void BslUpdate(WarehouseSublevelCode warehouseSublevelCode);

        // sales-person
        int SlpAdd(SalesPerson salesPerson);
        void SlpDelete(int salesEmployeeCode);
        SalesPerson SlpGet(int salesEmployeeCode);
        void SlpUpdate(SalesPerson salesPerson);

        // stock-transfer
        BobData WtrAdd(StockTransfer wtrData);
        /// <summary>
        /// Stock transfers are read and duplicated by BobData, but WtrReverse takes a plain int
        /// docEntry.
        /// </summary>
        StockTransfer WtrDuplicate(BobData id);
        StockTransfer WtrGet(BobData id);
        StockTransfer WtrReverse(int docEntry);
        void WtrUpdate(StockTransfer wtrData);

        // landed-cost
        int IpfAdd(LandedCost ipfData);
        LandedCost IpfGet(int docEntry);
        void IpfUpdate(LandedCost ipfData);
    }

    /// <summary>
    /// Generic handler shape pairing a source object with LineChangedEventArgs&lt;T&gt;, for events
    /// whose arguments carry a type parameter T.
    /// </summary>
    public delegate void LineChangedEventHandler<T>(object source, LineChangedEventArgs<T> e);
}
