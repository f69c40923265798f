-- Small data set for running the app by hand against the back-end stand-in.

SET client_encoding = 'UTF8';

INSERT INTO dbo.Companies (ID, Name) VALUES (1, 'SBODemo');

INSERT INTO OADM (CompnyName, MainCurncy, SysCurrncy, Phone1, Phone2, E_Mail, CmpnyAddrF, DfltWhs)
VALUES ('SBODemo Servicios Técnicos S.A. de C.V.', 'MXN', 'USD', '55 5000 1000', '55 5000 1001', 'contacto@example.com',
        'Av. Insurgentes Sur 1000, Col. del Valle, Ciudad de México', '01');

INSERT INTO OADP (AttachPath, BitmapPath) VALUES ('C:\SAP\Attachments\', 'C:\SAP\Bitmaps\');

INSERT INTO OUDP (Code, Name, Remarks) VALUES
    (1, 'Servicio técnico', 'Mantenimiento de climatización y energía'),
    (2, 'Instalaciones', 'Proyectos e instalaciones nuevas'),
    (3, 'Administración', 'Coordinación y ventas');

INSERT INTO CUFD (TableID, FieldID, AliasID, Descr, TypeID, EditType, EditSize, Dflt) VALUES
    ('OSCL', 0, 'AG', 'Atendida por gerencia', 'N', ' ', 6, '0'),
    ('SCL5', 0, 'FechaRealizado', 'Fecha de inicio real', 'D', ' ', 8, NULL),
    ('SCL5', 1, 'HoraRealizado', 'Hora de inicio real', 'D', 'T', 6, NULL),
    ('SCL5', 2, 'FechaFRealizado', 'Fecha de fin real', 'D', ' ', 8, NULL),
    ('SCL5', 3, 'HoraFRealizado', 'Hora de fin real', 'D', 'T', 6, NULL),
    ('SCL5', 4, 'OrdenDeServicio', 'Orden de servicio', 'A', ' ', 20, NULL),
    ('OINS', 0, 'Departamento', 'Departamento', 'A', ' ', 50, NULL),
    ('OINS', 1, 'Comentarios', 'Comentarios del equipo', 'A', ' ', 254, NULL),
    ('OINS', 2, 'Inicdate', 'Inicio de garantía', 'D', ' ', 8, NULL),
    ('OINS', 3, 'FinDate', 'Fin de garantía', 'D', ' ', 8, NULL),
    ('OINS', 4, 'TipoTJ', 'Tipo de tarjeta', 'A', ' ', 20, 'Equipo'),
    ('OITM', 0, 'Departamento', 'Departamento', 'A', ' ', 50, NULL),
    ('OITM', 1, 'Grupo', 'Grupo', 'A', ' ', 20, NULL),
    ('CTR1', 0, 'Periodicidad', 'Periodicidad (meses)', 'N', ' ', 11, '1'),
    ('CTR1', 1, 'Calendarizar', 'Calendarizar', 'A', ' ', 1, 'N'),
    ('OCTR', 0, 'TipoTiempoResp', 'Tipo de tiempo de respuesta', 'N', ' ', 6, '1'),
    ('OCTR', 1, 'TipoTiempoReso', 'Tipo de tiempo de resolución', 'N', ' ', 6, '1'),
    ('OCTR', 2, 'ID_Contrato', 'Número de contrato', 'A', ' ', 50, NULL),
    ('OCTR', 3, 'DocRef', 'Licitación', 'A', ' ', 100, NULL),
    ('OHEM', 0, 'BinCode', 'Ubicación de almacén', 'A', ' ', 50, NULL);

INSERT INTO UFD1 (TableID, FieldID, IndexID, FldValue, Descr) VALUES
    ('OSCL', 0, 0, '0', 'No'),
    ('OSCL', 0, 1, '1', 'Sí'),
    ('OINS', 0, 0, '1', 'Servicio técnico'),
    ('OINS', 0, 1, '2', 'Instalaciones'),
    ('OINS', 0, 2, '3', 'Administración'),
    ('OINS', 4, 0, 'Equipo', 'Equipo'),
    ('OINS', 4, 1, 'Componente', 'Componente'),
    ('OITM', 0, 0, '1', 'Servicio técnico'),
    ('OITM', 0, 1, '2', 'Instalaciones'),
    ('OITM', 0, 2, '3', 'Administración'),
    ('OITM', 1, 0, 'EQ', 'Equipo'),
    ('OITM', 1, 1, 'CP', 'Componente'),
    ('OITM', 1, 2, 'RF', 'Refacción'),
    ('CTR1', 0, 0, '1', 'Mensual'),
    ('CTR1', 0, 1, '2', 'Bimestral'),
    ('CTR1', 0, 2, '3', 'Trimestral'),
    ('CTR1', 0, 3, '4', 'Cuatrimestral'),
    ('CTR1', 0, 4, '6', 'Semestral'),
    ('CTR1', 0, 5, '12', 'Anual'),
    ('CTR1', 1, 0, 'Y', 'Sí'),
    ('CTR1', 1, 1, 'N', 'No'),
    ('OCTR', 0, 0, '1', 'Horas hábiles'),
    ('OCTR', 0, 1, '2', 'Horas naturales'),
    ('OCTR', 1, 0, '1', 'Horas hábiles'),
    ('OCTR', 1, 1, '2', 'Horas naturales');

INSERT INTO OHEM (empID, firstName, middleName, lastName, jobTitle, position, dept, branch, manager, userId, officeTel, mobile, email, Active, picture, U_BinCode) VALUES
    (1, 'Juan', NULL, 'Pérez', 'Técnico', 7, 1, 1, 3, NULL, NULL, '55 1234 5678', 'tecnico@example.com', 'Y', NULL, 'EMP001'),
    (2, 'María', 'Elena', 'López', 'Ejecutiva', 3, 1, 1, 3, NULL, '55 5000 1010', '55 8765 4321', 'ejecutiva@example.com', 'Y', NULL, NULL),
    (3, 'Roberto', NULL, 'Gómez', 'Gerente de servicio', 1, 1, 1, NULL, NULL, '55 5000 1020', '55 1111 2222', 'gerente@example.com', 'Y', NULL, NULL),
    (4, 'Luis', NULL, 'Martínez', 'Técnico', 7, 1, 1, 3, NULL, NULL, '55 3333 4444', 'tecnico2@example.com', 'Y', NULL, 'EMP002');

INSERT INTO OCRD (CardCode, CardName, CardType, LicTradNum, Phone1, Phone2, Cellular, E_Mail, CntctPrsn, Address, ZipCode, City, Country, Currency, validFor, frozenFor) VALUES
    ('C20000', 'Industrias Alfa S.A. de C.V.', 'C', 'IAL010101AB1', '55 5555 0001', '55 5555 0002', '55 9999 0001', 'compras@example.com', 'Compras',
     'Av. Reforma 100, Col. Juárez', '06600', 'Ciudad de México', 'MX', 'MXN', 'Y', 'N');

INSERT INTO OCPR (CntctCode, CardCode, Name, FirstName, MiddleName, LastName, Title, Position, Tel1, Tel2, Cellolar, E_MailL, Active, NFeRcpn, NotResdSch) VALUES
    (1, 'C20000', 'Compras', 'Laura', NULL, 'Ramírez', 'Lic.', 'Compras', '55 5555 0011', NULL, '55 9999 0011', 'cliente@example.com', 'Y', 'Y', 'N'),
    (2, 'C20000', 'Mantenimiento', 'Pedro', 'Antonio', 'Sánchez', 'Ing.', 'Mantenimiento', '55 5555 0012', '55 5555 0013', '55 9999 0012', 'mantenimiento@example.com', 'Y', 'N', 'Y');

INSERT INTO OITM (ItemCode, ItemName, InvntItem, ManSerNum, ManBtchNum, DfltWH, U_Departamento, U_Grupo) VALUES
    ('EQ-CHIL-01', 'Chiller enfriado por aire 30 TR', 'N', 'N', 'N', NULL, '1', 'EQ'),
    ('EQ-UPS-10', 'UPS en línea 10 kVA', 'N', 'N', 'N', NULL, '1', 'EQ'),
    ('CP-COMP-01', 'Compresor scroll 10 TR', 'N', 'N', 'N', NULL, '1', 'CP'),
    ('RF-FILTRO', 'Filtro deshidratador 3/8', 'Y', 'N', 'Y', 'TEC', '1', 'RF'),
    ('RF-VALV', 'Válvula de expansión termostática', 'Y', 'Y', 'N', 'TEC', '1', 'RF');

INSERT INTO OINS (insID, customer, custmrName, contactCod, cntctPhone, itemCode, itemName, manufSN, internalSN, status, technician, BPType,
                  street, block, zip, city, State, country, instLction, U_Departamento, U_Comentarios, U_Inicdate, U_FinDate, U_TipoTJ) VALUES
    (1, 'C20000', 'Industrias Alfa S.A. de C.V.', 2, '55 5555 0012', 'EQ-CHIL-01', 'Chiller enfriado por aire 30 TR', 'CH30-0001', 'INT-0001', 'A', 1, 'R',
     'Av. Reforma 100', 'Col. Juárez', '06600', 'Ciudad de México', 'CMX', 'MX', 'Azotea, edificio A', '1', 'Acceso a la azotea por la escalera de servicio.', NULL, NULL, 'Equipo'),
    (2, 'C20000', 'Industrias Alfa S.A. de C.V.', 2, '55 5555 0012', 'EQ-UPS-10', 'UPS en línea 10 kVA', 'UPS10-0042', NULL, 'A', 1, 'R',
     'Av. Reforma 100', 'Col. Juárez', '06600', 'Ciudad de México', 'CMX', 'MX', 'Cuarto de servidores, piso 2', NULL, 'Equipo en garantía del fabricante.', current_date - 180, current_date + 185, 'Equipo'),
    (3, 'C20000', 'Industrias Alfa S.A. de C.V.', 2, '55 5555 0012', 'CP-COMP-01', 'Compresor scroll 10 TR', 'CMP-7788', 'INT-0003', 'A', 1, 'R',
     'Av. Reforma 100', 'Col. Juárez', '06600', 'Ciudad de México', 'CMX', 'MX', 'Azotea, edificio A (chiller)', '1', NULL, NULL, NULL, 'Componente');

INSERT INTO ATC1 (AbsEntry, Line, srcPath, trgtPath, FileName, FileExt, Date) VALUES
    (1, 1, 'C:\SAP\Attachments', 'C:\SAP\Attachments', 'Manual del chiller', 'txt', current_date - 30),
    (2, 1, 'C:\SAP\Attachments', 'C:\SAP\Attachments', 'Bitacora de la UPS', 'txt', current_date - 1);
UPDATE OINS SET AtcEntry = 1 WHERE insID = 1;

INSERT INTO OCTR (ContractID, CstmrCode, CstmrName, CntctCode, Owner, CntrcType, SrvcType, Status, BPType, Descriptio, duration, StartDate, EndDate, TermDate,
                  Renewal, RemindVal, RemindUnit, ResponseV, ResponseU, ResponsVal, ResponsUnt, InclHldays, InclWork, InclParts, InclTravel,
                  MonEnabled, MonStart, MonEnd, TueEnabled, TueStart, TueEnd, WedEnabled, WedStart, WedEnd, ThuEnabled, ThuStart, ThuEnd,
                  FriEnabled, FriStart, FriEnd, SatEnabled, SunEnabled, Remarks1, Remarks2, U_TipoTiempoResp, U_TipoTiempoReso, U_ID_Contrato, U_DocRef) VALUES
    (1, 'C20000', 'Industrias Alfa S.A. de C.V.', 1, 3, 'C', 'R', 'A', 'R', 'Mantenimiento preventivo de climatización', 12,
     current_date - 90, current_date + 275, NULL, 'N', 15, 'D', 4, 'H', 2, 'D', 'N', 'Y', 'N', 'Y',
     'Y', 800, 1800, 'Y', 800, 1800, 'Y', 800, 1800, 'Y', 800, 1800, 'Y', 800, 1800, 'N', 'N',
     'Visitas mensuales al chiller y trimestrales al compresor.', 'Refacciones se cotizan por separado.', 1, 1, 'CT-0001', 'LIC-0001'),
    (2, 'C20000', 'Industrias Alfa S.A. de C.V.', 2, 3, 'G', 'W', 'A', 'R', 'Garantía de la UPS', 12,
     current_date - 180, current_date + 185, NULL, 'N', 15, 'D', 8, 'H', 3, 'D', 'N', 'Y', 'Y', 'Y',
     'Y', 800, 1800, 'Y', 800, 1800, 'Y', 800, 1800, 'Y', 800, 1800, 'Y', 800, 1800, 'N', 'N',
     'Garantía del fabricante por un año.', NULL, 2, 2, 'CT-0002', NULL);

INSERT INTO CTR1 (ContractID, Line, InsID, ItemCode, ItemName, ManufSN, InternalSN, StartDate, EndDate, TermDate, U_Periodicidad, U_Calendarizar) VALUES
    (1, 0, 1, 'EQ-CHIL-01', 'Chiller enfriado por aire 30 TR', 'CH30-0001', 'INT-0001', current_date - 90, current_date + 275, NULL, 1, 'Y'),
    (1, 1, 3, 'CP-COMP-01', 'Compresor scroll 10 TR', 'CMP-7788', 'INT-0003', current_date - 90, current_date + 275, NULL, 3, 'N'),
    (2, 0, 2, 'EQ-UPS-10', 'UPS en línea 10 kVA', 'UPS10-0042', NULL, current_date - 180, current_date + 185, NULL, 12, 'N');

INSERT INTO OCLA (statusID, name, descriptio, Locked) VALUES
    (1, 'Coordinado', 'Actividad coordinada con el cliente', 'N'),
    (2, 'Por firmar', 'Actividad terminada, falta la firma del cliente', 'N'),
    (-2, 'Por programar', 'El cliente debe programar la visita', 'N'),
    (-3, 'Concluido', 'Actividad concluida', 'Y');

INSERT INTO OSCS (statusID, Name, Descriptio, Locked) VALUES
    (-3, 'Abierta', 'Llamada abierta', 'N'),
    (-2, 'Pendiente', 'Llamada pendiente', 'N'),
    (-1, 'Cerrada', 'Llamada cerrada', 'Y');

INSERT INTO OSCT (callTypeID, Name, Descriptio) VALUES
    (1, 'Reclamo', 'Falla reportada por el cliente'),
    (2, 'Supervisoría', 'Visita de supervisión o mantenimiento preventivo'),
    (3, 'Ejecución técnica', 'Trabajo técnico cotizado'),
    (4, 'Ejecución sin costo', 'Trabajo sin costo para el cliente'),
    (5, 'Ejecución sin costo garantía', 'Trabajo cubierto por la garantía'),
    (6, 'Ejecución gestión cobranza', 'Trabajo por cobrar');

INSERT INTO OPST (ProSubTyId, Name, Descriptio) VALUES
    (1, 'Mantenimiento preventivo', 'Mantenimiento programado'),
    (2, 'ERR01', 'Falla cubierta por la garantía'),
    (3, 'ERR02', 'Falla por cobrar'),
    (4, 'Otros', 'Otros trabajos'),
    (5, 'Desarrollo', 'Trabajo técnico');

INSERT INTO OSCL (callID, DocNum, subject, customer, custmrName, contctCode, BPType, insID, itemCode, itemName, manufSN, internalSN,
                  contractID, cntrctDate, isEntitled, status, priority, callType, technician, createDate, createTime, UpdateTime,
                  descrption, Street, City, State, Country, U_AG) VALUES
    (1, 1, 'Mantenimiento preventivo mensual', 'C20000', 'Industrias Alfa S.A. de C.V.', 1, 'R', 1, 'EQ-CHIL-01', 'Chiller enfriado por aire 30 TR', 'CH30-0001', 'INT-0001',
     1, current_date + 275, 'C', -3, 'M', 2, 1, current_date - 2, 930, 930,
     'Mantenimiento preventivo del chiller según el contrato CT-0001.', 'Av. Reforma 100', 'Ciudad de México', 'CMX', 'MX', 0),
    (2, 2, 'La UPS no enciende', 'C20000', 'Industrias Alfa S.A. de C.V.', 2, 'R', 2, 'EQ-UPS-10', 'UPS en línea 10 kVA', 'UPS10-0042', NULL,
     2, current_date + 185, 'C', -3, 'H', 1, 1, current_date - 1, 1645, 1645,
     'El equipo emite una alarma y no entrega energía a la carga.', 'Av. Reforma 100', 'Ciudad de México', 'CMX', 'MX', 0);

INSERT INTO OCLG (ClgCode, CardCode, CntctCode, Tel, Action, CntctDate, CntctTime, AttendEmpl, Priority, Closed, inactive, status,
                  parentType, parentId, prevActvty, Recontact, BeginTime, endDate, ENDTime, Duration, DurType, Details, Notes) VALUES
    (1, 'C20000', 1, '55 5555 0011', 'M', current_date - 2, 930, 1, '1', 'N', 'N', 2, '191', 1, NULL,
     current_date, 800, current_date, 900, 1, 'H', 'Mantenimiento preventivo del chiller',
     'Se limpió el condensador y se revisaron las presiones de trabajo.'),
    (2, 'C20000', 2, '55 5555 0012', 'M', current_date - 1, 1700, 1, '2', 'N', 'N', 1, '191', 2, NULL,
     current_date, 1200, current_date, 1400, 2, 'H', 'Revisión de la UPS que no enciende', NULL),
    (3, 'C20000', 1, '55 5555 0011', 'M', current_date - 2, 935, 1, '1', 'N', 'N', 1, '191', 1, 1,
     current_date + 1, 1000, current_date + 1, 1200, 2, 'H', 'Mantenimiento preventivo del compresor', NULL),
    (4, 'C20000', 2, '55 5555 0012', 'M', current_date - 1, 1705, 1, '1', 'N', 'N', 1, '191', 2, 2,
     current_date + 1, 1600, current_date + 1, 1700, 1, 'H', 'Seguimiento de la UPS', NULL),
    (5, 'C20000', 1, '55 5555 0011', 'M', current_date - 2, 940, NULL, '1', 'N', 'N', -2, '191', 1, NULL,
     current_date + 5, 900, current_date + 5, 1100, 2, 'H', 'Mantenimiento preventivo por agendar', NULL);
UPDATE OCLG SET AtcEntry = 2 WHERE ClgCode = 4;

INSERT INTO SCL5 (SrvcCallId, Line, ClgID, VisOrder, U_FechaRealizado, U_HoraRealizado, U_FechaFRealizado, U_HoraFRealizado, U_OrdenDeServicio) VALUES
    (1, 0, 1, 0, current_date, 805, current_date, 855, 'OSD-0001'),
    (1, 1, 3, 1, NULL, NULL, NULL, NULL, NULL),
    (2, 0, 2, 0, NULL, NULL, NULL, NULL, NULL),
    (2, 1, 4, 1, NULL, NULL, NULL, NULL, NULL),
    (1, 2, 5, 2, NULL, NULL, NULL, NULL, NULL);

INSERT INTO "@eqme" (Code, Name) VALUES
    ('01', 'Multímetro digital'),
    ('02', 'Pinza amperimétrica'),
    ('03', 'Manómetro de refrigeración'),
    ('04', 'Termómetro infrarrojo');

INSERT INTO OWHS (WhsCode, WhsName, BinActivat) VALUES
    ('01', 'Almacén general', 'N'),
    ('TEC', 'Almacén de técnicos', 'Y');

INSERT INTO OBSL (AbsEntry, FldAbs, SLCode, Descr) VALUES
    (1, 3, 'EMP001', 'Juan Pérez'),
    (2, 3, 'EMP002', 'Luis Martínez');

INSERT INTO OBIN (AbsEntry, BinCode, WhsCode, SL1Code, SL2Code, SL3Code, SL4Code, Descr, Disabled) VALUES
    (1, 'TEC-EMP001', 'TEC', NULL, NULL, 'EMP001', NULL, 'Camioneta de Juan Pérez', 'N'),
    (2, 'TEC-EMP002', 'TEC', NULL, NULL, 'EMP002', NULL, 'Camioneta de Luis Martínez', 'N');

INSERT INTO OBTN (AbsEntry, ItemCode, SysNumber, DistNumber, MnfSerial, LotNumber, Quantity, QuantOut, Balance) VALUES
    (1, 'RF-FILTRO', 1, 'LOTE-0001', NULL, 'L0001', 10, 4, 3000);

INSERT INTO OBBQ (AbsEntry, ItemCode, WhsCode, BinAbs, SnBMDAbs, OnHandQty) VALUES
    (1, 'RF-FILTRO', 'TEC', 1, 1, 6);

INSERT INTO OSRN (AbsEntry, ItemCode, SysNumber, DistNumber, MnfSerial, LotNumber, Quantity, QuantOut, Balance) VALUES
    (1, 'RF-VALV', 1, 'VX-1001', 'MFR-1001', NULL, 1, 0, 2500);

INSERT INTO OSBQ (AbsEntry, ItemCode, WhsCode, BinAbs, SnBMDAbs, OnHandQty) VALUES
    (1, 'RF-VALV', 'TEC', 1, 1, 1);

INSERT INTO dbo.ActivityNotes (ID, Text) VALUES
    (1, 'Se realizó el mantenimiento preventivo sin novedades.'),
    (2, 'Se corrigió la falla reportada.'),
    (3, 'Se requiere una nueva visita.');

INSERT INTO dbo.ActivityRemarks (ID, Text) VALUES
    (1, 'El equipo queda operando normalmente.'),
    (2, 'Se recomienda cambiar piezas desgastadas.'),
    (3, 'El cliente no permitió el acceso al equipo.');

INSERT INTO dbo.Employees (CompanyID, UserID, "user", Signature, Available) VALUES
    (1, 1, 'tecnico@example.com', NULL, false);

INSERT INTO dbo.OrdenDeServicio (CompanyID, ClgCode, Number, CntctCode, ShowEmployeeSignature) VALUES
    (1, 1, 1, 1, NULL);

INSERT INTO dbo.ActivityLocations (CompanyID, ActivityID, StartLatitude, StartLongitude, StartAltitude, StartDate, EndLatitude, EndLongitude, EndAltitude, EndDate, CloseCall) VALUES
    (1, 1, 19.4270, -99.1677, 2240, current_date + time '08:05', 19.4270, -99.1677, 2240, current_date + time '08:55', false);

INSERT INTO dbo.ServiceUsers (CompanyDB, UserName, PasswordHash, Role, UserID, Name, Email, MobilePhone, OtherPhone, VeriCode) VALUES
    ('SBODemo', 'tecnico', md5('SBODemo\tecnico' || 'clave'), 'Employee', 1, 'Juan Pérez', 'tecnico@example.com', '55 1234 5678', NULL, NULL),
    ('SBODemo', 'cliente@example.com', md5('SBODemo\cliente@example.com' || 'clave'), 'C', 1, 'Laura Ramírez', 'cliente@example.com', '55 9999 0011', '55 5555 0011', NULL);

SELECT setval(pg_get_serial_sequence('public.ocpr', 'cntctcode'), (SELECT max(CntctCode) FROM OCPR));
SELECT setval(pg_get_serial_sequence('public.oins', 'insid'), (SELECT max(insID) FROM OINS));
SELECT setval(pg_get_serial_sequence('public.octr', 'contractid'), (SELECT max(ContractID) FROM OCTR));
SELECT setval(pg_get_serial_sequence('public.oscl', 'callid'), (SELECT max(callID) FROM OSCL));
SELECT setval(pg_get_serial_sequence('public.oclg', 'clgcode'), (SELECT max(ClgCode) FROM OCLG));
