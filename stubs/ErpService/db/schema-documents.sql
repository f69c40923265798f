-- Tables of the documents family for the back-end stand-in (stubs/ErpService): marketing documents
-- (one header and one lines table per object type, drafts in ODRF/DRF1), stock transfers
-- (OWTR/WTR1), landed costs (OIPF/IPF1/IPF2) and approval requests (OWDD).

CREATE TABLE OINV (
    DocEntry integer PRIMARY KEY,
    DocNum integer,
    Series smallint,
    ObjType varchar(20),
    DocSubType varchar(2) DEFAULT '--',
    Handwrtten char(1) DEFAULT 'N',
    DocStatus char(1) DEFAULT 'O',
    CANCELED char(1) DEFAULT 'N',
    Printed char(1) DEFAULT 'N',
    DocType char(1) DEFAULT 'I',
    WddStatus char(1) DEFAULT '-',
    isIns char(1) DEFAULT 'N',
    DocDate timestamp,
    TaxDate timestamp,
    DocDueDate timestamp,
    CurSource smallint,
    DocCur varchar(3),
    DocRate numeric(19,6),
    CardCode varchar(15),
    CardName varchar(100),
    LicTradNum varchar(32),
    CntctCode integer,
    NumAtCard varchar(100),
    SlpCode integer,
    OwnerCode integer,
    PayToCode varchar(50),
    ShipToCode varchar(50),
    Address varchar(254),
    Address2 varchar(254),
    GroupNum smallint,
    Comments varchar(254),
    RoundDif numeric(19,6),
    DiscPrcnt numeric(19,6),
    DiscSum numeric(19,6),
    CtlAccount varchar(15),
    JrnlMemo varchar(50),
    PeyMethod varchar(15),
    DocTotal numeric(19,6),
    CreateDate timestamp DEFAULT localtimestamp(0),
    UpdateDate timestamp
);

CREATE TABLE INV1 (
    DocEntry integer NOT NULL,
    LineNum integer NOT NULL,
    VisOrder integer,
    ObjType varchar(20),
    BaseType integer DEFAULT -1,
    BaseEntry integer,
    BaseLine integer,
    LineStatus char(1) DEFAULT 'O',
    ItemCode varchar(50),
    Dscription varchar(200),
    Text text,
    Quantity numeric(19,6),
    OpenQty numeric(19,6),
    UseBaseUn char(1) DEFAULT 'N',
    UomEntry integer,
    Price numeric(19,6),
    Currency varchar(3),
    Rate numeric(19,6),
    DiscPrcnt numeric(19,6),
    LineTotal numeric(19,6),
    TaxCode varchar(8),
    VatPrcnt numeric(19,6),
    TaxStatus char(1) DEFAULT 'Y',
    WhsCode varchar(8),
    AcctCode varchar(15),
    SlpCode integer,
    OcrCode varchar(8),
    OcrCode2 varchar(8),
    OcrCode3 varchar(8),
    OcrCode4 varchar(8),
    OcrCode5 varchar(8),
    CogsOcrCod varchar(8),
    CogsOcrCo2 varchar(8),
    CogsOcrCo3 varchar(8),
    CogsOcrCo4 varchar(8),
    CogsOcrCo5 varchar(8),
    Project varchar(20),
    PRIMARY KEY (DocEntry, LineNum)
);

CREATE TABLE ORIN (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE RIN1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ODLN (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE DLN1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ORDN (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE RDN1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ORDR (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE RDR1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OPCH (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE PCH1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ORPC (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE RPC1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OPDN (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE PDN1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ORPD (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE RPD1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OPOR (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE POR1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OQUT (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE QUT1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OIGN (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE IGN1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OIGE (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE IGE1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ODRF (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE DRF1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OCPI (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE CPI1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OCPV (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE CPV1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OCSI (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE CSI1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OCSV (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE CSV1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ODPI (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE DPI1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE ODPO (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE DPO1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OPQT (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE PQT1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OPRQ (
    LIKE OINV INCLUDING ALL
);

CREATE TABLE PRQ1 (
    LIKE INV1 INCLUDING ALL
);

CREATE TABLE OWTR (
    DocEntry integer PRIMARY KEY,
    DocNum integer,
    Series smallint,
    ObjType varchar(20) DEFAULT '67',
    DocStatus char(1) DEFAULT 'O',
    CANCELED char(1) DEFAULT 'N',
    WddStatus char(1) DEFAULT '-',
    Printed char(1) DEFAULT 'N',
    Address varchar(254),
    CardCode varchar(15),
    CardName varchar(100),
    Comments varchar(254),
    CntctCode integer,
    CreateDate timestamp,
    DocDate timestamp,
    DocDueDate timestamp,
    TaxDate timestamp,
    UpdateDate timestamp,
    FinncPriod integer,
    Filler varchar(8),
    ToWhsCode varchar(8),
    JrnlMemo varchar(50),
    GroupNum smallint,
    Ref1 varchar(11),
    Ref2 varchar(11),
    SlpCode integer,
    TransId integer
);

CREATE TABLE WTR1 (
    DocEntry integer NOT NULL,
    LineNum integer NOT NULL,
    VisOrder integer,
    LineStatus char(1) DEFAULT 'O',
    BaseType integer,
    BaseEntry integer,
    BaseLine integer,
    ItemCode varchar(50),
    Dscription varchar(200),
    Quantity numeric(19,6),
    OpenQty numeric(19,6),
    InvQty numeric(19,6),
    OpenInvQty numeric(19,6),
    Price numeric(19,6),
    PriceBefDi numeric(19,6),
    Currency varchar(3),
    Rate numeric(19,6),
    DiscPrcnt numeric(19,6),
    FromWhsCod varchar(8),
    WhsCode varchar(8),
    OcrCode varchar(8),
    OcrCode2 varchar(8),
    OcrCode3 varchar(8),
    OcrCode4 varchar(8),
    OcrCode5 varchar(8),
    Project varchar(20),
    unitMsr varchar(100),
    NumPerMsr numeric(19,6),
    UomCode varchar(20),
    UomEntry integer,
    UseBaseUn char(1),
    SerialNum varchar(17),
    VendorNum varchar(50),
    PRIMARY KEY (DocEntry, LineNum)
);

CREATE TABLE OIPF (
    DocEntry integer PRIMARY KEY,
    DocNum integer,
    Series smallint,
    ObjType varchar(20) DEFAULT '69',
    DocStatus char(1) DEFAULT 'O',
    DocDate timestamp,
    DueDate timestamp,
    CardCode varchar(15),
    CardName varchar(100),
    AgentCode varchar(15),
    AgentName varchar(100),
    DocCur varchar(3),
    DocRate numeric(19,6),
    Comments varchar(254),
    JrnlMemo varchar(50),
    Ref1 varchar(100),
    BLNum varchar(50),
    FileNum varchar(50),
    TransId integer,
    TrnsType smallint,
    ImportLoc char(1),
    ActCustoms numeric(19,6),
    ActCustFC numeric(19,6),
    ProjCust numeric(19,6),
    ProjCustFC numeric(19,6),
    BefTaxSum numeric(19,6),
    BefTaxSmFC numeric(19,6),
    Tax1 numeric(19,6),
    Tax1FC numeric(19,6),
    Tax2 numeric(19,6),
    Tax2FC numeric(19,6),
    DocTotal numeric(19,6),
    DocTotalFC numeric(19,6),
    ExpSum numeric(19,6),
    ExpSumFC numeric(19,6),
    AmtToBal numeric(19,6),
    AmtToBalFC numeric(19,6)
);

CREATE TABLE IPF1 (
    DocEntry integer NOT NULL,
    LineNum integer NOT NULL,
    BaseType integer,
    BaseEntry integer,
    OrigLine integer,
    ItemCode varchar(50),
    Dscription varchar(200),
    Quantity numeric(19,6),
    PriceFOB numeric(19,6),
    LineTotal numeric(19,6),
    TtlExpndLC numeric(19,6),
    TtlCostLC numeric(19,6),
    Currency varchar(3),
    Rate numeric(19,6),
    WhsCode varchar(8),
    OrigWhs varchar(8),
    CardCode varchar(15),
    Project varchar(20),
    OcrCode varchar(8),
    VatGroup varchar(8),
    VatPrcnt numeric(19,6),
    PRIMARY KEY (DocEntry, LineNum)
);

CREATE TABLE IPF2 (
    DocEntry integer NOT NULL,
    LineNum integer NOT NULL,
    AlcCode varchar(20),
    CostType smallint,
    AllocBy smallint,
    CostSum numeric(19,6),
    CostSumFC numeric(19,6),
    OpenAmount numeric(19,6),
    OpenAmtFC numeric(19,6),
    Factor numeric(19,6),
    InclCustom char(1),
    PRIMARY KEY (DocEntry, LineNum)
);

CREATE TABLE OWDD (
    WddCode integer PRIMARY KEY,
    WtmCode integer,
    OwnerID integer,
    DocEntry integer,
    ObjType varchar(20),
    DocDate timestamp,
    CurrStep integer,
    Status char(1) DEFAULT 'W',
    Remarks varchar(254),
    UserSign integer,
    CreateDate timestamp DEFAULT localtimestamp(0),
    IsDraft char(1) DEFAULT 'Y',
    ProcesStat char(1) DEFAULT 'W'
);
