// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): business partners,
// their addresses and contact persons, journal entries, activities, service calls, equipment
// cards, service contracts, knowledge-base solutions, sales persons and projects. Each object is
// kept in the tables its collection's base query and the library's own SQL read back
// (db/schema-partners.sql):
// the library's loading code maps columns to fields, and the maps below, taken from that code,
// turn the fields back into columns (code columns through the object's own code maps, times as
// HHMM). Read back with the library's loaders over LocalClient. Posting rules are not applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using BusinessPartner = BRAVOVO.Client.BusinessPartner;
using ContactEmployee = BRAVOVO.Client.ContactEmployee;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TelviTix;

namespace ErpService
{
    public partial class BusinessObjects
    {
        partial void MapPartners(WebApplication app)
        {
            app.MapGet("/crd/{cardCode}", (HttpContext context, string cardCode) => Program.Reply(context, new BusinessPartner(client, cardCode).Resolve()));
            app.MapPost("/crd", async context => await Program.Reply(context, AddPartner(await Program.Body<BusinessPartner>(context))));
            app.MapPut("/crd", async context => UpdatePartner(await Program.Body<BusinessPartner>(context)));
            app.MapDelete("/crd/{cardCode}", (string cardCode) => DeletePartner(cardCode));
            app.MapGet("/cpr/{code:int}", (HttpContext context, int code) => Program.Reply(context, new ContactEmployee(client, (int)Existing("OCPR", "CntctCode", code))));
            app.MapDelete("/cpr/{code:int}", (int code) => DeleteRow("OCPR", "CntctCode", code));
            app.MapGet("/jdt/{transId:int}", (HttpContext context, int transId) => Program.Reply(context, GetJournalEntry(transId)));
            app.MapPost("/jdt", async context => await Program.Reply(context, SaveJournalEntry(await Program.Body<JournalEntry>(context), null)));
            app.MapPut("/jdt", async context => SaveJournalEntry(await Program.Body<JournalEntry>(context), true));
            app.MapPost("/scl", async context => await Program.Reply(context, AddServiceCall(await Program.Body<ServiceCall>(context))));
            app.MapDelete("/scl/{callID:int}", (int callID) => DeleteRow("OSCL", "callID", callID, "SCL5:SrvcCallId"));
            app.MapGet("/ins/{insID:int}", (HttpContext context, int insID) => Program.Reply(context, GetEquipmentCard(insID)));
            app.MapPost("/ins", async context => await Program.Reply(context, (int)Save(InsMap, await Program.Body<CustomerEquipmentCard>(context), null)));
            app.MapPut("/ins", async context => { var card = await Program.Body<CustomerEquipmentCard>(context); Save(InsMap, card, card.EquipmentCardNum); });
            app.MapGet("/ctr/{contractID:int}", (HttpContext context, int contractID) => Program.Reply(context, new ServiceContract(client, contractID).Resolve()));
            app.MapPost("/ctr", async context => await Program.Reply(context, SaveContract(await Program.Body<ServiceContract>(context), false)));
            app.MapPut("/ctr", async context => SaveContract(await Program.Body<ServiceContract>(context), true));
            app.MapGet("/slt/{sltCode:int}", (HttpContext context, int sltCode) => Program.Reply(context, new KnowledgeBaseSolution(client, sltCode).Resolve()));
            app.MapPost("/slt", async context => await Program.Reply(context, SaveSimple(SltMap, await Program.Body<KnowledgeBaseSolution>(context), false)));
            app.MapPut("/slt", async context => SaveSimple(SltMap, await Program.Body<KnowledgeBaseSolution>(context), true));
            app.MapDelete("/slt/{sltCode:int}", (int sltCode) => DeleteRow("OSLT", "SltCode", sltCode));
            app.MapGet("/slp/{slpCode:int}", (HttpContext context, int slpCode) => Program.Reply(context, new SalesPerson(client, slpCode).Resolve()));
            app.MapPost("/slp", async context => await Program.Reply(context, SaveSimple(SlpMap, await Program.Body<SalesPerson>(context), false)));
            app.MapPut("/slp", async context => SaveSimple(SlpMap, await Program.Body<SalesPerson>(context), true));
            app.MapDelete("/slp/{slpCode:int}", (int slpCode) => DeleteRow("OSLP", "SlpCode", slpCode));
            app.MapGet("/prj/{code}", (HttpContext context, string code) => Program.Reply(context, new Project(client.UFsGet(Project.TableName), client, (string)Existing(Project.TableName, "PrjCode", code))));
            app.MapPost("/prj", async context => await Program.Reply(context, SaveProject(await Program.Body<Project>(context), false)));
            app.MapPut("/prj", async context => SaveProject(await Program.Body<Project>(context), true));
            app.MapDelete("/prj/{code}", (string code) => DeleteRow(Project.TableName, "PrjCode", code));
        }

        #region Business partners

        string AddPartner(BusinessPartner partner)
        {
            if (string.IsNullOrEmpty(partner.CardCode))
                throw new Sb1Exception("Falta el código del socio de negocios.", -10);
            if (runner.ReadScalar("SELECT COUNT(*) FROM OCRD WHERE CardCode = @code", new[] { "@code" }, new object[] { partner.CardCode }) is int n && n > 0)
                throw new Sb1Exception($"El código {partner.CardCode} ya existe.", -2035);
            Save(CrdMap, partner, null);
            SavePartnerParts(partner);
            return partner.CardCode;
        }

        void UpdatePartner(BusinessPartner partner)
        {
            Save(CrdMap, partner, partner.CardCode);
            SavePartnerParts(partner);
        }

        void SavePartnerParts(BusinessPartner partner)
        {
            SaveLines(Crd1Map, Member(partner, "addresses") as IEnumerable, "CardCode", partner.CardCode, "LineNum", 0);
            foreach (var contact in (Member(partner, "contactEmployees") as IEnumerable<ContactEmployee>) ?? Enumerable.Empty<ContactEmployee>())
            {
                Field(contact.GetType(), "cardCode").SetValue(contact, partner.CardCode);
                if (contact.InternalCode > 0)
                    UpdateContact(contact);
                else
                    AddContact(contact);
            }
        }

        void DeletePartner(string cardCode)
        {
            DeleteRow("OCRD", "CardCode", cardCode, "CRD1:CardCode", "OCPR:CardCode");
        }

        #endregion

        #region Journal entries, service calls, equipment cards, contracts, solutions, sales persons

        int SaveJournalEntry(JournalEntry entry, bool? update)
        {
            int key = (int)Save(JdtMap, entry, update == true ? entry.JdtNum : null);
            SaveLines(Jdt1Map, Member(entry, "lines") as IEnumerable, "TransId", key, "Line_ID", 0);
            return key;
        }

        /// <summary>
        /// A plain load leaves the entry's user fields unset, and the client's deserializing needs
        /// them, so they are read here.
        /// </summary>
        JournalEntry GetJournalEntry(int transId)
        {
            var entry = new JournalEntry(client, transId);
            typeof(JournalEntry).GetProperty(nameof(JournalEntry.UserFields)).SetValue(entry, new UserFields(client.UFDataRead("OJDT", new[] { "TransId" }, new object[] { transId })));
            return entry.Resolve();
        }

        int AddServiceCall(ServiceCall call)
        {
            int key = (int)Save(SclMap, call, null);
            runner.Execute("UPDATE OSCL SET DocNum = callID WHERE callID = @key AND ISNULL(DocNum, 0) = 0", new[] { "@key" }, new object[] { key }, 30);
            return key;
        }

        CustomerEquipmentCard GetEquipmentCard(int insID)
        {
            var query = (string)typeof(CustomerEquipmentCards).GetField("BaseQuery", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var row = runner.ReadRow(query + " WHERE insID = @id", new[] { "@id" }, new object[] { insID })
                ?? throw new Sb1Exception(BoObjectTypes.oCustomerEquipmentCards, insID, null, "No matching records found.", -2028);
            return (CustomerEquipmentCard)typeof(CustomerEquipmentCard).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(INonTransactableSb1Client), typeof(Dictionary<string, object>) }, null)
                .Invoke(new object[] { client, row });
        }

        int SaveContract(ServiceContract contract, bool update)
        {
            int key = (int)Save(CtrMap, contract, update ? contract.ContractID : null);
            SaveLines(Ctr1Map, Member(contract, "lines") as IEnumerable, "ContractID", key, "Line", 1);
            return key;
        }

        string SaveProject(Project project, bool update)
        {
            var columns = Columns(project);
            columns["PrjCode"] = project.Code;
            if (!update)
                InsertColumns(Project.TableName, columns);
            else if (UpdateColumns(Project.TableName, columns, project.Code, "PrjCode") == 0)
                throw new Sb1Exception("No matching records found.", -2028);
            UserFieldStore.Write(runner, Project.TableName, project.UserFields, new[] { "PrjCode" }, new object[] { project.Code });
            return project.Code;
        }

        int SaveSimple(PartnerMap map, object bob, bool update) =>
            (int)Save(map, bob, update ? Member(bob, map.Columns.First(c => c.Column == map.Key).Member) : null);

        #endregion

        #region Storing

        /// <summary>
        /// A table and the columns of an object's fields, written as "field:Column[:codeMap]", where
        /// codeMap names the object's static map from codes to values, or T for a time kept as HHMM.
        /// </summary>
        sealed class PartnerMap
        {
            public readonly Type Type;
            public readonly string Table, Key;
            public readonly bool Identity;
            public readonly (string Member, string Column, string Map)[] Columns;

            public PartnerMap(Type type, string table, string key, bool identity, string spec)
            {
                (Type, Table, Key, Identity) = (type, table, key, identity);
                Columns = spec.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':')).Select(p => (p[0], p[1], p.Length > 2 ? p[2] : null)).ToArray();
            }
        }

        static readonly PartnerMap CrdMap = new(typeof(BusinessPartner), "OCRD", "CardCode", false,
            "acceptsEndorsedChecks:EdrsToBP:yesNoEnum accrualCriteria:AccCritria:yesNoEnum additionalID:AddID " +
            "address:Address affiliate:Affiliate:yesNoEnum aliasName:AliasName " +
            "automaticPosting:AutoPost:automaticPostings avarageLate:AvrageLate backOrder:BackOrder:yesNoEnum " +
            "bankChargesAllocationCode:BCACode bankCountry:BankCountr billofExchangeonCollection:BoEOnClct " +
            "billToBuildingFloorRoom:Building billtoDefault:BillToDef billToState:State1 block:Block " +
            "blockDunning:BlockDunn:yesNoEnum bookkeepingCertified:CertBKeep:yesNoEnum businessType:Business " +
            "campaignNumber:CpnNo cardCode:CardCode cardForeignName:CardFName cardName:CardName " +
            "cardType:CardType:cardTypes cellular:Cellular certificateNumber:CrtfcateNO channelBP:ChannlBP " +
            "city:City collectionAuthorization:CollecAuth:yesNoEnum commissionGroupCode:CommGrCode " +
            "commissionPercent:Commission companyPrivate:CmpPrivate:cardCompanyTypes " +
            "companyRegistrationNumber:RegNum contactPerson:CntctPrsn country:Country county:County " +
            "creditCardCode:CreditCard creditCardExpiration:CardValid creditCardNum:CrCardNum " +
            "creditLimit:CreditLine currency:Currency currentAccountBalance:Balance " +
            "customerBillofExchangDisc:BoEDiscnt customerBillofExchangPres:BoEPrsnt debitorAccount:DebPayAcct " +
            "deductibleAtSource:DdctStatus:yesNoEnum deductionOffice:DdctOffice deductionPercent:DdctPrcnt " +
            "deductionValidUntil:ValidUntil defaultAccount:DflAccount defaultBankCode:BankCode " +
            "defaultBlanketAgreementNumber:DflAgrmnt defaultBranch:DflBranch defaultTechnician:DfTcnician " +
            "deferredTax:DeferrTax:yesNoEnum discountBaseObject:DscntObjct:discountGroupBO " +
            "discountPercent:Discount discountRelations:DscntRel:discountGroupRel downPaymentClearAct:DpmClear " +
            "downPaymentInterimAccount:DpmIntAct dunningDate:DunnDate dunningLevel:DunnLevel dunningTerm:DunTerm " +
            "effectiveDiscount:DiscRel:discountGroupRel emailAddress:E_Mail " +
            "endorsableChecksFromBP:EdrsFromBP:yesNoEnum exemptionValidityDateFrom:FromDate " +
            "exemptionValidityDateTo:ToDate exemptNum:ExemptNo fatherCard:FatherCard " +
            "fatherType:FatherType:fatherCardTypes fax:Fax federalTaxID:LicTradNum feeAccount:FeeAcc " +
            "freeText:Free_Text frozen:frozenFor:yesNoEnum frozenFrom:frozenFrom frozenRemarks:FrozenComm " +
            "frozenTo:frozenTo globalLocationNumber:GlblLocNum groupCode:GroupCode " +
            "hierarchicalDeduction:HierchDdct:yesNoEnum houseBank:HouseBank houseBankAccount:HousBnkAct " +
            "houseBankBranch:HousBnkBrn houseBankCountry:HousBnkCry houseBankIBAN:HsBnkIban iban:IBAN " +
            "indicator:Indicator industry:IndustryC industryType:Industry instructionKey:InstrucKey " +
            "interestAccount:IntrAcc intrestRatePercent:IntrstRate languageCode:LangCode " +
            "linkedBusinessPartner:ConnBP mailAddress:MailAddres mailCity:MailCity mailCountry:MailCountr " +
            "mailCounty:MailCounty mailZipCode:MailZipCod maxAmountOfExemption:MaxAmount maxCommitment:DebtLine " +
            "minIntrest:MinIntrst nationalInsuranceNum:NINum noDiscounts:NoDiscount:yesNoEnum notes:Notes " +
            "openDeliveryNotesBalance:DNotesBal openOpportunities:OprCount openOrdersBalance:OrderBalFC " +
            "otherReceivablePayable:OtrCtlAcct ownerCode:OwnerCode ownerIDNumber:OwnerIdNum pager:Pager " +
            "partialDelivery:PartDelivr:yesNoEnum password:Password paymentBlock:PaymBlock:yesNoEnum " +
            "paymentBlockDescription:PyBlckDesc payTermsGrpCode:GroupNum peymentMethodCode:PymCode phone1:Phone1 " +
            "phone2:Phone2 picture:Picture planningGroup:PlngGroup priceListNum:ListNum priority:Priority " +
            "profession:Profession projectCode:ProjectCod rateDiffAccount:RateDifAct referenceDetails:RefDetails " +
            "representativeName:RepName salesPersonCode:SlpCode series:Series shippingType:ShipType " +
            "shipToBuildingFloorRoom:MailBuildi shipToDefault:ShipToDef singlePayment:SinglePaym:yesNoEnum " +
            "taxExemptionLetterNum:LetterNum territory:Territory typeOfOperation:TypeOfOp:typeOfOperations " +
            "unpaidBillofExchange:UnpaidBoE valid:validFor:yesNoEnum validFrom:validFrom validRemarks:validComm " +
            "validTo:validTo vatGroup:ECVatGroup vatIDNum:VatIDNum vatLiable:VatStatus:vatStatuses " +
            "vatRegistrationNumber:VATRegNum website:IntrntSite zipCode:ZipCode");
        static readonly PartnerMap Crd1Map = new(typeof(BRAVOVO.Client.BPAddress), "CRD1", null, false,
            "addressName:Address addressName2:Address2 addressName3:Address3 addressType:AdresType:addressTypes " +
            "block:Block buildingFloorRoom:Building city:City country:Country county:County " +
            "federalTaxID:LicTradNum globalLocationNumber:GlblLocNum nationality:Ntnlty state:State street:Street " +
            "streetNo:StreetNo taxCode:TaxCode taxOffice:TaxOffice typeOfAddress:AddrType zipCode:ZipCode");
        static readonly PartnerMap JdtMap = new(typeof(JournalEntry), "OJDT", "TransId", true,
            "autoVAT:AutoVAT:yesNoEnum baseReference:BaseRef blanketAgreementNumber:AgrNo " +
            "blockDunningLetter:BlockDunn:yesNoEnum certificationNumber:CertifNum " +
            "deferredTax:DeferedTax:yesNoEnum documentType:DocType dueDate:DueDate " +
            "ecdPostingType:ECDPosTyp:ecdPostingTypes exposedTransNumber:ExTransId indicator:Indicator " +
            "jdtNum:TransId memo:Memo number:Number operationCode:OperatCode:operationCodes original:CreatedBy " +
            "originalJournal:TransType:transTypes pointOfIssueCode:PTICode printed:Printed:printStatuses " +
            "privateKeyVersion:KeyVersion projectCode:Project reference:Ref1 reference2:Ref2 reference3:Ref3 " +
            "referenceDate:RefDate series:Series signatureDigest:SignDigest signatureInputMessage:SignMsg " +
            "stampTax:StampTax:yesNoEnum stornoDate:StornoDate taxDate:TaxDate transactionCode:TransCode " +
            "useAutoStorno:AutoStorno:yesNoEnum vatDate:VatDate");
        static readonly PartnerMap Jdt1Map = new(typeof(JournalEntryLine), "JDT1", null, false,
            "accountCode:Account additionalReference:Ref3Line baseSum:BaseSum blockReason:PayBlckRef bplID:BPLID " +
            "bplName:BPLName checkAbs:CheckAbs contraAccount:ContraAct costingCode:ProfitCode " +
            "costingCode2:OcrCode2 costingCode3:OcrCode3 costingCode4:OcrCode4 costingCode5:OcrCode5 " +
            "credit:Credit creditSys:SYSCred debit:Debit debitSys:SYSDeb documentArray:DocArr " +
            "documentLine:DocLine dueDate:DueDate equalizationTaxAmount:EquVatSum exposedTransNumber:ExTransId " +
            "fcCredit:FCCredit fcCurrency:FCCurrency fcDebit:FCDebit federalTaxID:LicTradNum " +
            "grossValue:GrossValue lineMemo:LineMemo paymentBlock:PayBlock:yesNoEnum " +
            "paymentOrdered:Ordered:yesNoEnum projectCode:Project reference1:Ref1 reference2:Ref2 " +
            "shortName:ShortName systemBaseAmount:SYSBaseSum systemEqualizationTaxAmount:SYSEquSum " +
            "systemTotalTax:SYSTVat systemVatAmount:SYSVatSum taxCode:TaxCode taxDate:TaxDate taxGroup:VatGroup " +
            "taxPostAccount:TaxPostAcc:taxPostAccounts totalTax:TotalVat vatAmount:VatAmount vatDate:VatDate " +
            "vatLine:VatLine:yesNoEnum vatRegNum:VatRegNum wtLiable:WTLiable:yesNoEnum wtRow:WTLine:yesNoEnum");
        static readonly PartnerMap SclMap = new(typeof(ServiceCall), "OSCL", "callID", true,
            "addressName:AddrName addressType:AddrType:boAddressTypes assignedDate:AssignDate " +
            "assignedTime:AssignTime assigneeCode:assignee belongsToAQueue:isQueue:yesNoEnum callType:callType " +
            "city:City closingDate:closeDate closingTimeEx:closeTime:T contactCode:contctCode " +
            "contractEndDate:cntrctDate contractID:contractID country:Country creationDate:createDate " +
            "creationTime:createTime:T customerCode:customer customerName:custmrName customerRefNo:NumAtCard " +
            "description:descrption displayInCalendar:DisplInCal:yesNoEnum docNum:DocNum duration:Duration " +
            "durationType:DurType:boDurations endDuedate:EndDate endTime:EndTime:T " +
            "entitledforService:isEntitled:isEntitled handWritten:Handwrtten:yesNoEnum " +
            "internalSerialNum:internalSN itemCode:itemCode itemDescription:itemName itemGroupCode:itemGroup " +
            "location:Location manufacturerSerialNum:manufSN origin:origin periodIndicator:PIndicator " +
            "priority:priority:svcCallPriorities problemSubType:ProSubType problemType:problemTyp queue:Queue " +
            "reminder:Reminder:yesNoEnum reminderPeriod:RemQty reminderType:RemType:boDurations " +
            "resolution:resolution resolutionDate:resolDate resolutionOnDate:resolOnDat " +
            "resolutionOnTime:resolOnTim resolutionTime:resolTime:T responder:responder " +
            "responseAssignee:respAssign responseByDate:respByDate responseByTime:respByTime " +
            "responseOnDate:respOnDate responseOnTime:respOnTime room:Room series:Series " +
            "serviceBPType:BPType:serviceTypes serviceCallID:callID startDate:StartDate startTime:StartTime:T " +
            "state:State status:status street:Street subject:subject technicianCode:technician " +
            "updatedTime:UpdateTime");
        static readonly PartnerMap InsMap = new(typeof(CustomerEquipmentCard), "OINS", "insID", true,
            "EquipmentCardNum:insID CustomerCode:customer CustomerName:custmrName ContactEmployeeCode:contactCod " +
            "ItemCode:itemCode ItemDescription:itemName ManufacturerSerialNum:manufSN " +
            "InternalSerialNum:internalSN StatusOfSerialNumber:status DefaultTechnician:technician " +
            "InstallLocation:instLction");
        static readonly PartnerMap CtrMap = new(typeof(ServiceContract), "OCTR", "ContractID", true,
            "contactCode:CntctCode contractID:ContractID contractTemplate:CntrcTmplt " +
            "contractType:CntrcType:contractTypes customerCode:CstmrCode customerName:CstmrName " +
            "description:Descriptio durationOfCoverage:duration endDate:EndDate " +
            "fridayEnabled:FriEnabled:yesNoEnum fridayEnd:FriEnd:T fridayStart:FriStart:T " +
            "includeHolidays:InclHldays:yesNoEnum includeLabor:InclWork:yesNoEnum " +
            "includeParts:InclParts:yesNoEnum includeTravel:InclTravel:yesNoEnum " +
            "mondayEnabled:MonEnabled:yesNoEnum mondayEnd:MonEnd:T mondayStart:MonStart:T owner:Owner " +
            "remarks:Remarks2 reminderTime:RemindVal remindUnit:RemindUnit:remindUnits renewal:Renewal:yesNoEnum " +
            "resolutionTime:ResponsVal resolutionUnit:ResponsUnt:resolutionUnits responseTime:ResponseV " +
            "responseUnit:ResponseU:responseUnits saturdayEnabled:SatEnabled:yesNoEnum saturdayEnd:SatEnd:T " +
            "saturdayStart:SatStart:T serviceBPType:BPType:serviceTypes serviceType:SrvcType:boServiceTypes " +
            "startDate:StartDate status:Status:contractStatuses sundayEnabled:SunEnabled:yesNoEnum " +
            "sundayEnd:SunEnd:T sundayStart:SunStrart:T templateRemarks:Remarks1 terminationDate:TermDate " +
            "thursdayEnabled:ThuEnabled:yesNoEnum thursdayEnd:ThuEnd:T thursdayStart:ThuStart:T " +
            "tuesdayEnabled:TueEnabled:yesNoEnum tuesdayEnd:TueEnd:T tuesdayStart:TueStart:T " +
            "wednesdayEnabled:WedEnabled:yesNoEnum wednesdayEnd:WedEnd:T wednesdayStart:WedStart:T");
        static readonly PartnerMap Ctr1Map = new(typeof(ServiceContractLine), "CTR1", null, false,
            "endDate:EndDate internalSerialNum:InternalSN itemCode:ItemCode itemGroup:ItemGroup " +
            "itemGroupName:ItmGrpName itemName:ItemName manufacturerSerialNum:ManufSN startDate:StartDate " +
            "terminationDate:TermDate");
        static readonly PartnerMap SltMap = new(typeof(KnowledgeBaseSolution), "OSLT", "SltCode", true,
            "cause:Cause createdBy:CreatedBy creationDate:DateCreate description:Descriptio itemCode:ItemCode " +
            "lastUpdateDate:DateUpdate lastUpdatedBy:UpdateBy owner:Owner solution:Subject solutionCode:SltCode " +
            "status:StatusNum symptom:Symptom");
        static readonly PartnerMap SlpMap = new(typeof(SalesPerson), "OSLP", "SlpCode", true,
            "active:Active:yesNoEnum commissionForSalesEmployee:Commission commissionGroup:GroupCode " +
            "employeeID:EmpID locked:Locked:yesNoEnum remarks:Memo salesEmployeeCode:SlpCode " +
            "salesEmployeeName:SlpName");
        /// <summary>
        /// A field's value as its column keeps it.
        /// </summary>
        static object Stored(Type type, object value, string map)
        {
            if (value == null || map == null)
                return value;
            if (map == "T")
                return value is DateTime time ? (short)(time.Hour * 100 + time.Minute) : value;
            foreach (DictionaryEntry entry in (IDictionary)Field(type, map).GetValue(null))
                if (Equals(entry.Value, value))
                    return entry.Key;
            return null;
        }

        /// <summary>
        /// Inserts the object (key null) or updates the row of the key; returns the key. A new row
        /// of an identity table takes the next key, and its empty fields the columns' defaults.
        /// </summary>
        object Save(PartnerMap map, object bob, object key, params (string Column, object Value)[] extra)
        {
            var columns = map.Columns.Where(c => !(c.Column == map.Key && (map.Identity || key != null)))
                .Select(c => (c.Column, Value: Stored(map.Type, Member(bob, c.Member), c.Map))).Concat(extra)
                .Where(c => key != null || c.Value != null).ToList();
            var names = columns.Select((c, i) => "@p" + i).ToArray();
            var values = columns.Select(c => c.Value).ToArray();
            if (key == null)
                key = runner.ReadScalar($"INSERT INTO {map.Table} ({string.Join(", ", columns.Select(c => c.Column))}) VALUES ({string.Join(", ", names)})" +
                    (map.Key == null ? "" : $" RETURNING {map.Key}"), names, values);
            else if (UpdateColumns(map.Table, columns.ToDictionary(c => c.Column, c => c.Value), key, map.Key) == 0)
                throw new Sb1Exception("No matching records found.", -2028);
            if (map.Key == null)
                return null;
            if (bob is ISupportsUserFields withFields)
                UserFieldStore.Write(runner, map.Table, withFields.UserFields, new[] { map.Key }, new[] { key });
            if (bob is ISupportsAttachments withAttachments &&
                SaveAttachments(withAttachments.Attachments, runner.ReadScalar($"SELECT AtcEntry FROM {map.Table} WHERE {map.Key} = @key", new[] { "@key" }, new[] { key }) as int?) is int atcEntry)
                runner.Execute($"UPDATE {map.Table} SET AtcEntry = @atc WHERE {map.Key} = @key", new[] { "@atc", "@key" }, new[] { atcEntry, key }, 30);
            return key;
        }

        /// <summary>
        /// The lines of an object replace those stored under its key, numbered from first.
        /// </summary>
        void SaveLines(PartnerMap map, IEnumerable lines, string keyColumn, object key, string lineColumn, int first)
        {
            runner.Execute($"DELETE FROM {map.Table} WHERE {keyColumn} = @key", new[] { "@key" }, new[] { key }, 30);
            int number = first;
            foreach (var line in lines ?? Array.Empty<object>())
                Save(map, line, null, (keyColumn, key), (lineColumn, number++));
        }

        object Existing(string table, string keyColumn, object key) =>
            (runner.ReadScalar($"SELECT COUNT(*) FROM {table} WHERE {keyColumn} = @key", new[] { "@key" }, new[] { key }) is int n && n > 0)
                ? key : throw new Sb1Exception("No matching records found.", -2028);

        /// <summary>
        /// Deletes the row of the key and the rows of the given "table:column" children.
        /// </summary>
        void DeleteRow(string table, string keyColumn, object key, params string[] children)
        {
            Existing(table, keyColumn, key);
            foreach (var child in children.Select(c => c.Split(':')))
                runner.Execute($"DELETE FROM {child[0]} WHERE {child[1]} = @key", new[] { "@key" }, new[] { key }, 30);
            runner.Execute($"DELETE FROM {table} WHERE {keyColumn} = @key", new[] { "@key" }, new[] { key }, 30);
        }

        #endregion
    }
}
