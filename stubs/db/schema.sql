-- Stand-in for the SQL Server databases MinovioMobile (setting "Brims") and vDispatch and for the AS400
-- library PDVILIB (setting "AS400"), on PostgreSQL. Run by start.sh as the postgres superuser.
SET client_min_messages = warning;
DROP DATABASE IF EXISTS minoviomobile WITH (FORCE);
DROP DATABASE IF EXISTS vdispatch WITH (FORCE);
DROP DATABASE IF EXISTS as400 WITH (FORCE);
DROP ROLE IF EXISTS dockwalk;
CREATE ROLE dockwalk LOGIN PASSWORD 'dockwalk';
CREATE DATABASE minoviomobile OWNER dockwalk;
CREATE DATABASE vdispatch OWNER dockwalk;
CREATE DATABASE as400 OWNER dockwalk;

\connect minoviomobile
SET SESSION AUTHORIZATION dockwalk;
CREATE SCHEMA dbo;
CREATE TABLE dbo.MAppMng (MG_ID int PRIMARY KEY, Name varchar(50));
CREATE TABLE dbo.MUser (ID int PRIMARY KEY, MG_ID int, Name varchar(50), Password varchar(50),
    Phone varchar(16), Branch varchar(10));
CREATE TABLE dbo.MDeviceHx (MU_ID int, Name varchar(50), Password varchar(50), Phone varchar(16),
    LastUpdate timestamp, Status int);
CREATE TABLE dbo.MDockWalkJson (MU_ProNo int, MU_JSON varchar(1000), MU_Phone char(16), MU_User varchar(50),
    MU_SaveDate char(8), MU_SaveTime char(6), MU_UpMsFlag char(1), MU_UpMsDate char(8), MU_UpMsTime char(6),
    MU_UpAsFlag char(1), MU_UpAsDate char(8), MU_UpAsTime char(6));
CREATE TABLE dbo.MDockTrailer (DDT_ORIGIN_TERM varchar(3), DDT_DESTINATION_TERM varchar(3),
    DDT_STD_TRAILER varchar(16), DDT_TRIP_NUMBER varchar(8), DDT_PRO_NO varchar(10), DDT_SHIPPER_NAME varchar(60),
    DDT_CONSIGNEE_NAME varchar(60), DDT_QTY_SKIDS int, DDT_QTY_PIECES int, DDT_WEIGHT int);
-- Every value of the given MDockPro SQL is a quoted literal, an empty one for a field the phone left out.
CREATE TABLE dbo.MDockPro (ProNo varchar(10), Trip varchar(8), Orgtrm varchar(3), Destrm varchar(3),
    Trailer varchar(16), ShpName varchar(60), ShpAddr varchar(60), ShpCity varchar(30), ShpProv varchar(30),
    ConName varchar(60), ConAddr varchar(60), ConCity varchar(30), ConProv varchar(30), Skids varchar(8),
    Pieces varchar(12), Weight varchar(12), Qty varchar(4), Note varchar(100), Uom varchar(10), Branch varchar(10),
    Door varchar(16), Rock varchar(16), Arrived varchar(8), TrailerType varchar(10));
INSERT INTO dbo.MAppMng VALUES (1, 'DOCKWALK');
INSERT INTO dbo.MUser VALUES (1, 1, 'JSMITH', 'pass123', '4165550123', 'TOR');
INSERT INTO dbo.MDockTrailer VALUES
    ('010', 'MTL', 'TR1001', '4521', '70000001', 'ACME PARTS', 'BETA SUPPLY', 2, 14, 850),
    ('010', 'OTT', 'TR1001', '4521', '70000002', 'GAMMA TOOLS', 'DELTA HARDWARE', 1, 3, 120);

\connect vdispatch
SET SESSION AUTHORIZATION dockwalk;
CREATE SCHEMA dbo;
CREATE TABLE dbo.vProLocation (PLPro numeric(10), PLConsignee varchar(50), PLShipper varchar(50), PLQty int,
    PLUOM char(4), PLUpdatedBy varchar(50), PLUpdateDate timestamp, PLDoor varchar(20), PLRack varchar(20),
    PLNotes text, PLDest varchar(3), PLBranch char(3), PLTrailer varchar(15), PLTrailerType varchar(10),
    PlConsigneeStreet varchar(50), PlConsigneeCity varchar(50), PlConsigneeProv varchar(2), PlArrival varchar(8));

\connect as400
SET SESSION AUTHORIZATION dockwalk;
CREATE SCHEMA pdvilib;
-- The given SQL says BHPRO#='...', which PostgreSQL reads as bhpro #= '...': hence bhpro and the operator.
CREATE OPERATOR #= (LEFTARG = text, RIGHTARG = text, FUNCTION = texteq);
CREATE TABLE pdvilib.BLPROHPF ("BHPRO#" varchar(10), BHORIG varchar(3), BHDEST varchar(3), "BHTRP#" varchar(8),
    BHSHPN varchar(60), BHSHPS varchar(60), BHSHPC varchar(30), BHSHPP varchar(2), BHCONN varchar(60),
    BHCONS varchar(60), BHCONC varchar(30), BHCONP varchar(2), "BHARR@" varchar(8),
    bhpro varchar(10) GENERATED ALWAYS AS ("BHPRO#") STORED);
INSERT INTO pdvilib.BLPROHPF ("BHPRO#", BHORIG, BHDEST, "BHTRP#", BHSHPN, BHSHPS, BHSHPC, BHSHPP,
    BHCONN, BHCONS, BHCONC, BHCONP, "BHARR@")
    VALUES ('12345678', '010', 'MTL', '4521', 'ACME PARTS', '12 KING ST', 'TORONTO', 'ON',
    'BETA SUPPLY', '8 RUE PEEL', 'MONTREAL', 'QC', '20261213');
