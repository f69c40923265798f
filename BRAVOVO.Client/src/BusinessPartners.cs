/*
 * Exposes business partner records through a keyed collection whose listing query, a SELECT over
 * OCRD, is handed to the base class at construction. Add, update and single-record lookup by card
 * code go directly to client calls, and removal is refused. BusinessPartnerParameters lists
 * filterable fields, with attributes that map some properties to differently named columns or set
 * an equality operator.
 */
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    public class BusinessPartners : BobCollection<BusinessPartner, string, BusinessPartnerParameters>
    {
        protected internal BusinessPartners(INonTransactableSb1Client bravovo)
            : base(bravovo, BaseQuery)
        {
        }

        /// <summary>
        /// The key returned is the CardCode held by the passed object once CrdAdd has run. Nothing
        /// returned by CrdAdd is read here, so the object must carry its card code for the caller
        /// to get a usable key.
        /// </summary>
        public override string Add(BusinessPartner crdData)
        {
            bravovo.CrdAdd(crdData);
            return crdData.CardCode;
        }

        public override void Update(BusinessPartner crdData)
            => bravovo.CrdUpdate(crdData);

        /// <summary>
        /// Each lookup calls CrdGet and then Resolve for the given code, and nothing is cached
        /// here, so repeated reads of one code query the client again.
        /// </summary>
        public override BusinessPartner this[string cardCode]
            => bravovo.CrdGet(cardCode).Resolve();

        /// <summary>
        /// This always throws NotSupportedException, whatever the code, so business partners cannot
        /// be removed through this collection.
        /// </summary>
        public override void Remove(string cardCode)
            => throw new System.NotSupportedException();

        /// <summary>
        /// The field is static and not readonly, and its value is read when each collection is
        /// constructed. Reassigning it changes the query of collections built afterward but not of
        /// those that already exist.
        /// </summary>
        protected internal static string BaseQuery = @"SELECT EdrsToBP, AccCritria, AddID, Address, Affiliate, AliasName, AutoPost, AvrageLate, BackOrder, BCACode, BankCountr, BoEOnClct, Building, BillToDef, State1, Block, BlockDunn, CertBKeep, Business, CpnNo, CardCode, CardFName, CardName, CardType, Cellular, CrtfcateNO, ChannlBP, City, CollecAuth, CommGrCode, Commission, CmpPrivate, RegNum, CntctPrsn, Country, County, CreditCard, CardValid, CrCardNum, CreditLine, Currency, Balance, BoEDiscnt, BoEPrsnt, DebPayAcct, DdctStatus, DdctOffice, DdctPrcnt, ValidUntil, DflAccount, DflBankKey, BankCode, DflAgrmnt, DflBranch, DfTcnician, DeferrTax, DscntObjct, Discount, DscntRel, DpmClear, DpmIntAct, DunnDate, DunnLevel, DunTerm, DiscRel, E_Mail, EdrsFromBP, FromDate, ToDate, ExemptNo, FatherCard, FatherType, Fax, LicTradNum, FeeAcc, Free_Text, frozenFor, frozenFrom, FrozenComm, frozenTo, GlblLocNum, GroupCode, HierchDdct, HouseBank, HousBnkAct, HousBnkBrn, HousBnkCry, HsBnkIban, IBAN, Indicator, IndustryC, Industry, InstrucKey, IntrAcc, IntrstRate, LangCode, ConnBP, MailAddres, MailCity, MailCountr, MailCounty, MailZipCod, MaxAmount, DebtLine, MinIntrst, NINum, NoDiscount, Notes, DNotesBal, OprCount, OrderBalFC, OtrCtlAcct, OwnerCode, OwnerIdNum, Pager, PartDelivr, Password, PaymBlock, PyBlckDesc, GroupNum, PymCode, Phone1, Phone2, Picture, PlngGroup, ListNum, Priority, Profession, ProjectCod, RateDifAct, RefDetails, RepName, SlpCode, Series, ShipType, MailBuildi, ShipToDef, SinglePaym, LetterNum, Territory, TypeOfOp, UnpaidBoE, validFor, validFrom, validComm, validTo, ECVatGroup, VatIDNum, VatStatus, VATRegNum, IntrntSite, ZipCode, AtcEntry FROM OCRD";
    }

    public class BusinessPartnerParameters {
        [DataAccess.QueryParameter(true)]
        public string CardCode { get; set; }

        public string CardName { get; set; }

        [DataAccess.QueryParameter(DataAccess.QueryOperator.EqualTo)]
        public string CardType { get; set; }

        public string AliasName { get; set; }

        /// <summary>
        /// Where the attribute gives a column name, the property is bound to that column, so
        /// CompanyPrivate filters on CmpPrivate and FederalTaxID on LicTradNum.
        /// </summary>
        [DataAccess.QueryParameter("CmpPrivate", DataAccess.QueryOperator.EqualTo)]
        public string CompanyPrivate { get; set; }

        [DataAccess.QueryParameter(DataAccess.QueryOperator.EqualTo)]
        public string Country { get; set; }

        public string FatherCard { get; set; }

        [DataAccess.QueryParameter("LicTradNum", false)]
        public string FederalTaxID { get; set; }

        public string Notes { get; set; }

        public int? OwnerCode { get; set; }

        [DataAccess.QueryParameter("GroupNum", false)]
        public short? PayTermsGrpCode { get; set; }

        [DataAccess.QueryParameter("SlpCode", false)]
        public int? SalesPersonCode { get; set; }

        [DataAccess.QueryParameter("validFor", DataAccess.QueryOperator.EqualTo)]
        public string Valid { get; set; }
    }
}
