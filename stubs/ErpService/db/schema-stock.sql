-- Tables of the stand-in's bin-location, exchange-rate and item-price routes (BusinessObjects.Stock.cs)
-- that db/schema.sql lacks: exchange rates, price lists and the items' prices per list.

CREATE TABLE ORTT (
    RateDate timestamp NOT NULL,
    Currency varchar(3) NOT NULL,
    Rate numeric(19,6),
    DataSource char(1) DEFAULT 'M',
    PRIMARY KEY (RateDate, Currency)
);

CREATE TABLE OPLN (
    ListNum smallint PRIMARY KEY,
    ListName varchar(32),
    BASE_NUM smallint,
    Factor numeric(19,6) DEFAULT 1
);

CREATE TABLE ITM1 (
    ItemCode varchar(50) NOT NULL,
    PriceList smallint NOT NULL,
    Price numeric(19,6),
    Currency varchar(3),
    Factor numeric(19,6) DEFAULT 1,
    PRIMARY KEY (ItemCode, PriceList)
);

ALTER TABLE OCRD
    ADD COLUMN IF NOT EXISTS ListNum smallint;
