using DataAccess;
using TelviTix;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
	[DataContract]
	public partial class BusinessPartner : BobWUsrFldsNAtch<BusinessPartner, string>, ICloneable<BusinessPartner>
	{
		#region Constants

		/// <summary>
		/// Table the full query is built from; every constructor passes it to GetFullQuery.
		/// </summary>
		public const string
			TableName = "OCRD";

		#endregion Constants

		#region Static Fields

		/// <summary>
		/// Shared by every instance. It is filled by whichever constructor runs first, from the
		/// fields that constructor was given. Later instances reuse that text even if they pass a
		/// different field set.
		/// </summary>
		protected static string
			Query = null;

		protected static Dictionary<string, Field>
			Fields;

		#endregion Static Fields

		#region Constructors

		/// <summary>
		/// The ?? assignment builds the relational query only once per process, when Query is still
		/// null. After that the cached string goes to the base constructor unchanged.
		/// </summary>
		public BusinessPartner(Dictionary<string, Field> fields, Dictionary<string, object> dataRow, Attachments attachments) :
			base(Query ?? (Query = GetFullQuery(TableName, fields: fields, createSubQuery: true)), fields, dataRow, attachments)
		{ }

		/// <summary>
		/// Same query caching as the other constructors. This overload also takes user fields,
		/// passed on to the base together with the data row.
		/// </summary>
		public BusinessPartner(Dictionary<string, Field> fields, Dictionary<string, object> data, UserFields userFields, Attachments attachments) :
			base(Query ?? (Query = GetFullQuery(TableName, fields, createSubQuery: true)), fields, data, userFields, attachments)
		{ }

		/// <summary>
		/// Loads the record by its card code through sqlDB. The key is a string, matching the
		/// string key type given to the base class. The query is the cached one described above.
		/// </summary>
		public BusinessPartner(Dictionary<string, Field> fields, ISqlDataSource sqlDB, string cardCode)
			: base(Query ?? (Query = GetFullQuery(TableName, fields, createSubQuery: true)), fields, sqlDB, cardCode)
		{ }

		/// <summary>
		/// Builds an instance from the field set only. The shared query is still built or reused
		/// here, so this constructor can be the one that fixes Query for all later instances.
		/// </summary>
		public BusinessPartner(Dictionary<string, Field> fields) : base(Query ?? (Query = GetFullQuery(TableName, fields: fields, createSubQuery: true)), fields)
		{ }

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// The attribute argument names the stored flag column, which differs from the property
		/// name. Yes/no columns are read as BoYesNoEnum values.
		/// </summary>
		[Sb1BoolQueryParam("EdrsToBP")]
		public BoYesNoEnum? AcceptsEndorsedChecks
		{
			// Nullable, so a record where the flag was not loaded or is empty reads as null rather
			// than as No.
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Критерий начислений
		/// </summary>
		[Sb1BoolQueryParam("AccCritria")]
		public BoYesNoEnum? AccrualCriteria
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Идентифицированный номер
		/// </summary>
		[QueryParameter(fieldAlias: "AddID")]
		public string AdditionalID
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Адрес
		/// </summary>
		public string Address
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Типовой поставщик
		/// </summary>
		[Sb1BoolQueryParam]
		public BoYesNoEnum? Affiliate
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// No QueryParameter attribute, so no column alias is given here; the column name comes
		/// from the base mapping.
		/// </summary>
		public string AliasName
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Метод авторасчета
		/// </summary>
		[QueryParameter(fieldAlias: "CASE AutoPost WHEN 'N' THEN 0/*apNo*/ WHEN 'B' THEN 1/*apInterestAndFee*/ WHEN 'I' THEN 2/*apInterestOnly*/ WHEN 'F' THEN 3/*apFeeOnly*/ END")]
		public AutomaticPostingEnum? AutomaticPosting
		{
			get => GetProperty<AutomaticPostingEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Средняя просрочка
		/// </summary>
		[QueryParameter(fieldAlias: "AvrageLate")]
		public short? AvarageLate
		{
			// The property name and the alias are spelled differently. Keep both spellings,
			// because the alias must match the column and the property name is what callers bind
			// to.
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// В заказе
		/// </summary>
		[Sb1BoolQueryParam]
		public BoYesNoEnum? BackOrder
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Банковские издержки. Код распределения
		/// </summary>
		[QueryParameter(fieldAlias: "BCACode")]
		public string BankChargesAllocationCode
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Страна
		/// </summary>
		[QueryParameter(fieldAlias: "BankCountr")]
		public string BankCountry
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Счет к получению при оплате переводным векселем (BoE)
		/// </summary>
		[QueryParameter(fieldAlias: "BoEOnClct")]
		public string BillofExchangeonCollection
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Назначение - Здание/Этаж/Комната
		/// </summary>
		[QueryParameter(fieldAlias: "Building")]
		public string BillToBuildingFloorRoom
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Código de dirección de facturación
		/// </summary>
		[QueryParameter(fieldAlias: "BillToDef")]
		public string BilltoDefault
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Регион
		/// </summary>
		[QueryParameter(fieldAlias: "State1")]
		public string BillToState
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// No alias is given here either, so the base mapping decides the column.
		/// </summary>
		public string Block
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Блокировать напоминания
		/// </summary>
		[Sb1BoolQueryParam("BlockDunn")]
		public BoYesNoEnum? BlockDunning
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Бухгалтерска сертификация
		/// </summary>
		[Sb1BoolQueryParam("CertBKeep")]
		public BoYesNoEnum? BookkeepingCertified
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Бизнес-типовой сценарий
		/// </summary>
		[QueryParameter(fieldAlias: "Business")]
		public string BusinessType
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Кампания
		/// </summary>
		[QueryParameter(fieldAlias: "CpnNo")]
		public int? CampaignNumber
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// КодКарточки
		/// </summary>
		[QueryParameter(isFilterParameter: true)]
		public string CardCode
		{
			// Marked as the filter parameter. This is the code the cardCode constructor looks the
			// record up by.
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Вр.Имя
		/// </summary>
		[QueryParameter(fieldAlias: "CardFName")]
		public string CardForeignName
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Имя
		/// </summary>
		public string CardName
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Тип
		/// </summary>
		[QueryParameter(fieldAlias: "CASE CardType WHEN 'C' THEN 0/*cCustomer*/ WHEN 'S' THEN 1/*cSupplier*/ WHEN 'L' THEN 2/*cLid*/ END")]
		public BoCardTypes? CardType
		{
			// C, S and L map to 0, 1 and 2. An unlisted letter yields NULL through the CASE, so
			// CardType is null rather than a default enum value.
			get => GetProperty<BoCardTypes?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Телефон мобильный
		/// </summary>
		public string Cellular
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Сертификат номер
		/// </summary>
		[QueryParameter(fieldAlias: "CrtfcateNO")]
		public string CertificateNumber
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Канал бизнес-партнера
		/// </summary>
		[QueryParameter(fieldAlias: "ChannlBP")]
		public string ChannelBP
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Город
		/// </summary>
		public string City
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Подтверждение инкассо
		/// </summary>
		[Sb1BoolQueryParam("CollecAuth")]
		public BoYesNoEnum? CollectionAuthorization
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код группы посреднических обязательств
		/// </summary>
		[QueryParameter(fieldAlias: "CommGrCode")]
		public short? CommissionGroupCode
		{
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Комиссионный процент
		/// </summary>
		[QueryParameter(fieldAlias: "Commission")]
		public decimal? CommissionPercent
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Компания/частник
		/// </summary>
		[QueryParameter(fieldAlias: "CASE CmpPrivate WHEN 'C' THEN 0/*cCompany*/ WHEN 'I' THEN 1/*cPrivate*/ WHEN 'G' THEN 2/*cGovernment*/ END")]
		public BoCardCompanyTypes? CompanyPrivate
		{
			get => GetProperty<BoCardCompanyTypes?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Регистрационный номер компании
		/// </summary>
		[QueryParameter(fieldAlias: "RegNum")]
		public string CompanyRegistrationNumber
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Контактное лицо
		/// </summary>
		[QueryParameter(fieldAlias: "CntctPrsn")]
		public string ContactPerson
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Страна
		/// </summary>
		public string Country
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Графство
		/// </summary>
		public string County
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Кредитная карточка
		/// </summary>
		[QueryParameter(fieldAlias: "CreditCard")]
		public short? CreditCardCode
		{
			// The column alias is CreditCard but the value is a short code, not a card number. The
			// number itself is held in CreditCardNum.
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Срок действия карты
		/// </summary>
		[QueryParameter(fieldAlias: "CardValid")]
		public DateTime? CreditCardExpiration
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Номер карты
		/// </summary>
		[QueryParameter(fieldAlias: "CrCardNum")]
		public string CreditCardNum
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Кредитный лимит
		/// </summary>
		[QueryParameter(fieldAlias: "CreditLine")]
		public decimal? CreditLimit
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Валюта
		/// </summary>
		public string Currency
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Текущий баланс
		/// </summary>
		[QueryParameter(fieldAlias: "Balance")]
		public decimal? CurrentAccountBalance
		{
			// Getter only: the balance is read from the Balance column and cannot be set through
			// this model.
			get => GetProperty<decimal?>();
		}

		/// <summary>
		/// Вексель клиента на учёте
		/// </summary>
		[QueryParameter(fieldAlias: "BoEDiscnt")]
		public string CustomerBillofExchangDisc
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Переводной вексель клиента
		/// </summary>
		[QueryParameter(fieldAlias: "BoEPrsnt")]
		public string CustomerBillofExchangPres
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Дебиторский счет
		/// </summary>
		[QueryParameter(fieldAlias: "DebPayAcct")]
		public string DebitorAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Обязательный вычет у источника
		/// </summary>
		[Sb1BoolQueryParam("DdctStatus")]
		public BoYesNoEnum? DeductibleAtSource
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Инспекция
		/// </summary>
		[QueryParameter(fieldAlias: "DdctOffice")]
		public string DeductionOffice
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Процент вычета
		/// </summary>
		[QueryParameter(fieldAlias: "DdctPrcnt")]
		public decimal? DeductionPercent
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Дата вычета
		/// </summary>
		[QueryParameter(fieldAlias: "ValidUntil")]
		public DateTime? DeductionValidUntil
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Счёт по умолчанию
		/// </summary>
		[QueryParameter(fieldAlias: "DflAccount")]
		public string DefaultAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код банка по умолчанию
		/// </summary>
		[QueryParameter(fieldAlias: "BankCode")]
		public string DefaultBankCode
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Соглашение об общей закупке по умолчанию
		/// </summary>
		[QueryParameter(fieldAlias: "DflAgrmnt")]
		public int? DefaultBlanketAgreementNumber
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Notas adhesivas. Número de sucursal por defecto
		/// </summary>
		[QueryParameter(fieldAlias: "DflBranch")]
		public string DefaultBranch
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Техник по умолчанию
		/// </summary>
		[QueryParameter(fieldAlias: "DfTcnician")]
		public int? DefaultTechnician
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Налог на отложенный доход
		/// </summary>
		[Sb1BoolQueryParam("DeferrTax")]
		public BoYesNoEnum? DeferredTax
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Скидка
		/// </summary>
		[QueryParameter(fieldAlias: "CASE DscntObjct WHEN -1 THEN 0/*dgboNone*/ WHEN 52 THEN 1/*dgboItemGroups*/ WHEN 8 THEN 2/*dgboItemProperties*/ WHEN 43 THEN 3/*dgboManufacturer*/ WHEN 4 THEN 4/*dgboItems*/ END")]
		public DiscountGroupBaseObjectEnum? DiscountBaseObject
		{
			// The source column holds numbers, not letters, and they are not in enum order. -1
			// maps to 0, 52 to 1, 8 to 2, 43 to 3 and 4 to 4. Keep each pair together when
			// editing; reordering the WHENs is harmless, but changing a pair remaps stored data.
			get => GetProperty<DiscountGroupBaseObjectEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Скидка %
		/// </summary>
		[QueryParameter(fieldAlias: "Discount")]
		public decimal? DiscountPercent
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Отношение скидки
		/// </summary>
		[QueryParameter(fieldAlias: "CASE DscntRel WHEN 'L' THEN 0/*dgrLowestDiscount*/ WHEN 'H' THEN 1/*dgrHighestDiscount*/ WHEN 'A' THEN 2/*dgrAverageDiscount*/ WHEN 'S' THEN 3/*dgrDiscountTotals*/ WHEN 'M' THEN 4/*dgrMultipliedDiscount*/ END")]
		public DiscountGroupRelationsEnum? DiscountRelations
		{
			// Five letters map to 0 through 4. The same mapping appears for EffectiveDiscount on a
			// different column, DiscRel. Keep the two lists in step if the enum changes.
			get => GetProperty<DiscountGroupRelationsEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Cuenta de clearing de anticipos parciales
		/// </summary>
		[QueryParameter(fieldAlias: "DpmClear")]
		public string DownPaymentClearAct
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Cuenta intermedia de anticipos parciales
		/// </summary>
		[QueryParameter(fieldAlias: "DpmIntAct")]
		public string DownPaymentInterimAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Дата отправки последнего напоминания
		/// </summary>
		[QueryParameter(fieldAlias: "DunnDate")]
		public DateTime? DunningDate
		{
			// Getter only; the date is read from DunnDate and never written through this model.
			get => GetProperty<DateTime?>();
		}

		/// <summary>
		/// Уровень напоминания
		/// </summary>
		[QueryParameter(fieldAlias: "DunnLevel")]
		public int? DunningLevel
		{
			// Getter only, read from DunnLevel.
			get => GetProperty<int?>();
		}

		/// <summary>
		/// Срок напоминания
		/// </summary>
		[QueryParameter(fieldAlias: "DunTerm")]
		public string DunningTerm
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Тип скидки
		/// </summary>
		[QueryParameter(fieldAlias: "CASE DiscRel WHEN 'L' THEN 0/*dgrLowestDiscount*/ WHEN 'H' THEN 1/*dgrHighestDiscount*/ WHEN 'A' THEN 2/*dgrAverageDiscount*/ WHEN 'S' THEN 3/*dgrDiscountTotals*/ WHEN 'M' THEN 4/*dgrMultipliedDiscount*/ END")]
		public DiscountGroupRelationsEnum? EffectiveDiscount
		{
			// Same letter-to-number mapping as DiscountRelations, but it reads DiscRel, not
			// DscntRel.
			get => GetProperty<DiscountGroupRelationsEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// E-mail
		/// </summary>
		[QueryParameter(fieldAlias: "E_Mail")]
		public string EmailAddress
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Приемлемый индоссамент (используется партнёром)
		/// </summary>
		[Sb1BoolQueryParam("EdrsFromBP")]
		public BoYesNoEnum? EndorsableChecksFromBP
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// От даты
		/// </summary>
		[QueryParameter(fieldAlias: "FromDate")]
		public DateTime? ExemptionValidityDateFrom
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// К дате
		/// </summary>
		[QueryParameter(fieldAlias: "ToDate")]
		public DateTime? ExemptionValidityDateTo
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Номер налогового освобождения
		/// </summary>
		[QueryParameter(fieldAlias: "ExemptNo")]
		public string ExemptNum
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Главный BP
		/// </summary>
		[QueryParameter(fieldAlias: "FatherCard")]
		public string FatherCard
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Тип характеристики
		/// </summary>
		[QueryParameter(fieldAlias: "CASE FatherType WHEN 'P' THEN 0/*cPayments_sum*/ WHEN 'D' THEN 1/*cDelivery_sum*/ END")]
		public BoFatherCardTypes? FatherType
		{
			// Only P and D are mapped, to 0 and 1. Any other value, including an empty column,
			// yields NULL.
			get => GetProperty<BoFatherCardTypes?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Факс
		/// </summary>
		public string Fax
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Идентификац. номер налогоплательщика
		/// </summary>
		[QueryParameter(fieldAlias: "LicTradNum")]
		public string FederalTaxID
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Счет сбора
		/// </summary>
		[QueryParameter(fieldAlias: "FeeAcc")]
		public string FeeAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Текст
		/// </summary>
		[QueryParameter(fieldAlias: "Free_Text")]
		public string FreeText
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Замороженный на неопределенный срок
		/// </summary>
		[Sb1BoolQueryParam("frozenFor")]
		public BoYesNoEnum? Frozen
		{
			// The flag column is frozenFor, while the dates use frozenFrom and frozenTo. The alias
			// spelling, lower-case first letter included, must match the column.
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// От даты
		/// </summary>
		[QueryParameter(fieldAlias: "frozenFrom")]
		public DateTime? FrozenFrom
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Комментарий по заморозке баланса
		/// </summary>
		[QueryParameter(fieldAlias: "FrozenComm")]
		public string FrozenRemarks
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// К дате
		/// </summary>
		[QueryParameter(fieldAlias: "frozenTo")]
		public DateTime? FrozenTo
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Диспетчерская GLN
		/// </summary>
		[QueryParameter(fieldAlias: "GlblLocNum")]
		public string GlobalLocationNumber
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Группа BP
		/// </summary>
		public short? GroupCode
		{
			// No alias is given, so the column name comes from the base mapping.
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Иерархический вычет
		/// </summary>
		[Sb1BoolQueryParam("HierchDdct")]
		public BoYesNoEnum? HierarchicalDeduction
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// House bank
		/// </summary>
		public string HouseBank
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Номер банковского счета
		/// </summary>
		[QueryParameter(fieldAlias: "HousBnkAct")]
		public string HouseBankAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Банковский филиал
		/// </summary>
		[QueryParameter(fieldAlias: "HousBnkBrn")]
		public string HouseBankBranch
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Страна банка
		/// </summary>
		[QueryParameter(fieldAlias: "HousBnkCry")]
		public string HouseBankCountry
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		[QueryParameter(fieldAlias: "HsBnkIban")]
		public string HouseBankIBAN
		{
			// Read-only here. The alias maps it to HsBnkIban, separate from IBAN, which has a
			// setter.
			get => GetProperty<string>();
		}

		/// <summary>
		/// Международный номер банковского счета
		/// </summary>
		public string IBAN
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Индикатор
		/// </summary>
		public string Indicator
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Отрасль
		/// </summary>
		[QueryParameter(fieldAlias: "IndustryC")]
		public int? Industry
		{
			// Aliased to IndustryC, while IndustryType below is aliased to Industry. Swapping or
			// renaming either property's alias would read the wrong column.
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Reads the column literally named Industry. The int property named Industry does not read
		/// that column.
		/// </summary>
		[QueryParameter(fieldAlias: "Industry")]
		public string IndustryType
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Ключ указаний
		/// </summary>
		[QueryParameter(fieldAlias: "InstrucKey")]
		public string InstructionKey
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		[QueryParameter(fieldAlias: "IntrAcc")]
		public string InterestAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Процентная ставка
		/// </summary>
		[QueryParameter(fieldAlias: "IntrstRate")]
		public decimal? IntrestRatePercent
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Языковой код для выходных документов
		/// </summary>
		[QueryParameter(fieldAlias: "LangCode")]
		public int? LanguageCode
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Associar BP
		/// </summary>
		[QueryParameter(fieldAlias: "ConnBP")]
		public string LinkedBusinessPartner
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Почтовый адрес для выходных документов
		/// </summary>
		[QueryParameter(fieldAlias: "MailAddres")]
		public string MailAddress
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Город
		/// </summary>
		public string MailCity
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Страна
		/// </summary>
		[QueryParameter(fieldAlias: "MailCountr")]
		public string MailCountry
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Регион
		/// </summary>
		public string MailCounty
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Почтовый индекс
		/// </summary>
		[QueryParameter(fieldAlias: "MailZipCod")]
		public string MailZipCode
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Точная сумма освобождения
		/// </summary>
		[QueryParameter(fieldAlias: "MaxAmount")]
		public decimal? MaxAmountOfExemption
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Максимальное обязательство
		/// </summary>
		[QueryParameter(fieldAlias: "DebtLine")]
		public decimal? MaxCommitment
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Минимальные проценты
		/// </summary>
		[QueryParameter(fieldAlias: "MinIntrst")]
		public decimal? MinIntrest
		{
			get => GetProperty<decimal?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Национальный номер страхования
		/// </summary>
		[QueryParameter(fieldAlias: "NINum")]
		public string NationalInsuranceNum
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Нет скидок
		/// </summary>
		[Sb1BoolQueryParam("NoDiscount")]
		public BoYesNoEnum? NoDiscounts
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Примечания / Комментарии
		/// </summary>
		public string Notes
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Открытый баланс накладных
		/// </summary>
		[QueryParameter(fieldAlias: "DNotesBal")]
		public decimal? OpenDeliveryNotesBalance
		{
			// Getter only; the balance is read from DNotesBal.
			get => GetProperty<decimal?>();
		}

		/// <summary>
		/// Открытые позиции
		/// </summary>
		[QueryParameter(fieldAlias: "OprCount")]
		public decimal? OpenOpportunities
		{
			// Getter only. It reads the count column OprCount, but the value is typed as decimal.
			get => GetProperty<decimal?>();
		}

		/// <summary>
		/// Open orders balance
		/// </summary>
		[QueryParameter(fieldAlias: "OrderBalFC")]
		public decimal? OpenOrdersBalance
		{
			// Getter only. It reads OrderBalFC, the column with the FC suffix.
			get => GetProperty<decimal?>();
		}

		/// <summary>
		/// Другая контролирующая дебиторская/кредиторская задолженность
		/// </summary>
		[QueryParameter(fieldAlias: "OtrCtlAcct")]
		public string OtherReceivablePayable
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код ответственного
		/// </summary>
		[QueryParameter(fieldAlias: "OwnerCode")]
		public int? OwnerCode
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Номер идентификации владельца
		/// </summary>
		[QueryParameter(fieldAlias: "OwnerIdNum")]
		public string OwnerIDNumber
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Пейджер
		/// </summary>
		public string Pager
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Частичная доставка
		/// </summary>
		[Sb1BoolQueryParam("PartDelivr")]
		public BoYesNoEnum? PartialDelivery
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Пароль
		/// </summary>
		public string Password
		{
			// Stored and read like any other string column; no transformation is applied in this
			// model.
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Блокировать оплату
		/// </summary>
		[Sb1BoolQueryParam("PaymBlock")]
		public BoYesNoEnum? PaymentBlock
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Причина блокировки оплаты
		/// </summary>
		[QueryParameter(fieldAlias: "PyBlckDesc")]
		public int? PaymentBlockDescription
		{
			// Despite the name, this is an int code read from PyBlckDesc, not text.
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код сроков и условий
		/// </summary>
		[QueryParameter(fieldAlias: "GroupNum")]
		public short? PayTermsGrpCode
		{
			// The alias is GroupNum. It is distinct from GroupCode, which has no alias.
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код метода оплаты
		/// </summary>
		[QueryParameter(fieldAlias: "PymCode")]
		public string PeymentMethodCode
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Телефон 1
		/// </summary>
		public string Phone1
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Телефон 2
		/// </summary>
		public string Phone2
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Изображение
		/// </summary>
		public string Picture
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Планировал группу
		/// </summary>
		[QueryParameter(fieldAlias: "PlngGroup")]
		public string PlanningGroup
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// По умолчанию Код ценовой группы
		/// </summary>
		[QueryParameter(fieldAlias: "ListNum")]
		public short? PriceListNum
		{
			get => GetProperty<short?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Приоритет (Важность)
		/// </summary>
		public int? Priority
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Профессия
		/// </summary>
		public string Profession
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код проекта
		/// </summary>
		[QueryParameter(fieldAlias: "ProjectCod")]
		public string ProjectCode
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Счет разницы курса
		/// </summary>
		[QueryParameter(fieldAlias: "RateDifAct")]
		public string RateDiffAccount
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Детали ссылки
		/// </summary>
		[QueryParameter(fieldAlias: "RefDetails")]
		public string ReferenceDetails
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		[QueryParameter(fieldAlias: "RepName")]
		public string RepresentativeName
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Код продавца
		/// </summary>
		[QueryParameter(fieldAlias: "SlpCode")]
		public int? SalesPersonCode
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Серия
		/// </summary>
		[QueryParameter(fieldAlias: "Series")]
		public short Series
		{
			// Not nullable, unlike the other numeric properties. An absent value reads as the
			// short default of 0 rather than null.
			get => GetProperty<short>();
			set => SetProperty(value);
		}

		/// <summary>
		/// ShippingType
		/// </summary>
		[QueryParameter(fieldAlias: "ShipType")]
		public int? ShippingType
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Адрес назначения. Здание/этаж/кабинет
		/// </summary>
		[QueryParameter(fieldAlias: "MailBuildi")]
		public string ShipToBuildingFloorRoom
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Código de dirección de envío
		/// </summary>
		[QueryParameter(fieldAlias: "ShipToDef")]
		public string ShipToDefault
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Одиночный платеж
		/// </summary>
		[Sb1BoolQueryParam("SinglePaym")]
		public BoYesNoEnum? SinglePayment
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Номер сертификата на налоговое освобождение
		/// </summary>
		[QueryParameter(fieldAlias: "LetterNum")]
		public string TaxExemptionLetterNum
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// No alias is given, so the column comes from the base mapping.
		/// </summary>
		public int? Territory
		{
			get => GetProperty<int?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Numbering starts at 1: P maps to 1, R to 2 and O to 3. No stored value maps to 0, and an
		/// unlisted letter yields NULL.
		/// </summary>
		[QueryParameter(fieldAlias: "CASE TypeOfOp WHEN 'P' THEN 1/*tooProfessionalServices*/ WHEN 'R' THEN 2/*tooRentingAssets*/ WHEN 'O' THEN 3/*tooOthers*/ END")]
		public TypeOfOperationEnum? TypeOfOperation
		{
			get => GetProperty<TypeOfOperationEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Неплательщик липа. Счёт кредиторской/дебиторской задолженности.
		/// </summary>
		[QueryParameter(fieldAlias: "UnpaidBoE")]
		public string UnpaidBillofExchange
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Действительный
		/// </summary>
		[Sb1BoolQueryParam("validFor")]
		public BoYesNoEnum? Valid
		{
			get => GetProperty<BoYesNoEnum?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Действителен с
		/// </summary>
		[QueryParameter(fieldAlias: "ValidFrom")]
		public DateTime? ValidFrom
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Комментарий действия
		/// </summary>
		[QueryParameter(fieldAlias: "ValidComm")]
		public string ValidRemarks
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Действителен до
		/// </summary>
		[QueryParameter(fieldAlias: "ValidTo")]
		public DateTime? ValidTo
		{
			get => GetProperty<DateTime?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Группа плательщиков ЕС (только для Испанской локализации)
		/// </summary>
		[QueryParameter(fieldAlias: "ECVatGroup")]
		public string VatGroup
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Регистрационный номер НДС
		/// </summary>
		public string VatIDNum
		{
			// No alias is given. This is distinct from VATRegistrationNumber, which reads
			// VATRegNum, although both carry the same summary.
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Плательщик НДС
		/// </summary>
		[QueryParameter(fieldAlias: "CASE VatStatus WHEN 'N' THEN 0/*vExempted*/ WHEN 'Y' THEN 1/*vLiable*/ WHEN 'E' THEN 2/*vEC*/ END")]
		public BoVatStatus? VatLiable
		{
			// Two letters map against what their enum names suggest: N maps to 0 (vExempted) and Y
			// maps to 1 (vLiable). E maps to 2. Keep this mapping as it is, since it follows the
			// stored codes.
			get => GetProperty<BoVatStatus?>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Регистрационный номер НДС
		/// </summary>
		[QueryParameter(fieldAlias: "VATRegNum")]
		public string VATRegistrationNumber
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Интернет-сайт
		/// </summary>
		[QueryParameter(fieldAlias: "IntrntSite")]
		public string Website
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Почтовый индекс
		/// </summary>
		public string ZipCode
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		#endregion Public Properties

		#region ICloneable

		/// <summary>
		/// <see cref="Clone"/>
		/// </summary>
		object System.ICloneable.Clone() => Clone();

		public BusinessPartner Clone() => new BusinessPartner(fields, new Dictionary<string, object>(data), userFields?.Clone(), attachments?.Clone());

		#endregion ICloneable

		#region Add and Update

		/// <summary>
		/// Writes the values through the client's business-object rows, keyed by CardCode; a
		/// failed result throws Sb1Exception.
		/// </summary>
		public override string Add(INonTransactableSb1Client bravovo) => CheckResult(bravovo.BobDataRowAdd(GetDataRow()));

		public override string Update(INonTransactableSb1Client bravovo) => CheckResult(bravovo.BobDataRowUpdate(GetDataRow()));

		protected BobDataRow GetDataRow() => new BobDataRow
		{
			ObjectType = BoObjectTypes.oBusinessPartners.ToString(),
			ObjectKey = CardCode,
			Properties = new Dictionary<string, object>(data)
		};

		protected string CheckResult(BobResult result) => result.ErrorCode == 0 ? CardCode
			: throw new Sb1Exception(BoObjectTypes.oBusinessPartners, CardCode, null, result.ErrorDescription, result.ErrorCode);

		#endregion Add and Update
	}
}
