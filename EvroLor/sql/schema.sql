-- Datenbank des Abwesenheitsmanagements (PostgreSQL), gelesen und geschrieben von
-- EvroLor.AbsenceManagement.AbsenceManager. Farben sind ARGB-Werte (int).
-- Eingefügt werden nur der Administrator (ID 0, erstes Passwort "admin") und die globalen Parameter.

CREATE TABLE org_unit (
    id         serial PRIMARY KEY,
    parent_id  int REFERENCES org_unit (id),
    name       text NOT NULL,
    back_color int NOT NULL DEFAULT -1,
    fore_color int NOT NULL DEFAULT -16777216
);

-- Datumslisten (Feiertagsregionen, verschachtelt) und ihre Tage;
-- vacation_subtraction_value: 0 ganzer Feiertag, 0.5 halber, 1 normaler Tag
CREATE TABLE date_list (
    id         serial PRIMARY KEY,
    parent_id  int REFERENCES date_list (id),
    name       text NOT NULL,
    fore_color int NOT NULL DEFAULT -16777216,
    back_color int NOT NULL DEFAULT -1
);

CREATE TABLE calendar_date (
    date_list_id               int NOT NULL REFERENCES date_list (id),
    day                        date NOT NULL,
    name                       text NOT NULL DEFAULT '',
    vacation_subtraction_value numeric NOT NULL DEFAULT 0,
    PRIMARY KEY (date_list_id, day)
);

-- password: Cryptor.HashSHA512; gender: 0 unbekannt, 1 männlich, 2 weiblich;
-- org_unit_level: 0 Mitarbeiter, 1 OU-Admin, 2 Abt.-Admin; holiday_region_id leer: DEFAULT_EMPLOYEE_REGION
CREATE TABLE app_user (
    id                bigserial PRIMARY KEY,
    login_name        text NOT NULL UNIQUE,
    password          text NOT NULL,
    sur_name          text NOT NULL DEFAULT '',
    first_name        text NOT NULL DEFAULT '',
    email             text NOT NULL DEFAULT '',
    gender            int NOT NULL DEFAULT 0,
    personal_number   text NOT NULL DEFAULT '',
    entry_date        date NOT NULL DEFAULT '1900-01-01',
    org_unit_id       int REFERENCES org_unit (id),
    org_unit_level    int NOT NULL DEFAULT 0,
    active            boolean NOT NULL DEFAULT true,
    default_deputy_id bigint REFERENCES app_user (id),
    holiday_region_id int REFERENCES date_list (id),
    memo              text
);

-- Rechte, z.B. UM_ENTRY_CHANGE_ALL, UM_USR_SHOW_DEACTIVATED, UM_USR_CAN_CHANGE_APPLICANT, UM_ENTRY_CHANGE_DEACTIVATED
CREATE TABLE user_authorisation (
    user_id       bigint NOT NULL REFERENCES app_user (id),
    authorisation text NOT NULL,
    PRIMARY KEY (user_id, authorisation)
);

-- Die Einheiten, die ein Benutzer verwaltet (level 1 OU-Admin, 2 Abt.-Admin); Untereinheiten erben die Stufe
CREATE TABLE org_unit_admin (
    user_id     bigint NOT NULL REFERENCES app_user (id),
    org_unit_id int NOT NULL REFERENCES org_unit (id),
    level       int NOT NULL,
    PRIMARY KEY (user_id, org_unit_id)
);

-- Arbeitstage (week_day 0 Montag ... 6 Sonntag, work_time in Stunden); ohne Zeilen Montag bis Freitag 8 h
CREATE TABLE user_work_day (
    user_id   bigint NOT NULL REFERENCES app_user (id),
    week_day  int NOT NULL,
    work_time double precision NOT NULL,
    PRIMARY KEY (user_id, week_day)
);

-- Urlaubsanspruch eines Jahres (Tage) und die ins Jahr übertragenen Überstunden (Stunden)
CREATE TABLE user_year (
    user_id                bigint NOT NULL REFERENCES app_user (id),
    year                   int NOT NULL,
    annual_leave           double precision NOT NULL DEFAULT 0,
    special_leave          double precision NOT NULL DEFAULT 0,
    leave_modifiers        double precision NOT NULL DEFAULT 0,
    carried_leave          double precision NOT NULL DEFAULT 0,
    expiry_date            date,
    paid_before_expiry     double precision NOT NULL DEFAULT 0,
    paid_after_expiry      double precision NOT NULL DEFAULT 0,
    overtime_carried_hours double precision NOT NULL DEFAULT 0,
    PRIMARY KEY (user_id, year)
);

-- cal_class z.B. LEAVESUB_ABSENCE, OVERTIME_MADE, OVERTIME_TAKEN, ZE_MOD_ABSENCE_DAYS, FLEXI_CAPTION
CREATE TABLE calendar_entry_type (
    id                  serial PRIMARY KEY,
    abs_name            text NOT NULL,
    cal_class           text NOT NULL DEFAULT '',
    class_label         text NOT NULL DEFAULT '',
    back_color          int NOT NULL DEFAULT -1,
    fore_color          int NOT NULL DEFAULT -16777216,
    is_overtime         boolean NOT NULL DEFAULT false,
    in_vacation_account boolean NOT NULL DEFAULT false,
    visible             boolean NOT NULL DEFAULT true,
    visible_in_app      boolean NOT NULL DEFAULT true,
    plan_mode           boolean NOT NULL DEFAULT false
);

-- udf_class NUMERIC, TEXT oder LISTVALUE; list_of_values ein Wert je Zeile
CREATE TABLE custom_field (
    id             serial PRIMARY KEY,
    type_id        int NOT NULL REFERENCES calendar_entry_type (id),
    name           text NOT NULL,
    description    text NOT NULL DEFAULT '',
    udf_class      text NOT NULL,
    is_mandatory   boolean NOT NULL DEFAULT false,
    list_of_values text NOT NULL DEFAULT ''
);

-- day_time ALL_DAY, MORNING oder AFTERNOON; overtime_minutes negativ bei OVERTIME_TAKEN
CREATE TABLE calendar_entry (
    id               bigserial PRIMARY KEY,
    user_id          bigint NOT NULL REFERENCES app_user (id),
    deputy_id        bigint REFERENCES app_user (id),
    type_id          int NOT NULL REFERENCES calendar_entry_type (id),
    day_time         text NOT NULL DEFAULT 'ALL_DAY',
    entry_start      timestamp NOT NULL,
    entry_end        timestamp NOT NULL,
    time_stamp       timestamp NOT NULL,
    overtime_minutes int NOT NULL DEFAULT 0,
    start_afternoon  boolean NOT NULL DEFAULT false,
    end_morning      boolean NOT NULL DEFAULT false,
    caption          text NOT NULL DEFAULT '',
    comment          text NOT NULL DEFAULT ''
);

-- change_id: der Status (CREATE, PLAN, APPLICATION, ...); change_kind: die Art, z.B. DEPUTYDISAPPROVAL bei DISAPPROVAL
CREATE TABLE calendar_entry_change (
    id          bigserial PRIMARY KEY,
    entry_id    bigint NOT NULL REFERENCES calendar_entry (id),
    change_id   text NOT NULL,
    change_kind text NOT NULL,
    changer_id  bigint NOT NULL REFERENCES app_user (id),
    change_time timestamp NOT NULL,
    exceeds     boolean NOT NULL DEFAULT false
);

CREATE TABLE custom_field_value (
    entry_id bigint NOT NULL REFERENCES calendar_entry (id),
    field_id int NOT NULL REFERENCES custom_field (id),
    value    text NOT NULL DEFAULT '',
    PRIMARY KEY (entry_id, field_id)
);

CREATE TABLE global_parameter (
    name  text PRIMARY KEY,
    value text NOT NULL
);

CREATE TABLE user_setting (
    user_id bigint NOT NULL REFERENCES app_user (id),
    key     text NOT NULL,
    value   text NOT NULL,
    PRIMARY KEY (user_id, key)
);

-- Administrator, Passwort "admin" (SHA-512, hex)
INSERT INTO app_user (id, login_name, password, sur_name)
VALUES (0, 'admin', 'c7ad44cbad762a5da0a452f9e854fdc1e0e7a52a38015f23f3eab1d80b931dd472634dfac71cd34ebc35d16ab7fb8a90c81f975113d6c7538dc69dd8de9077ec', 'Administrator');

-- HALF_DAYS_ALLOWED: halbe Tage (HalbtageErlaubt); LOOKBACK_LIMITED / LOOKBACK_MONTHS: der Kalender reicht
-- nur so viele Monate zurück (ZeitbegrenztesRueckblick / ZeitgrenzeRueckblick)
INSERT INTO global_parameter (name, value) VALUES
    ('OVERTIME_MODULE', '0'),
    ('WEB_HIDE_OVERTIME', '0'),
    ('DEFAULT_EMPLOYEE_REGION', '0'),
    ('DEPUTY_MUST_APPROVE', '0'),
    ('ZE_MODULE', '0'),
    ('HALF_DAYS_ALLOWED', '1'),
    ('LOOKBACK_LIMITED', '0'),
    ('LOOKBACK_MONTHS', '12');

-- ==== Zeiterfassung (ZE): Überstunden-Entnahmen und Monatsstände (Evrolor.Zeiterfassung.Logic.ZEBusinessFacade) ====

-- Zahlung oder Freizeitausgleich (AbstractZahlungAbfeiern), höchstens einer je Kalendereintrag (cal_entry_id leer: ohne);
-- typ: UberstundenEintragArt (Abfeiern, Auszahlen), kontotyp: UeberstundenkontoTyp, zeit_typ: EventTimeTypes, als Namen;
-- genehmiger: die ID des genehmigenden Benutzers
CREATE TABLE ze_ueberstunden_eintrag (
    id                    bigserial PRIMARY KEY,
    typ                   text NOT NULL,
    cal_entry_id          bigint UNIQUE REFERENCES calendar_entry (id),
    mitarbeiter_id        bigint NOT NULL REFERENCES app_user (id),
    kontotyp              text NOT NULL,
    tag                   date NOT NULL,
    stunden               interval NOT NULL,
    zeit_typ              text NOT NULL,
    temp_kontostand       interval NOT NULL DEFAULT '0',
    genehmigt             boolean NOT NULL DEFAULT false,
    genehmiger            text,
    genehmigt_am          timestamp,
    genehmigung_kommentar text
);

-- Der gespeicherte Überstundenstand (UeberstundenStandDesMitarbeiters) je Mitarbeiter, Monat (der Erste) und
-- Kontotyp; mit ihm ist der Monat dieses Kontotyps abgeschlossen
CREATE TABLE ze_ueberstunden_stand (
    mitarbeiter_id                  bigint NOT NULL REFERENCES app_user (id),
    monat                           date NOT NULL,
    kontotyp                        text NOT NULL,
    ueberstunden_stand              numeric NOT NULL,
    berechnungsverfahren_autopausen int NOT NULL DEFAULT 0,
    kommentar                       text,
    PRIMARY KEY (mitarbeiter_id, monat, kontotyp)
);
