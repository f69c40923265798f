/*
 * Defines the enumerations that the client's model classes use as field types. Most types are
 * tagged for two serializers at once: XmlEnum(Name) fixes the text XmlSerializer writes and
 * accepts, while DataContract with EnumMember but no Value makes DataContractSerializer use the C#
 * identifier. The two wire forms can therefore differ; for example, apNo is written "ap_No" in XML
 * but "apNo" in a data contract. Renaming a member changes only the data-contract text, and
 * editing an XmlEnum name changes only the XML text. Most members carry explicit numbers, so
 * reordering lines leaves casts and stored integers unchanged.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BRAVOVO.Client.Models
{
    /// <summary>
    /// apNo is 0, so an unassigned field reads as apNo.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum AutomaticPostingEnum
    {
        [EnumMember] [XmlEnum(Name = "ap_No")] apNo = 0,
        [EnumMember] [XmlEnum(Name = "ap_InterestAndFee")] apInterestAndFee = 1,
        [EnumMember] [XmlEnum(Name = "ap_InterestOnly")] apInterestOnly = 2,
        [EnumMember] [XmlEnum(Name = "ap_FeeOnly")] apFeeOnly = 3
    }
    /// <summary>
    /// Carries no DataContract, EnumMember or Serializable attributes, only XML names. Numbering
    /// starts at 1, so default(BinActionTypeEnum) is 0, which names no member and which
    /// XmlSerializer refuses to write; set a value before serializing.
    /// </summary>
    public enum BinActionTypeEnum
    {
        [XmlEnum(Name = "BinAction_ToWarehouse")] batToWarehouse = 1,
        [XmlEnum(Name = "BinAction_FromWarehouse")] batFromWarehouse = 2
    }
    /// <summary>
    /// Five restriction modes numbered 0 to 4, with briNone as the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BinRestrictItemEnum
    {
        [EnumMember] [XmlEnum(Name = "bri_None")] briNone = 0,
        [EnumMember] [XmlEnum(Name = "bri_SpecificItem")] briSpecificItem = 1,
        [EnumMember] [XmlEnum(Name = "bri_SingleItemOnly")] briSingleItemOnly = 2,
        [EnumMember] [XmlEnum(Name = "bri_SpecificItemGroup")] briSpecificItemGroup = 3,
        [EnumMember] [XmlEnum(Name = "bri_SpecificItemGroupOnly")] briSpecificItemGroupOnly = 4
    }
    /// <summary>
    /// brtNoRestrictions is 0 and so is what an unassigned field holds.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BinRestrictTransactionEnum
    {
        [EnumMember] [XmlEnum(Name = "brt_NoRestrictions")] brtNoRestrictions = 0,
        [EnumMember] [XmlEnum(Name = "brt_AllTrans")] brtAllTrans = 1,
        [EnumMember] [XmlEnum(Name = "brt_InboundTrans")] brtInboundTrans = 2,
        [EnumMember] [XmlEnum(Name = "brt_OutboundTrans")] brtOutboundTrans = 3,
        [EnumMember] [XmlEnum(Name = "brt_AllExceptInventoryTrans")] brtAllExceptInventoryTrans = 4
    }
    /// <summary>
    /// Like BinActionTypeEnum it has XML names only and no data contract attributes; bruNone is 0.
    /// </summary>
    public enum BinRestrictUoMEnum
    {
        [XmlEnum(Name = "bru_None")] bruNone = 0,
        [XmlEnum(Name = "bru_SpecificUoM")] bruSpecificUoM = 1,
        [XmlEnum(Name = "bru_SingleUoMOnly")] bruSingleUoMOnly = 2,
        [XmlEnum(Name = "bru_SpecificUoMGroup")] bruSpecificUoMGroup = 3,
        [XmlEnum(Name = "bru_SingleUoMGroupOnly")] bruSingleUoMGroupOnly = 4
    }
    /// <summary>
    /// Two states only, with brbNoRestrictions as the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BinRestrictionBatchEnum
    {
        [EnumMember] [XmlEnum(Name = "brb_NoRestrictions")] brbNoRestrictions = 0,
        [EnumMember] [XmlEnum(Name = "brb_SingleBatch")] brbSingleBatch = 1
    }
    /// <summary>
    /// Identifiers here already match their XmlEnum names, as with cn_Meeting, so both serializers
    /// write the same text.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoActivities
    {
        [EnumMember] [XmlEnum(Name = "cn_Conversation")] cn_Conversation = 0,
        [EnumMember] [XmlEnum(Name = "cn_Meeting")] cn_Meeting = 1,
        [EnumMember] [XmlEnum(Name = "cn_Task")] cn_Task = 2,
        [EnumMember] [XmlEnum(Name = "cn_Other")] cn_Other = 3,
        [EnumMember] [XmlEnum(Name = "cn_Note")] cn_Note = 4,
        [EnumMember] [XmlEnum(Name = "cn_Campaign")] cn_Campaign = 5
    }
    /// <summary>
    /// aedm_None is 0, and the five methods run from aedm_Quantity = 1 to aedm_RowTotal = 5.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoAdEpnsDistribMethods
    {
        [EnumMember] [XmlEnum(Name = "aedm_None")] aedm_None = 0,
        [EnumMember] [XmlEnum(Name = "aedm_Quantity")] aedm_Quantity = 1,
        [EnumMember] [XmlEnum(Name = "aedm_Volume")] aedm_Volume = 2,
        [EnumMember] [XmlEnum(Name = "aedm_Weight")] aedm_Weight = 3,
        [EnumMember] [XmlEnum(Name = "aedm_Equally")] aedm_Equally = 4,
        [EnumMember] [XmlEnum(Name = "aedm_RowTotal")] aedm_RowTotal = 5
    }
    /// <summary>
    /// aext_NormalTax is 0 and the default; aext_UseTax is 2.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoAdEpnsTaxTypes
    {
        [EnumMember] [XmlEnum(Name = "aext_NormalTax")] aext_NormalTax = 0,
        [EnumMember] [XmlEnum(Name = "aext_NoTax")] aext_NoTax = 1,
        [EnumMember] [XmlEnum(Name = "aext_UseTax")] aext_UseTax = 2
    }
    /// <summary>
    /// Members have no explicit numbers, so bo_ShipTo is 0 and bo_BillTo is 1 by order; swapping
    /// the lines would swap the stored values.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoAddressType
    {
        [EnumMember] [XmlEnum(Name = "bo_ShipTo")] bo_ShipTo,
        [EnumMember] [XmlEnum(Name = "bo_BillTo")] bo_BillTo
    }
    /// <summary>
    /// Implicitly numbered 0, 1, 2 by order. The identifiers lack the underscore of their XML
    /// names, so ardApproved is written "ard_Approved" in XML and "ardApproved" in a data contract.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoApprovalRequestDecisionEnum
    {
        [EnumMember] [XmlEnum(Name = "ard_Pending")] ardPending,
        [EnumMember] [XmlEnum(Name = "ard_Approved")] ardApproved,
        [EnumMember] [XmlEnum(Name = "ard_NotApproved")] ardNotApproved
    }
    /// <summary>
    /// Eight statuses numbered 0 to 7 explicitly, so their order in the list could change without
    /// changing their values.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoApprovalRequestStatusEnum
    {
        [EnumMember] [XmlEnum(Name = "ars_Pending")] arsPending = 0,
        [EnumMember] [XmlEnum(Name = "ars_Approved")] arsApproved = 1,
        [EnumMember] [XmlEnum(Name = "ars_NotApproved")] arsNotApproved = 2,
        [EnumMember] [XmlEnum(Name = "ars_Generated")] arsGenerated = 3,
        /// <summary>
        /// The XML name has a lowercase "by" while the identifier has "By". Enum text is matched
        /// exactly, so the XmlEnum string must stay as it stands for existing XML to parse.
        /// </summary>
        [EnumMember] [XmlEnum(Name = "ars_GeneratedbyAuthorizer")] arsGeneratedByAuthorizer = 4,
        [EnumMember] [XmlEnum(Name = "ars_Cancelled")] arsCancelled = 5,
        [EnumMember] [XmlEnum(Name = "ars_PendingWOCorrections")] arsPendingWOCorrections = 6,
        [EnumMember] [XmlEnum(Name = "ars_ConditionallyApproved")] arsConditionallyApproved = 7
    }
    /// <summary>
    /// cCompany is 0, and identifiers equal their XML names.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoCardCompanyTypes
    {
        [EnumMember] [XmlEnum(Name = "cCompany")] cCompany = 0,
        [EnumMember] [XmlEnum(Name = "cPrivate")] cPrivate = 1,
        [EnumMember] [XmlEnum(Name = "cGovernment")] cGovernment = 2
    }
    /// <summary>
    /// cCustomer is 0 and therefore the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoCardTypes
    {
        [EnumMember] [XmlEnum(Name = "cCustomer")] cCustomer = 0,
        [EnumMember] [XmlEnum(Name = "cSupplier")] cSupplier = 1,
        [EnumMember] [XmlEnum(Name = "cLid")] cLid = 2
    }
    /// <summary>
    /// ct_Customer is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoContractTypes
    {
        [EnumMember] [XmlEnum(Name = "ct_Customer")] ct_Customer = 0,
        [EnumMember] [XmlEnum(Name = "ct_ItemGroup")] ct_ItemGroup = 1,
        [EnumMember] [XmlEnum(Name = "ct_SerialNumber")] ct_SerialNumber = 2
    }
    /// <summary>
    /// Two values only: ciis_Was = 0 and ciis_ShouldBe = 1.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoCorInvItemStatus
    {
        [EnumMember] [XmlEnum(Name = "ciis_Was")] ciis_Was = 0,
        [EnumMember] [XmlEnum(Name = "ciis_ShouldBe")] ciis_ShouldBe = 1
    }
    /// <summary>
    /// dit_Item, at 0, is the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocItemType
    {
        [EnumMember] [XmlEnum(Name = "dit_Item")] dit_Item = 0,
        [EnumMember] [XmlEnum(Name = "dit_Resource")] dit_Resource = 1
    }
    /// <summary>
    /// dlt_Regular is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocLineType
    {
        [EnumMember] [XmlEnum(Name = "dlt_Regular")] dlt_Regular = 0,
        [EnumMember] [XmlEnum(Name = "dlt_Alternative")] dlt_Alternative = 1
    }
    /// <summary>
    /// dNoSummary is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocSummaryTypes
    {
        [EnumMember] [XmlEnum(Name = "dNoSummary")] dNoSummary = 0,
        [EnumMember] [XmlEnum(Name = "dByItems")] dByItems = 1,
        [EnumMember] [XmlEnum(Name = "dByDocuments")] dByDocuments = 2
    }
    /// <summary>
    /// dwh_No is 0 and so the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocWhsUpdateTypes
    {
        [EnumMember] [XmlEnum(Name = "dwh_No")] dwh_No = 0,
        [EnumMember] [XmlEnum(Name = "dwh_OrdersFromVendors")] dwh_OrdersFromVendors = 1,
        [EnumMember] [XmlEnum(Name = "dwh_CustomerOrders")] dwh_CustomerOrders = 2,
        [EnumMember] [XmlEnum(Name = "dwh_Consignment")] dwh_Consignment = 3,
        [EnumMember] [XmlEnum(Name = "dwh_Stock")] dwh_Stock = 4
    }
    /// <summary>
    /// The default, 0, is dlps_Picked rather than dlps_NotPicked, so an unassigned field reads as
    /// picked.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocumentLinePickStatus
    {
        [EnumMember] [XmlEnum(Name = "dlps_Picked")] dlps_Picked = 0,
        [EnumMember] [XmlEnum(Name = "dlps_NotPicked")] dlps_NotPicked = 1,
        [EnumMember] [XmlEnum(Name = "dlps_ReleasedForPicking")] dlps_ReleasedForPicking = 2,
        [EnumMember] [XmlEnum(Name = "dlps_PartiallyPicked")] dlps_PartiallyPicked = 3
    }
    /// <summary>
    /// bod_None is 0, and the six subtypes follow as 1 to 6.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocumentSubType
    {
        [EnumMember] [XmlEnum(Name = "bod_None")] bod_None = 0,
        [EnumMember] [XmlEnum(Name = "bod_InvoiceExempt")] bod_InvoiceExempt = 1,
        [EnumMember] [XmlEnum(Name = "bod_DebitMemo")] bod_DebitMemo = 2,
        [EnumMember] [XmlEnum(Name = "bod_Bill")] bod_Bill = 3,
        [EnumMember] [XmlEnum(Name = "bod_ExemptBill")] bod_ExemptBill = 4,
        [EnumMember] [XmlEnum(Name = "bod_PurchaseDebitMemo")] bod_PurchaseDebitMemo = 5,
        [EnumMember] [XmlEnum(Name = "bod_ExportInvoice")] bod_ExportInvoice = 6
    }
    /// <summary>
    /// dDocument_Items is 0, so an unset document type reads as items.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoDocumentTypes
    {
        [EnumMember] [XmlEnum(Name = "dDocument_Items")] dDocument_Items = 0,
        [EnumMember] [XmlEnum(Name = "dDocument_Service")] dDocument_Service = 1
    }
    [DataContract]
    [Serializable]
    public enum BoDurations
    {
        /// <summary>
        /// The identifier and the XML name share the spelling du_Minuts; both are wire text, so
        /// changing the spelling in either place changes what is written and accepted.
        /// </summary>
        [EnumMember] [XmlEnum(Name = "du_Minuts")] du_Minuts = 0,
        [EnumMember] [XmlEnum(Name = "du_Hours")] du_Hours = 1,
        [EnumMember] [XmlEnum(Name = "du_Days")] du_Days = 2
    }
    [DataContract]
    [Serializable]
    public enum BoFatherCardTypes
    {
        [EnumMember] [XmlEnum(Name = "cPayments_sum")] cPayments_sum = 0,
        [EnumMember] [XmlEnum(Name = "cDelivery_sum")] cDelivery_sum = 1
    }
    /// <summary>
    /// Five field kinds, from db_Alpha = 0 to db_Float = 4.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoFieldTypes
    {
        [EnumMember] [XmlEnum(Name = "db_Alpha")] db_Alpha = 0,
        [EnumMember] [XmlEnum(Name = "db_Memo")] db_Memo = 1,
        [EnumMember] [XmlEnum(Name = "db_Numeric")] db_Numeric = 2,
        [EnumMember] [XmlEnum(Name = "db_Date")] db_Date = 3,
        [EnumMember] [XmlEnum(Name = "db_Float")] db_Float = 4
    }
    /// <summary>
    /// gt_Female is 0 and so the default; gt_Undefined is 2, not 0.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoGenderTypes
    {
        [EnumMember] [XmlEnum(Name = "gt_Female")] gt_Female = 0,
        [EnumMember] [XmlEnum(Name = "gt_Male")] gt_Male = 1,
        [EnumMember] [XmlEnum(Name = "gt_Undefined")] gt_Undefined = 2
    }
    /// <summary>
    /// boidt_None is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoInterimDocTypes
    {
        [EnumMember] [XmlEnum(Name = "boidt_None")] boidt_None = 0,
        [EnumMember] [XmlEnum(Name = "boidt_ExchangeRate")] boidt_ExchangeRate = 1,
        [EnumMember] [XmlEnum(Name = "boidt_CashDiscount")] boidt_CashDiscount = 2
    }
    /// <summary>
    /// iNotATree is 0 and the default; iIngredient is 5.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoItemTreeTypes
    {
        [EnumMember] [XmlEnum(Name = "iNotATree")] iNotATree = 0,
        [EnumMember] [XmlEnum(Name = "iAssemblyTree")] iAssemblyTree = 1,
        [EnumMember] [XmlEnum(Name = "iSalesTree")] iSalesTree = 2,
        [EnumMember] [XmlEnum(Name = "iProductionTree")] iProductionTree = 3,
        [EnumMember] [XmlEnum(Name = "iTemplateTree")] iTemplateTree = 4,
        [EnumMember] [XmlEnum(Name = "iIngredient")] iIngredient = 5
    }
    /// <summary>
    /// SendInternalMessage takes this type for the message priority; pr_Low is 0.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoMsgPriorities
    {
        [EnumMember] [XmlEnum(Name = "pr_Low")] pr_Low = 0,
        [EnumMember] [XmlEnum(Name = "pr_Normal")] pr_Normal = 1,
        [EnumMember] [XmlEnum(Name = "pr_High")] pr_High = 2
    }
    /// <summary>
    /// pdt_None is 3, while the default 0 is pdt_MonthEnd.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoPayTermDueTypes
    {
        [EnumMember] [XmlEnum(Name = "pdt_MonthEnd")] pdt_MonthEnd = 0,
        [EnumMember] [XmlEnum(Name = "pdt_HalfMonth")] pdt_HalfMonth = 1,
        [EnumMember] [XmlEnum(Name = "pdt_MonthStart")] pdt_MonthStart = 2,
        [EnumMember] [XmlEnum(Name = "pdt_None")] pdt_None = 3
    }
    [DataContract]
    [Serializable]
    public enum BoRemindUnits
    {
        [EnumMember] [XmlEnum(Name = "reu_Days")] reu_Days = 0,
        [EnumMember] [XmlEnum(Name = "reu_Weeks")] reu_Weeks = 1,
        [EnumMember] [XmlEnum(Name = "reu_Month")] reu_Month = 2
    }
    /// <summary>
    /// Days is 0 and hours is 1, the same order as BoResponseUnit.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoResolutionUnits
    {
        [EnumMember] [XmlEnum(Name = "rsu_Days")] rsu_Days = 0,
        [EnumMember] [XmlEnum(Name = "rsu_Hours")] rsu_Hours = 1
    }
    [DataContract]
    [Serializable]
    public enum BoResponseUnit
    {
        [EnumMember] [XmlEnum(Name = "boru_Day")] boru_Day = 0,
        [EnumMember] [XmlEnum(Name = "boru_Hour")] boru_Hour = 1
    }
    /// <summary>
    /// sns_Active is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoSerialNumberStatus
    {
        [EnumMember] [XmlEnum(Name = "sns_Active")] sns_Active = 0,
        [EnumMember] [XmlEnum(Name = "sns_Returned")] sns_Returned = 1,
        [EnumMember] [XmlEnum(Name = "sns_Terminated")] sns_Terminated = 2,
        [EnumMember] [XmlEnum(Name = "sns_Loaned")] sns_Loaned = 3,
        [EnumMember] [XmlEnum(Name = "sns_InLab")] sns_InLab = 4
    }
    [DataContract]
    [Serializable]
    public enum BoServiceTypes
    {
        [EnumMember] [XmlEnum(Name = "bst_Regular")] bst_Regular = 0,
        [EnumMember] [XmlEnum(Name = "bst_Warranty")] bst_Warranty = 1
    }
    [DataContract]
    [Serializable]
    public enum BoSoStatus
    {
        [EnumMember] [XmlEnum(Name = "so_Open")] so_Open = 0,
        [EnumMember] [XmlEnum(Name = "so_Closed")] so_Closed = 1
    }
    /// <summary>
    /// Four states, from bost_Open = 0 to bost_Delivered = 3.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoStatus
    {
        [EnumMember] [XmlEnum(Name = "bost_Open")] bost_Open = 0,
        [EnumMember] [XmlEnum(Name = "bost_Close")] bost_Close = 1,
        [EnumMember] [XmlEnum(Name = "bost_Paid")] bost_Paid = 2,
        [EnumMember] [XmlEnum(Name = "bost_Delivered")] bost_Delivered = 3
    }
    [DataContract]
    [Serializable]
    public enum BoStckTrnDir
    {
        [EnumMember] [XmlEnum(Name = "bos_TransferToTechnician")] bos_TransferToTechnician = 0,
        [EnumMember] [XmlEnum(Name = "bos_TransferFromTechnician")] bos_TransferFromTechnician = 1
    }
    [DataContract]
    [Serializable]
    public enum BoSvcCallPriorities
    {
        [EnumMember] [XmlEnum(Name = "scp_Low")] scp_Low = 0,
        [EnumMember] [XmlEnum(Name = "scp_Medium")] scp_Medium = 1,
        [EnumMember] [XmlEnum(Name = "scp_High")] scp_High = 2
    }
    /// <summary>
    /// scs_Approved is 0, so an unassigned contract status reads as approved, not as draft.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoSvcContractStatus
    {
        [EnumMember] [XmlEnum(Name = "scs_Approved")] scs_Approved = 0,
        [EnumMember] [XmlEnum(Name = "scs_Frozen")] scs_Frozen = 1,
        [EnumMember] [XmlEnum(Name = "scs_Draft")] scs_Draft = 2,
        [EnumMember] [XmlEnum(Name = "scs_Terminated")] scs_Terminated = 3
    }
    /// <summary>
    /// Values are explicit, non-consecutive and not in ascending order, so a member's number comes
    /// only from its assignment, never from its position, and 0 names no member. The largest,
    /// 540000006, still fits in an int, whose maximum is 2147483647.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoSvcEpxDocTypes
    {
        [EnumMember] [XmlEnum(Name = "edt_Invoice")] edt_Invoice = 13,
        [EnumMember] [XmlEnum(Name = "edt_Delivery")] edt_Delivery = 15,
        [EnumMember] [XmlEnum(Name = "edt_Return")] edt_Return = 16,
        [EnumMember] [XmlEnum(Name = "edt_StockTransfer")] edt_StockTransfer = 67,
        [EnumMember] [XmlEnum(Name = "edt_CreditMemo")] edt_CreditMemo = 14,
        [EnumMember] [XmlEnum(Name = "edt_Order")] edt_Order = 17,
        [EnumMember] [XmlEnum(Name = "edt_Quotation")] edt_Quotation = 23,
        [EnumMember] [XmlEnum(Name = "edt_AP_Invoice")] edt_AP_Invoice = 18,
        [EnumMember] [XmlEnum(Name = "edt_AP_CreditMemo")] edt_AP_CreditMemo = 19,
        [EnumMember] [XmlEnum(Name = "edt_GoodsReceipt")] edt_GoodsReceipt = 20,
        [EnumMember] [XmlEnum(Name = "edt_GoodsReturn")] edt_GoodsReturn = 21,
        [EnumMember] [XmlEnum(Name = "edt_PurchaseOrder")] edt_PurchaseOrder = 22,
        [EnumMember] [XmlEnum(Name = "edt_PurchaseQuotation")] edt_PurchaseQuotation = 540000006,
        [EnumMember] [XmlEnum(Name = "edt_AR_CorrectionInvoice")] edt_AR_CorrectionInvoice = 165,
        [EnumMember] [XmlEnum(Name = "edt_AP_CorrectionInvoice")] edt_AP_CorrectionInvoice = 163
    }
    /// <summary>
    /// tpa_Default is 0.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoTaxPostAccEnum
    {
        [EnumMember] [XmlEnum(Name = "tpa_Default")] tpa_Default = 0,
        [EnumMember] [XmlEnum(Name = "tpa_SalesTaxAccount")] tpa_SalesTaxAccount = 1,
        [EnumMember] [XmlEnum(Name = "tpa_PurchaseTaxAccount")] tpa_PurchaseTaxAccount = 2
    }
    /// <summary>
    /// tt_Yes is 0 and so the default, with tt_No at 1.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoTaxTypes
    {
        [EnumMember] [XmlEnum(Name = "tt_Yes")] tt_Yes = 0,
        [EnumMember] [XmlEnum(Name = "tt_No")] tt_No = 1,
        [EnumMember] [XmlEnum(Name = "tt_UseTax")] tt_UseTax = 2,
        [EnumMember] [XmlEnum(Name = "tt_OffsetTax")] tt_OffsetTax = 3
    }
    /// <summary>
    /// botrntComplete is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoTransactionTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "botrntComplete")] botrntComplete = 0,
        [EnumMember] [XmlEnum(Name = "botrntReject")] botrntReject = 1
    }
    /// <summary>
    /// vExempted is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoVatStatus
    {
        [EnumMember] [XmlEnum(Name = "vExempted")] vExempted = 0,
        [EnumMember] [XmlEnum(Name = "vLiable")] vLiable = 1,
        [EnumMember] [XmlEnum(Name = "vEC")] vEC = 2
    }
    /// <summary>
    /// tNO = 0 makes no the default. Map a bool with b ? BoYesNoEnum.tYES : BoYesNoEnum.tNO, since
    /// C# allows no direct cast from bool to an enum.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum BoYesNoEnum
    {
        [EnumMember] [XmlEnum(Name = "tNO")] tNO = 0,
        [EnumMember] [XmlEnum(Name = "tYES")] tYES = 1
    }
    /// <summary>
    /// csYes is 0, so an unassigned field reads as csYes, not csNo.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum CancelStatusEnum
    {
        [EnumMember] [XmlEnum(Name = "csYes")] csYes = 0,
        [EnumMember] [XmlEnum(Name = "csNo")] csNo = 1,
        [EnumMember] [XmlEnum(Name = "csCancellation")] csCancellation = 2
    }
    /// <summary>
    /// Numbering starts at 1, so default(ClosingOptionEnum) is 0 and matches no member;
    /// XmlSerializer cannot write that value.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum ClosingOptionEnum
    {
        [EnumMember] [XmlEnum(Name = "coByCurrentSystemDate")] coByCurrentSystemDate = 1,
        [EnumMember] [XmlEnum(Name = "coByOriginalDocumentDate")] coByOriginalDocumentDate = 2,
        [EnumMember] [XmlEnum(Name = "coBySpecifiedDate")] coBySpecifiedDate = 3
    }
    /// <summary>
    /// The identifiers BP, Local and System differ from their XML names ctBP, ctLocal and ctSystem,
    /// so the data-contract text and the XML text differ for every member.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum CurrencyTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "ctBP")] BP = 0,
        [EnumMember] [XmlEnum(Name = "ctLocal")] Local = 1,
        [EnumMember] [XmlEnum(Name = "ctSystem")] System = 2
    }
    /// <summary>
    /// Backed by short rather than int, which matters for casts and for any storage sized to the
    /// underlying type.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum DiscountGroupBaseObjectEnum : short
    {
        [EnumMember] [XmlEnum(Name = "dbo_None")] dgboNone = 0,
        /// <summary>
        /// The XML names do not echo the identifiers: dgboItemGroups is written "dbo_Categories"
        /// and dgboItemProperties "dbo_ProductLine". Search by both forms when tracing a value.
        /// </summary>
        [EnumMember] [XmlEnum(Name = "dbo_Categories")] dgboItemGroups = 1,
        [EnumMember] [XmlEnum(Name = "dbo_ProductLine")] dgboItemProperties = 2,
        [EnumMember] [XmlEnum(Name = "dbo_Manufacturer")] dgboManufacturer = 3,
        [EnumMember] [XmlEnum(Name = "dbo_Items")] dgboItems = 4
    }
    /// <summary>
    /// The XML names use the dr_ prefix while the identifiers use dgr; dgrLowestDiscount is 0.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum DiscountGroupRelationsEnum
    {
        [EnumMember] [XmlEnum(Name = "dr_LowestDiscount")] dgrLowestDiscount = 0,
        [EnumMember] [XmlEnum(Name = "dr_HighestDiscount")] dgrHighestDiscount = 1,
        [EnumMember] [XmlEnum(Name = "dr_AverageDiscount")] dgrAverageDiscount = 2,
        [EnumMember] [XmlEnum(Name = "dr_DiscountTotals")] dgrDiscountTotals = 3,
        [EnumMember] [XmlEnum(Name = "dr_MultipliedDiscount")] dgrMultipliedDiscount = 4
    }
    /// <summary>
    /// dasWithout is 0 and the default, and each XML name inserts an underscore after the das
    /// prefix.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum DocumentAuthorizationStatusEnum
    {
        [EnumMember] [XmlEnum(Name = "das_Without")] dasWithout = 0,
        [EnumMember] [XmlEnum(Name = "das_Pending")] dasPending = 1,
        [EnumMember] [XmlEnum(Name = "das_Approved")] dasApproved = 2,
        [EnumMember] [XmlEnum(Name = "das_Rejected")] dasRejected = 3,
        [EnumMember] [XmlEnum(Name = "das_Generated")] dasGenerated = 4,
        /// <summary>
        /// Here the identifier keeps the lowercase "by" of its XML name, unlike
        /// arsGeneratedByAuthorizer.
        /// </summary>
        [EnumMember] [XmlEnum(Name = "das_GeneratedbyAuthorizer")] dasGeneratedbyAuthorizer = 5,
        [EnumMember] [XmlEnum(Name = "das_Cancelled")] dasCancelled = 6
    }
    /// <summary>
    /// ddtNoneSelected is 0 and the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum DocumentDeliveryTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "ddt_NoneSelected")] ddtNoneSelected = 0,
        [EnumMember] [XmlEnum(Name = "ddt_CreateOnlineDocument")] ddtCreateOnlineDocument = 1,
        [EnumMember] [XmlEnum(Name = "ddt_PostToAribaNetwork")] ddtPostToAribaNetwork = 2
    }
    /// <summary>
    /// dptRequest is 0 and so the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum DownPaymentTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "dpt_Request")] dptRequest = 0,
        [EnumMember] [XmlEnum(Name = "dpt_Invoice")] dptInvoice = 1
    }
    /// <summary>
    /// ecdNormal is 0.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum ECDPostingTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "ecd_Normal")] ecdNormal = 0,
        [EnumMember] [XmlEnum(Name = "ecd_Statement")] ecdStatement = 1
    }
    /// <summary>
    /// Identifiers match their XML names, so both serializers write the same text.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum EDocGenerationTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "edocGenerate")] edocGenerate = 0,
        [EnumMember] [XmlEnum(Name = "edocGenerateLater")] edocGenerateLater = 1,
        [EnumMember] [XmlEnum(Name = "edocNotRelevant")] edocNotRelevant = 2
    }
    /// <summary>
    /// edoc_New is 0 and the default; edoc_Error sits at 3, between edoc_Sent and edoc_Ok.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum EDocStatusEnum
    {
        [EnumMember] [XmlEnum(Name = "edoc_New")] edoc_New = 0,
        [EnumMember] [XmlEnum(Name = "edoc_Pending")] edoc_Pending = 1,
        [EnumMember] [XmlEnum(Name = "edoc_Sent")] edoc_Sent = 2,
        [EnumMember] [XmlEnum(Name = "edoc_Error")] edoc_Error = 3,
        [EnumMember] [XmlEnum(Name = "edoc_Ok")] edoc_Ok = 4
    }
    /// <summary>
    /// ecsApproved is 0, so an unassigned field reads as approved.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum ElecCommStatusEnum
    {
        [EnumMember] [XmlEnum(Name = "ecsApproved")] ecsApproved = 0,
        [EnumMember] [XmlEnum(Name = "ecsPendingApproval")] ecsPendingApproval = 1,
        [EnumMember] [XmlEnum(Name = "ecsRejected")] ecsRejected = 2
    }
    /// <summary>
    /// etNoEndDate is 0 and so the default.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum EndTypeEnum
    {
        [EnumMember] [XmlEnum(Name = "etNoEndDate")] etNoEndDate = 0,
        [EnumMember] [XmlEnum(Name = "etByCounter")] etByCounter = 1,
        [EnumMember] [XmlEnum(Name = "etByDate")] etByDate = 2
    }
    /// <summary>
    /// Numbers follow declaration order, not the alphabet: there is no D, so fLetterE is 3 and
    /// fLetterR is 5.
    /// </summary>
    [DataContract]
    [Serializable]
    public enum FolioLetterEnum
    {
        [EnumMember] [XmlEnum(Name = "fLetterA")] fLetterA = 0,
        [EnumMember] [XmlEnum(Name = "fLetterB")] fLetterB = 1,
        [EnumMember] [XmlEnum(Name = "fLetterC")] fLetterC = 2,
        [EnumMember] [XmlEnum(Name = "fLetterE")] fLetterE = 3,
        [EnumMember] [XmlEnum(Name = "fLetterM")] fLetterM = 4,
        [EnumMember] [XmlEnum(Name = "fLetterR")] fLetterR = 5
    }
}
