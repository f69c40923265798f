/*
 * Gives names to the numbers the ERP uses for object types, database servers, languages, field
 * subtypes and several document fields. All of them are data contracts. DataContractSerializer
 * writes an EnumMember by its name, so renaming a member breaks serialized data even when its
 * number stays. Casts to int, as in routes, depend only on the number.
 */
using System;
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
    /// <summary>
    /// Business object types by the numbers the ERP stores in ObjType columns and that travel in
    /// routes such as "bob/{(int)objType}"; members must not be renumbered.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoObjectTypes
    {
        [EnumMember] oBusinessPartners = 2,
        [EnumMember] oItems = 4,
        [EnumMember] oInvoices = 13,
        [EnumMember] oCreditNotes = 14,
        [EnumMember] oDeliveryNotes = 15,
        [EnumMember] oReturns = 16,
        [EnumMember] oOrders = 17,
        [EnumMember] oPurchaseInvoices = 18,
        [EnumMember] oPurchaseCreditNotes = 19,
        [EnumMember] oPurchaseDeliveryNotes = 20,
        [EnumMember] oPurchaseReturns = 21,
        [EnumMember] oPurchaseOrders = 22,
        [EnumMember] oQuotations = 23,
        [EnumMember] oJournalEntries = 30,
        [EnumMember] oContacts = 33,
        [EnumMember] oSalesPersons = 53,
        [EnumMember] oInventoryGenEntry = 59,
        [EnumMember] oInventoryGenExit = 60,
        [EnumMember] oStockTransfer = 67,
        [EnumMember] oDrafts = 112,
        /// <summary>
        /// This member sits out of numeric order. Declaration order has no effect; only the value
        /// is stored or sent.
        /// </summary>
        [EnumMember] oStockTransferDraft = 1179,
        [EnumMember] oCorrectionPurchaseInvoice = 163,
        [EnumMember] oCorrectionPurchaseInvoiceReversal = 164,
        [EnumMember] oCorrectionInvoice = 165,
        [EnumMember] oCorrectionInvoiceReversal = 166,
        [EnumMember] oEmployeesInfo = 171,
        [EnumMember] oCustomerEquipmentCards = 176,
        [EnumMember] oKnowledgeBaseSolutions = 189,
        [EnumMember] oServiceContracts = 190,
        [EnumMember] oServiceCalls = 191,
        [EnumMember] oDownPayments = 203,
        [EnumMember] oPurchaseDownPayments = 204,
        [EnumMember] oSalesTaxInvoice = 280,
        [EnumMember] oPurchaseTaxInvoice = 281,
        /// <summary>
        /// These large codes still fit in int, the enum's underlying type.
        /// </summary>
        [EnumMember] oPurchaseQuotations = 540000006,
        [EnumMember] oPurchaseRequest = 1470000113
    }
    /// <summary>
    /// The numbers have gaps. A number read from the ERP with no member still casts to this type,
    /// but DataContractSerializer throws when it has to write such an unnamed value.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDataServerTypes
    {
        [EnumMember] dst_MSSQL = 1,
        [EnumMember] dst_MSSQL2005 = 4,
        [EnumMember] dst_MSSQL2008 = 6,
        [EnumMember] dst_MSSQL2012 = 7,
        [EnumMember] dst_MSSQL2014 = 8,
        [EnumMember] dst_HANADB = 9,
        [EnumMember] dst_MSSQL2016 = 10,
        [EnumMember] dst_MSSQL2017 = 11,
        [EnumMember] dst_MSSQL2019 = 15
    }
    [DataContract]
    [Serializable]
    public enum BoSuppLangs
    {
        [EnumMember] ln_English = 3,
        [EnumMember] ln_Spanish = 23,
        [EnumMember] ln_Spanish_La = 25
    }
    /// <summary>
    /// Each value is the character code the ERP stores in the field's EditType column.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoFldSubTypes
    {
        /// <summary>
        /// For example, st_Price is 80, the code of 'P', so an EditType of 'P' cast to this enum
        /// gives st_Price.
        /// </summary>
        [EnumMember] st_None = 0,
        [EnumMember] st_Phone = 35,
        [EnumMember] st_Percentage = 37,
        [EnumMember] st_Address = 63,
        [EnumMember] st_Link = 66,
        [EnumMember] st_Image = 73,
        [EnumMember] st_Measurement = 77,
        [EnumMember] st_Price = 80,
        [EnumMember] st_Quantity = 81,
        [EnumMember] st_Rate = 82,
        [EnumMember] st_Sum = 83,
        [EnumMember] st_Time = 84
    }
    [DataContract]
    [Serializable]
    public enum RepeatOptionEnum
    {
        /// <summary>
        /// 0 is the type's default, so a new or unset value reads as roByDate.
        /// </summary>
        [EnumMember] roByDate = 0,
        [EnumMember] roByWeekDay = 1
    }
    [DataContract]
    [Serializable]
    public enum ServiceTypeEnum
    {
        /// <summary>
        /// 0 is the default, so an unset service type reads as srvcSales.
        /// </summary>
        [EnumMember] srvcSales = 0,
        [EnumMember] srvcPurchasing = 1
    }
    [DataContract]
    [Serializable]
    public enum StockTransferAuthorizationStatusEnum
    {
        /// <summary>
        /// sasWithout is 0, so a new or unset status is this one.
        /// </summary>
        [EnumMember] sasWithout = 0,
        [EnumMember] sasPending = 1,
        [EnumMember] sasApproved = 2,
        [EnumMember] sasRejected = 3,
        [EnumMember] sasGenerated = 4,
        [EnumMember] sasGeneratedByAuthorizer = 5,
        [EnumMember] sasCancelled = 6
    }
    /// <summary>
    /// Journal transaction types by the numbers stored in TransType.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum TransTypesEnum
    {
        /// <summary>
        /// The negative members sit below every positive code, so they can never equal a real
        /// transaction type's number.
        /// </summary>
        [EnumMember] ttAllTransactions = -1,
        [EnumMember] ttOpeningBalance = -2,
        [EnumMember] ttClosingBalance = -3,
        [EnumMember] ttARInvoice = 13,
        [EnumMember] ttARCredItnote = 14,
        [EnumMember] ttDelivery = 15,
        [EnumMember] ttReturn = 16,
        [EnumMember] ttAPInvoice = 18,
        [EnumMember] ttAPCreditNote = 19,
        [EnumMember] ttPurchaseDeliveryNote = 20,
        [EnumMember] ttPurchaseReturn = 21,
        [EnumMember] ttReceipt = 24,
        [EnumMember] ttDeposit = 25,
        [EnumMember] ttJournalEntry = 30,
        [EnumMember] ttVendorPayment = 46,
        [EnumMember] ttChequesForPayment = 57,
        [EnumMember] ttStockList = 58,
        [EnumMember] ttGeneralReceiptToStock = 59,
        [EnumMember] ttGeneralReleaseFromStock = 60,
        [EnumMember] ttTransferBetweenWarehouses = 67,
        [EnumMember] ttWorkInstructions = 68,
        [EnumMember] ttLandedCosts = 69,
        [EnumMember] ttDeferredDeposit = 76,
        /// <summary>
        /// Many numbers here equal the BoObjectTypes number of the same kind of document, for
        /// example 13, 67, 163 to 166 and 203. The two enums are still separate types and need a
        /// cast between them.
        /// </summary>
        [EnumMember] ttCorrectionInvoice = 132,
        [EnumMember] ttInventoryValuation = 162,
        [EnumMember] ttAPCorrectionInvoice = 163,
        [EnumMember] ttAPCorrectionInvoiceReversal = 164,
        [EnumMember] ttARCorrectionInvoice = 165,
        [EnumMember] ttARCorrectionInvoiceReversal = 166,
        [EnumMember] ttBoETransaction = 182,
        [EnumMember] ttProductionOrder = 202,
        [EnumMember] ttDownPayment = 203,
        [EnumMember] ttPurchaseDownPayment = 204,
        [EnumMember] ttInternalReconciliation = 321
    }
    [DataContract]
    [Serializable]
    public enum TypeOfOperationEnum
    {
        /// <summary>
        /// 0 is the default, so an unset value reads as tooProfessionalServices.
        /// </summary>
        [EnumMember] tooProfessionalServices = 0,
        [EnumMember] tooRentingAssets = 1,
        [EnumMember] tooOthers = 2
    }
}
