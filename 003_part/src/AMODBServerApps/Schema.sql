-- Schema of the AMOffice database, run by DBCreator (amos dbcreate --force) on a new, empty
-- database. Names are unquoted, so PostgreSQL folds the program's mixed-case names to lower case.
-- Flags the program reads as "True"/"False" are boolean.

-- The program's SQL compares some flags with 0/1 (Document.Invalid = 0).
CREATE FUNCTION bool_eq_int(boolean, integer) RETURNS boolean AS 'SELECT $1 = ($2 <> 0)' LANGUAGE sql IMMUTABLE;
CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = bool_eq_int);

-- ---------------------------------------------------------------------------------------------
-- AMOffice
-- ---------------------------------------------------------------------------------------------

CREATE TABLE Customer (
    id serial PRIMARY KEY,
    firstname text,
    lastname text,
    customer_no text,
    street text,
    postalcode text,
    city text,
    country text
);

CREATE TABLE OperationTime (
    id serial PRIMARY KEY,
    guid uuid,
    dated timestamp,
    hour integer,
    minute integer,
    landings integer,
    cycle1 real,
    cycle2 real,
    cycle3 real,
    cycle4 real,
    counter1 real,
    counter2 real,
    counter3 real,
    counter4 real,
    CreatedBy integer,
    EditedBy integer,
    WasAnnualInspection boolean,
    LastEditDate timestamp,
    CreationDate timestamp,
    CreatorName text
);

CREATE TABLE OperationTimeInterval (
    id serial PRIMARY KEY,
    guid uuid,
    hour integer,
    minute integer,
    landings integer,
    cycle1 real,
    cycle2 real,
    cycle3 real,
    cycle4 real,
    counter1 real,
    counter2 real,
    counter3 real,
    counter4 real
);

CREATE TABLE Aircraft (
    Id serial PRIMARY KEY,
    Registration text,
    Comment text,
    CustomerId integer,
    MaintenanceProgram text,
    MaintenanceProgIssue text,
    MaintenanceProgDate timestamp,
    OpTimeId integer,
    OpTimeAtAiId integer,
    OpTimeSinceMoId integer,
    OpTimeSinceAiId integer,
    Cy1Name text, Cy2Name text, Cy3Name text, Cy4Name text,
    Co1Name text, Co2Name text, Co3Name text, Co4Name text,
    Cy1Unit text, Cy2Unit text, Cy3Unit text, Cy4Unit text,
    Co1Unit text, Co2Unit text, Co3Unit text, Co4Unit text,
    GlobalWarningLimitId integer,
    Guid uuid,
    CreatedBy integer,
    EditedBy integer,
    CreatorName text,
    EditorName text,
    ShowNumericTimeFormat boolean,
    AutocheckTCDSNo boolean,
    CreationDate timestamp,
    LastEditDate timestamp,
    IsPattern boolean,
    IsInCAMO boolean,
    OnlineAircraftId integer,
    AutomaticTransferOnlineLogbookTimes boolean,
    StatusOverviewId integer,
    ConstructionTypeId integer,
    IsDeactivated boolean,
    HasOpenItemList boolean,
    AutocheckManuals boolean,
    AutoCheckManufacturer boolean,
    EASA15bWarnLimit integer,
    AcceptManualFromDevice boolean,
    FixedDateWarnLimit integer,
    AcceptTCDSFromDevice boolean,
    IsImported boolean,
    IsOriginal boolean,
    IsLimitedEdition text,
    NoOfPrintout text,
    OnlineAircraftRegistration text,
    is_visible_for_all_users boolean,
    CountMaturedPositions integer,
    CountWarnedPositions integer,
    LastMaturedPosCheck timestamp,
    ExportedBy text
);

CREATE TABLE AircraftPosition (
    id serial PRIMARY KEY,
    AircraftId integer,
    TreePosition integer,
    ParentId integer,
    PositionType integer,
    DeviceId integer,
    Model text,
    Description text,
    SerialNo text,
    PartNo text,
    Manufacturer text,
    YearOfConstruction integer,
    TcdsNo text,
    TcdsRev integer,
    ATANo text,
    Comment text,
    DeactivateYearOfConstructionAtADOverview boolean,
    DeactivateSerialNoAtADOverview boolean,
    DeactivateOverallOpTimeCalculation boolean,
    IsDemounted boolean,
    EditedBy integer,
    guid uuid,
    RemovalOperationTimeID integer,
    OverallOperationTimeID integer,
    OpTimeSinceMOId integer,
    IsSpecialFolder integer,
    MaintenanceManual text,
    MaintenanceManualDate timestamp,
    MaintenanceManualWebsite text,
    IgnoreMaturityByCustomerWish boolean,
    CertificateNo text,
    HasTotalOperationTime boolean,
    InstallationDate timestamp,
    SerialNoPrintout text,
    IsImported boolean,
    ConsiderInADSBOverview boolean,
    ConsiderInWorkReport boolean,
    ConsiderInOperationTimeOverview boolean,
    ConsiderInMMReport boolean,
    maintenance_manual_show_on_footer boolean,
    CreatorName text
);

CREATE TABLE Device (
    id serial PRIMARY KEY,
    guid uuid,
    type integer,
    name text,
    parent_id integer,
    ata_no text,
    is_fixed boolean,
    tcds_number text,
    tcds_revision integer,
    tcds_date timestamp,
    tcds_old text,
    MaintenanceManual text,
    CreationDate timestamp,
    LastEditDate timestamp,
    MaintenanceManualDate timestamp,
    MaintenanceManualWebsite text,
    ImportantMessageDE text,
    ImportantMessageEN text
);

-- Maintenance intervals of positions; Type is MaintenanceInterval.IntervalTypes.
CREATE TABLE MaintenanceInterval (
    id serial PRIMARY KEY,
    guid uuid,
    AircraftPositionId integer,
    Type integer,
    IntervalValue real,
    Margin real,
    Description text,
    LastPerformanceId integer,
    PerformedAndDisabled boolean,
    CriticalTask boolean,
    WorkReportAction text,
    IntervalBegin real
);

CREATE TABLE SerialNotation (
    id serial PRIMARY KEY,
    device_id integer,
    notation text
);

CREATE TABLE AircraftOpTimeRevision (
    Id serial PRIMARY KEY,
    aircraft_id integer,
    guid uuid,
    CreationDate timestamp,
    CreatorName text,
    Dated timestamp,
    Hours integer,
    Minutes integer,
    Landings integer,
    Cycle1 real,
    WasAnnualInspection boolean,
    FromOnlineLogbook boolean
);

CREATE TABLE FormHeader (
    id serial PRIMARY KEY,
    AircraftId integer,
    IsVisible integer,
    TypeId integer,
    Guid uuid,
    referencedid integer,
    CoversheetHeader text,
    Dated timestamp,
    OpTimeId integer
);

CREATE TABLE Join_Form_AircraftPosition (
    Id serial PRIMARY KEY,
    FormHeaderId integer,
    AircraftPositionId integer,
    Position integer,
    guid uuid,
    dated timestamp,
    hour integer,
    minute integer,
    landings integer,
    SerialNo text,
    PartNo text
);

CREATE TABLE Join_User_Stamp (
    guid uuid PRIMARY KEY,
    user_guid uuid,
    stamp_no text,
    comment text
);

CREATE TABLE AircraftBinaryData (
    Id serial PRIMARY KEY,
    AircraftId integer,
    aircraft_position_id integer,
    type integer,
    guid uuid,
    file_name text,
    data bytea
);

CREATE TABLE SchedulerAppointments (
    Id serial PRIMARY KEY,
    StartTime timestamp,
    EndTime timestamp,
    AllDay boolean,
    Subject text,
    Location text,
    Description text,
    Status integer,
    Label integer,
    ResourceId integer,
    ReminderInfo text,
    Guid uuid,
    LastEditDate timestamp,
    IsDone boolean,
    Info text,
    CustomerGuid uuid,
    FormHeaderGuid uuid
);

CREATE TABLE OpenItemList (
    id serial PRIMARY KEY,
    AircraftId integer
);

CREATE TABLE ADSBOverviewPosition (
    id serial PRIMARY KEY,
    ADSBOverviewId integer,
    OriginalPositionId integer,
    Type integer,
    Description text,
    DeviceId integer,
    IsDemounted integer
);

CREATE SCHEMA erp;

CREATE TABLE erp.join_article_aircraft_object (
    id serial PRIMARY KEY,
    aircraft_object_id integer,
    article_id integer,
    count double precision
);

-- The ERP lists of the server (GetListOfArticle, ...) and the library's ERP.Article
CREATE TABLE erp.supplier (
    id serial PRIMARY KEY,
    guid uuid NOT NULL DEFAULT gen_random_uuid(),
    name text
);

CREATE TABLE erp.product_unit (
    id serial PRIMARY KEY,
    guid uuid NOT NULL DEFAULT gen_random_uuid(),
    name text
);

CREATE TABLE erp.stock_location (
    id serial PRIMARY KEY,
    guid uuid NOT NULL DEFAULT gen_random_uuid(),
    name text
);

CREATE TABLE erp.article (
    id serial PRIMARY KEY,
    guid uuid NOT NULL DEFAULT gen_random_uuid(),
    article_no text,
    description text,
    product_unit_id integer,
    supplier_id integer,
    stock_location_id integer,
    deactivated boolean NOT NULL DEFAULT false
);

CREATE TABLE Join_AircraftPosition_Document (
    id serial PRIMARY KEY,
    AircraftPositionGuid uuid,
    document_id integer,
    guid uuid
);

CREATE TABLE Document_Type (
    id serial PRIMARY KEY,
    shortcut text,
    shortcut_en text
);

CREATE TABLE Document (
    id serial PRIMARY KEY,
    document_type_id integer,
    description1 text,
    description2 text,
    release_date timestamp,
    subject text,
    compliance_text text,
    comment text,
    invalid boolean,
    always_valid boolean,
    creationdate timestamp,
    lasteditdate timestamp,
    deleted boolean,
    language_id integer,
    guid uuid,
    PlannedTime real,
    ATANo text,
    CreatedBy integer,
    CreatorName text
);

CREATE TABLE Fulltext (
    id serial PRIMARY KEY,
    document_id integer,
    guid uuid,
    file_name text,
    data bytea
);

CREATE TABLE Compliance (
    id serial PRIMARY KEY,
    Document_id integer,
    guid uuid,
    type integer,
    interval_value real,
    interval_begin real
);

-- One row per device and serial number; no serial number: all serials of the device.
CREATE TABLE Join_Document_Device (
    id serial PRIMARY KEY,
    document_id integer,
    device_id integer,
    serial_no text
);

CREATE TABLE Document_Reference (
    id serial PRIMARY KEY,
    guid uuid,
    document_id integer,
    referenced_id integer,
    link_type_id integer,
    document_name text,
    dated timestamp
);

-- ---------------------------------------------------------------------------------------------
-- Time tracking (the tables of PRITEVIKTimetracking.Classes)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE system_settings (
    guid uuid PRIMARY KEY,
    set_brueckentage_automatically boolean NOT NULL DEFAULT false,
    brueckentage_as_company_vac boolean NOT NULL DEFAULT false,
    company_vac_as_user_vac boolean NOT NULL DEFAULT false,
    system_utc_timezone integer NOT NULL DEFAULT 0,
    holidays_expire_at timestamptz,
    show_fired_employees boolean NOT NULL DEFAULT false,
    disable_stamping_in_software boolean NOT NULL DEFAULT false,
    use_qr_code_for_stamping boolean NOT NULL DEFAULT false
);

CREATE TABLE work_time_model (
    guid uuid PRIMARY KEY,
    name_de text,
    name_en text,
    work_time_target integer NOT NULL DEFAULT 0,
    break_time integer NOT NULL DEFAULT 0,
    overtime_eligible boolean NOT NULL DEFAULT false,
    max_balance integer NOT NULL DEFAULT 0,
    core_work_time_begin timestamptz,
    core_work_time_end timestamptz,
    weekdays integer NOT NULL DEFAULT 0
);

CREATE TABLE employee (
    guid uuid PRIMARY KEY,
    stamp_card_number text,
    telephone text,
    is_trainee boolean NOT NULL DEFAULT false,
    work_time_model_id uuid,
    vac_days integer NOT NULL DEFAULT 0,
    vac_days_per_year integer NOT NULL DEFAULT 0,
    time_from_terminal integer NOT NULL DEFAULT 0,
    work_time_balance integer NOT NULL DEFAULT 0,
    pritevik_user_id uuid,
    hiring_date date,
    released_date date,
    birth_date date,
    hired_as text,
    salary_type integer NOT NULL DEFAULT 0,
    released boolean NOT NULL DEFAULT false,
    remaining_vacation_per_year text,
    vacation_expiry_date date
);

CREATE TABLE employee_group (
    guid uuid PRIMARY KEY,
    name text
);

CREATE TABLE join_employee_group (
    employee_id uuid NOT NULL,
    employee_group_id uuid NOT NULL,
    PRIMARY KEY (employee_id, employee_group_id)
);

CREATE TABLE day_type (
    guid uuid PRIMARY KEY,
    name_de text,
    name_en text,
    description_de text,
    description_en text,
    order_by integer NOT NULL DEFAULT 0,
    shortcut_de text,
    shortcut_en text
);

CREATE TABLE day (
    guid uuid PRIMARY KEY,
    employee_id uuid,
    day_type_id uuid,
    work_time_model_id uuid,
    active boolean NOT NULL DEFAULT true,
    planned_work_begin timestamptz,
    planned_work_end timestamptz,
    date date,
    work_time_balance_calced boolean NOT NULL DEFAULT false
);

CREATE TABLE time_clock_type (
    guid uuid PRIMARY KEY,
    name text
);

CREATE TABLE time_clock (
    guid uuid PRIMARY KEY,
    time_clock_type_id uuid,
    ip_address text,
    port integer NOT NULL DEFAULT 0,
    active boolean NOT NULL DEFAULT false,
    utc_timezone integer NOT NULL DEFAULT 0,
    name text,
    android_id text
);

CREATE TABLE assignment (
    guid uuid PRIMARY KEY,
    name_de text,
    name_en text,
    active boolean NOT NULL DEFAULT false
);

CREATE TABLE join_assignment_day (
    assignment_id uuid NOT NULL,
    day_id uuid NOT NULL,
    PRIMARY KEY (assignment_id, day_id)
);

CREATE TABLE stamp (
    guid uuid PRIMARY KEY,
    day_id uuid,
    assignment_id uuid,
    time_clock_id uuid,
    employee_id uuid,
    stamp_time timestamptz,
    status integer NOT NULL DEFAULT 0
);

CREATE TABLE custom_holiday (
    guid uuid PRIMARY KEY,
    name_de text,
    name_en text,
    date date
);

-- The records the program names by id (AMOfficeShared.Constants, ClientTimeClock,
-- ClientWorkTimeModel) and the one row of system settings (defaults of ClientSystemSettings).
INSERT INTO day_type (guid, name_de, name_en, description_de, description_en, order_by, shortcut_de, shortcut_en) VALUES
    ('74daf9be-a2c2-4116-96fd-88dcccf10b4c', 'Arbeitstag', 'Workday', '', '', 1, 'A', 'W'),
    ('1a9b2322-d864-4d2f-bd7c-6aa07100a312', 'Urlaubstag', 'Vacation day', '', '', 2, 'U', 'V'),
    ('6491eae8-54a4-49ac-84d3-cae964b9270f', 'Halber Urlaubstag', 'Half vacation day', '', '', 3, 'HU', 'HV'),
    ('28510558-929c-484d-b7fd-cd3426530245', 'Ausgleichstag', 'Compensation day', '', '', 4, 'AG', 'C'),
    ('22e7c0dd-74bf-4d52-ad0e-8b225f058e2c', 'Freier Tag', 'Day off', '', '', 5, 'F', 'O'),
    ('8e31937d-b515-4162-885e-4a0995dd8f0a', 'Feiertag', 'Public holiday', '', '', 6, 'FT', 'H'),
    ('a550ea15-8039-4542-bfd8-fef2c4f4e031', 'Krankheitstag', 'Illness day', '', '', 7, 'K', 'I'),
    ('8bf8b962-40dc-4bcb-896e-534cdda9e507', 'Geplant', 'Planned', '', '', 8, 'P', 'P'),
    ('f1ea5938-e766-4a1d-9fe5-e5e8ec7f8c18', 'Berufsschule', 'Vocational school', '', '', 9, 'BS', 'S'),
    ('524e6a01-c8b4-4074-9a25-a6fdd235d334', 'Halber Berufsschultag', 'Half school day', '', '', 10, 'HBS', 'HS'),
    ('b2ed0764-e42c-4557-b076-1b8fc276611f', 'Krank mit Attest', 'Sick day with certificate', '', '', 11, 'KA', 'SC'),
    ('66c2a7f4-cd64-4a5a-98e0-0af8ac571549', 'Sonderurlaub', 'Special leave', '', '', 12, 'SU', 'SL');

INSERT INTO time_clock_type (guid, name) VALUES
    ('15e3fb1b-fed7-4a42-b8da-d6bf366182fc', 'Software'),
    ('efb2eb81-2694-4f89-90a3-f1c05040393a', 'Terminal'),
    ('094e23bf-0697-4821-a3fc-3d915a99b4eb', 'Tablet');

INSERT INTO time_clock (guid, time_clock_type_id, ip_address, port, active, utc_timezone, name, android_id) VALUES
    ('9c40e076-ca25-474f-ac3a-768ee8d28269', '15e3fb1b-fed7-4a42-b8da-d6bf366182fc', '', 0, true, 0, 'Standard', ''),
    ('e7149e65-7df4-4548-8870-660b5a331e9e', '15e3fb1b-fed7-4a42-b8da-d6bf366182fc', '', 0, true, 0, 'Manuell', '');

INSERT INTO work_time_model (guid, name_de, name_en, work_time_target, break_time, overtime_eligible, max_balance, weekdays) VALUES
    ('cf514b37-2be6-4888-9cec-2830e31b8b15', 'Standard', 'Standard', 480, 30, true, 0, 31);

INSERT INTO system_settings (guid, company_vac_as_user_vac, holidays_expire_at) VALUES
    ('b0095c5b-d050-4190-b733-7996e0a637eb', true, '2000-03-31T00:00:00Z');

-- ---------------------------------------------------------------------------------------------
-- Workstations; a lock stays here while the service is stopped (amos unlock_all_workstations)
-- ---------------------------------------------------------------------------------------------

CREATE TABLE workstation (
    id serial PRIMARY KEY,
    name text,
    is_locked boolean NOT NULL DEFAULT false
);

-- ---------------------------------------------------------------------------------------------
-- Users: the login of the program and of the server, the user an employee links to
-- (employee.pritevik_user_id = amo_user.guid) and the server's user lists
-- ---------------------------------------------------------------------------------------------

CREATE TABLE amo_user (
    id serial PRIMARY KEY,
    guid uuid NOT NULL UNIQUE,
    user_name text NOT NULL UNIQUE,
    first_name text,
    last_name text,
    password text,
    is_admin boolean NOT NULL DEFAULT false,
    is_amo_user boolean NOT NULL DEFAULT false,
    is_whsales_user boolean NOT NULL DEFAULT false,
    is_timetracking_user boolean NOT NULL DEFAULT false
);

-- The aircraft a user may work on, and the user's permissions (e.g. AIRCRAFT_DELETEPOS); an
-- admin has every permission.
CREATE TABLE join_user_aircraft (
    id serial PRIMARY KEY,
    user_id integer NOT NULL,
    aircraft_id integer NOT NULL
);

CREATE TABLE user_permission (
    id serial PRIMARY KEY,
    user_id integer NOT NULL,
    permission text NOT NULL
);
