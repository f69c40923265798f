/*
 * Lists nineteen operation codes numbered implicitly by declaration order from 0 to 18. Each
 * member repeats its identifier as both its EnumMember Value and its XmlEnum Name, so
 * DataContractSerializer and XmlSerializer write and accept the same text. The type is placed in
 * the XML namespace given by XmlType. Because the numbers come only from position, inserting or
 * removing a member renumbers every later member and breaks any integer already stored, while the
 * written text stays the same.
 */
namespace BRAVOVO.Client.Models
{
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    [Serializable]
    [XmlType(Namespace = "urn:bravovo-com:schemas.3.00")]
    public enum OperationCodeTypeEnum
    {

        /// <summary>
        /// octSummaryInvoicesEntry is 0, so it is also what an unassigned field holds.
        /// </summary>
        [EnumMember(Value = "octSummaryInvoicesEntry")]
        [XmlEnum(Name = "octSummaryInvoicesEntry")]
        octSummaryInvoicesEntry,

        [EnumMember(Value = "octSummaryReceiptsEntry")]
        [XmlEnum(Name = "octSummaryReceiptsEntry")]
        octSummaryReceiptsEntry,

        /// <summary>
        /// The wire text keeps the lowercase "with" exactly; enum text is matched exactly, so a
        /// sender writing "InvoiceWithSeveralVATRates" would not parse.
        /// </summary>
        [EnumMember(Value = "octInvoicewithSeveralVATRates")]
        [XmlEnum(Name = "octInvoicewithSeveralVATRates")]
        octInvoicewithSeveralVATRates,

        /// <summary>
        /// octCorrectionInvoice is 3, the fourth member.
        /// </summary>
        [EnumMember(Value = "octCorrectionInvoice")]
        [XmlEnum(Name = "octCorrectionInvoice")]
        octCorrectionInvoice,

        [EnumMember(Value = "octDueVATPendingInvoiceIssuance")]
        [XmlEnum(Name = "octDueVATPendingInvoiceIssuance")]
        octDueVATPendingInvoiceIssuance,

        [EnumMember(Value = "octExpensesIncurredbyTravelAgentforCustomers")]
        [XmlEnum(Name = "octExpensesIncurredbyTravelAgentforCustomers")]
        octExpensesIncurredbyTravelAgentforCustomers,

        [EnumMember(Value = "octSpecialRegulationforVATGroup")]
        [XmlEnum(Name = "octSpecialRegulationforVATGroup")]
        octSpecialRegulationforVATGroup,

        [EnumMember(Value = "octSpecialRegulationforGoldInvestment")]
        [XmlEnum(Name = "octSpecialRegulationforGoldInvestment")]
        octSpecialRegulationforGoldInvestment,

        [EnumMember(Value = "octReverseChargeProcedure")]
        [XmlEnum(Name = "octReverseChargeProcedure")]
        octReverseChargeProcedure,

        [EnumMember(Value = "octUnsummarizedReceipts")]
        [XmlEnum(Name = "octUnsummarizedReceipts")]
        octUnsummarizedReceipts,

        [EnumMember(Value = "octIdentificationofErrorTransactions")]
        [XmlEnum(Name = "octIdentificationofErrorTransactions")]
        octIdentificationofErrorTransactions,

        /// <summary>
        /// The Value and Name strings must stay character-for-character equal to each other;
        /// otherwise the data-contract form and the XML form of this member would differ.
        /// </summary>
        [EnumMember(Value = "octTransactionswithEntrepreneursIssuingReceiptsforAgriculturalCompensation")]
        [XmlEnum(Name = "octTransactionswithEntrepreneursIssuingReceiptsforAgriculturalCompensation")]
        octTransactionswithEntrepreneursIssuingReceiptsforAgriculturalCompensation,

        [EnumMember(Value = "octServiceInvoicingbyTravelAgenciesonBehalfofThirdParties")]
        [XmlEnum(Name = "octServiceInvoicingbyTravelAgenciesonBehalfofThirdParties")]
        octServiceInvoicingbyTravelAgenciesonBehalfofThirdParties,

        [EnumMember(Value = "octBusinessOfficeRental")]
        [XmlEnum(Name = "octBusinessOfficeRental")]
        octBusinessOfficeRental,

        [EnumMember(Value = "octSubsidies")]
        [XmlEnum(Name = "octSubsidies")]
        octSubsidies,

        [EnumMember(Value = "octIncomingPaymentsforIndustrialandIntellectualPropertyRights")]
        [XmlEnum(Name = "octIncomingPaymentsforIndustrialandIntellectualPropertyRights")]
        octIncomingPaymentsforIndustrialandIntellectualPropertyRights,

        [EnumMember(Value = "octInsuranceTransactions")]
        [XmlEnum(Name = "octInsuranceTransactions")]
        octInsuranceTransactions,

        [EnumMember(Value = "octPurchasesfromTravelAgencies")]
        [XmlEnum(Name = "octPurchasesfromTravelAgencies")]
        octPurchasesfromTravelAgencies,

        /// <summary>
        /// Last member, the nineteenth, so its value is 18.
        /// </summary>
        [EnumMember(Value = "octTransactionsSubjecttoProductionServiceandImportTaxesinCeutaandMelilla")]
        [XmlEnum(Name = "octTransactionsSubjecttoProductionServiceandImportTaxesinCeutaandMelilla")]
        octTransactionsSubjecttoProductionServiceandImportTaxesinCeutaandMelilla
    } //OperationCodeTypeEnum
}
