-- Database schema of the reports program (PostgreSQL): the tables and functions that the program's
-- start, its settings, the company data, the version check and the employee login read.
-- Columns and types are those the code reads (int4 where DBHelper.GetIntVal reads, int2 where
-- GetInt16Val reads, boolean where GetBoolVal reads).

-- Program settings: one XML document (first row) and named parameters holding JSON values.
CREATE TABLE t_ustawienia (
    xml text
);

CREATE TABLE t_ustawieniaparametry (
    usp_symbol varchar PRIMARY KEY,
    usp_wartosc text
);

-- Database schema version; the newest row is the current version.
CREATE TABLE t_wersje (
    wer_major integer NOT NULL,
    wer_minor integer NOT NULL,
    wer_datainstalacji timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (wer_major, wer_minor)
);

-- UI texts: label -> JSON object of translations per language, for the listed module ids.
CREATE TABLE t_tlumaczenia (
    tlu_id serial PRIMARY KEY,
    tlu_etykieta varchar NOT NULL UNIQUE,
    tlu_tlumaczenia jsonb NOT NULL DEFAULT '{}',
    tlu_moduly integer[] NOT NULL DEFAULT '{}'
);

-- Companies and their (versioned) address data.
CREATE TABLE t_firmy (
    fir_id serial PRIMARY KEY,
    fir_nazwa varchar NOT NULL,
    fir_licencjadla varchar,
    fir_licencjobiorca boolean NOT NULL DEFAULT false,
    fir_typ integer NOT NULL DEFAULT 1,
    fir_aktywna boolean NOT NULL DEFAULT true,
    fir_iddanych integer
);

CREATE TABLE t_firmydane (
    daf_id serial PRIMARY KEY,
    daf_idfirmy integer NOT NULL REFERENCES t_firmy (fir_id),
    daf_nazwa varchar,
    daf_adres varchar,
    daf_numerbudynku varchar,
    daf_numerlokalu varchar,
    daf_kodpocztowy varchar,
    daf_miejscowosc varchar,
    daf_wojewodztwo varchar,
    daf_powiat varchar,
    daf_gmina varchar,
    daf_poczta varchar,
    daf_nip varchar,
    daf_regon varchar,
    daf_telefon varchar,
    daf_telefon2 varchar,
    daf_fax varchar,
    daf_email varchar,
    daf_www varchar,
    daf_rachunek varchar,
    daf_rachunek2 varchar,
    daf_rachunek3 varchar,
    daf_platnikvat boolean NOT NULL DEFAULT true,
    daf_oddzialnazwa varchar,
    daf_oddzialadres varchar,
    daf_oddzialkodpocztowy varchar,
    daf_oddzialmiejscowosc varchar,
    daf_oddzialtelefon varchar,
    daf_oddzialtelefon2 varchar,
    daf_oddzialfax varchar,
    daf_oddzialemail varchar,
    daf_oddzialwww varchar,
    daf_poladodatkowe text
);

-- Warehouses (joined to workstations) and workstations.
CREATE TABLE t_magazyny (
    mag_id serial PRIMARY KEY,
    mag_symbol varchar,
    mag_nazwa varchar NOT NULL
);

CREATE TABLE t_stanowiska (
    stn_id serial PRIMARY KEY,
    stn_identyfikator varchar,
    stn_nazwa varchar NOT NULL,
    stn_symbol varchar,
    stn_idmagazynu integer REFERENCES t_magazyny (mag_id),
    stn_idmodulu integer,
    stn_idzewnetrzne varchar,
    stn_iddostepnosci integer,
    stn_kontrola_iddomyslnegopunktukontroli integer,
    stn_kontrola_iddomyslnegopunktukontroli_wyjscie integer,
    stn_idstanowiskakontroli integer,
    stn_aktywne boolean NOT NULL DEFAULT true,
    stn_konfiguracja text,
    stn_idfirmy integer REFERENCES t_firmy (fir_id),
    stn_idwystawcy integer,
    stn_ustawienia text,
    stn_idpanelubocznego integer
);

-- Actions of each module (controller/action); akc_uprawnienie 1 = allowed to everyone,
-- 2 = granted per group (t_akcjeuprawnieniagrup) or per employee (t_akcjeuprawnienia).
CREATE TABLE t_akcje (
    akc_id serial PRIMARY KEY,
    akc_modul varchar NOT NULL,
    akc_kontroler varchar NOT NULL,
    akc_akcja varchar NOT NULL,
    akc_opis varchar,
    akc_xml text,
    akc_autoryzacja integer NOT NULL DEFAULT 0,
    akc_uprawnienie smallint NOT NULL DEFAULT 2,
    UNIQUE (akc_modul, akc_kontroler, akc_akcja)
);

-- Sign-in methods: 1 local (password hash in t_pracownicy), 2 LDAP, 3 Microsoft OAuth.
CREATE TABLE t_pracownicyautoryzacjetypy (
    pat_id integer PRIMARY KEY,
    pat_nazwa varchar NOT NULL,
    pat_opis varchar,
    pat_politykahasel boolean NOT NULL DEFAULT false,
    pat_ustawienia text
);

CREATE TABLE t_pracownicyautoryzacje (
    pau_id serial PRIMARY KEY,
    pau_nazwa varchar NOT NULL,
    pau_idtypu integer NOT NULL REFERENCES t_pracownicyautoryzacjetypy (pat_id),
    pau_ustawienia text,
    pau_aktywna boolean NOT NULL DEFAULT true,
    pau_podwojnaautoryzacja integer NOT NULL DEFAULT 0,
    pau_podwojnaautoryzacja_moduly integer[],
    pau_hasla_zmiana_liczba_dni integer NOT NULL DEFAULT 0,
    pau_hasla_minimalna_dlugosc integer NOT NULL DEFAULT 0,
    pau_hasla_wielkie_litery boolean NOT NULL DEFAULT false,
    pau_hasla_male_litery boolean NOT NULL DEFAULT false,
    pau_hasla_cyfry boolean NOT NULL DEFAULT false,
    pau_hasla_znaki_specjalne boolean NOT NULL DEFAULT false,
    pau_idszablonuresethasla integer
);

-- Employee groups and departments (message recipients, rights per group).
CREATE TABLE t_pracownicygrupy (
    prg_id serial PRIMARY KEY,
    prg_nazwa varchar NOT NULL
);

CREATE TABLE t_pracownicydzialy (
    prd_id serial PRIMARY KEY,
    prd_nazwa varchar NOT NULL
);

-- Employees; pra_haslo holds the md5 hex of the password, as the program computes it.
CREATE TABLE t_pracownicy (
    pra_id serial PRIMARY KEY,
    pra_identyfikator varchar,
    pra_symbol varchar,
    pra_imie varchar,
    pra_nazwisko varchar,
    pra_login varchar NOT NULL UNIQUE,
    pra_haslo varchar,
    pra_ostatniazmianahasla timestamp,
    pra_kasjer smallint NOT NULL DEFAULT 0,
    pra_aktywny smallint NOT NULL DEFAULT 1,
    pra_personel boolean NOT NULL DEFAULT false,
    pra_stanowisko varchar,
    pra_idgrupy integer,
    pra_idgrup integer[] NOT NULL DEFAULT '{}',
    pra_iddzialu integer REFERENCES t_pracownicydzialy (prd_id),
    pra_idzewnetrzne varchar,
    pra_nrkontabankowego varchar,
    pra_idzewnetrzneprowizje varchar,
    pra_idautoryzacji integer REFERENCES t_pracownicyautoryzacje (pau_id),
    pra_pulemiejsc integer[] NOT NULL DEFAULT '{}',
    pra_podwojna_autentykacja_klucz varchar,
    pra_wymagana_zmiana_hasla boolean NOT NULL DEFAULT false
);

CREATE TABLE t_akcjeuprawnieniagrup (
    aug_idakcji integer NOT NULL REFERENCES t_akcje (akc_id),
    aug_idgrupy integer NOT NULL REFERENCES t_pracownicygrupy (prg_id),
    aug_uprawnienie smallint NOT NULL DEFAULT 1,
    PRIMARY KEY (aug_idakcji, aug_idgrupy)
);

CREATE TABLE t_akcjeuprawnienia (
    aup_idakcji integer NOT NULL REFERENCES t_akcje (akc_id),
    aup_idpracownika integer NOT NULL REFERENCES t_pracownicy (pra_id),
    aup_uprawnienie smallint NOT NULL DEFAULT 1,
    PRIMARY KEY (aup_idakcji, aup_idpracownika)
);

-- Log of employees' actions (login, logout, printouts...).
CREATE TABLE t_logi (
    log_id serial PRIMARY KEY,
    log_data timestamp NOT NULL DEFAULT now(),
    log_idpracownika integer REFERENCES t_pracownicy (pra_id),
    log_idakcji integer REFERENCES t_akcje (akc_id),
    log_opis text
);

-- Internal messages and their recipients (one row per employee reached).
CREATE TABLE t_wiadomosciwewnetrznekategorie (
    wwk_id serial PRIMARY KEY,
    wwk_nazwa varchar NOT NULL
);

CREATE TABLE t_wiadomosciwewnetrzne (
    www_id serial PRIMARY KEY,
    www_idkategorii integer REFERENCES t_wiadomosciwewnetrznekategorie (wwk_id),
    www_idtypu integer NOT NULL DEFAULT 1,
    www_temat varchar,
    www_tresc text,
    www_datawprowadzenia timestamp NOT NULL DEFAULT now(),
    www_datawyslania timestamp,
    www_usunieta timestamp,
    www_idnadawcy integer REFERENCES t_pracownicy (pra_id),
    www_idpoprzedniej integer,
    www_liczbaadresatow integer NOT NULL DEFAULT 0,
    www_liczbaadresatowodczytano integer NOT NULL DEFAULT 0,
    www_adresacipracownicydo integer[] NOT NULL DEFAULT '{}',
    www_adresacipracownicydw integer[] NOT NULL DEFAULT '{}',
    www_adresacipracownicyudw integer[] NOT NULL DEFAULT '{}',
    www_adresacidzialydo integer[] NOT NULL DEFAULT '{}',
    www_adresacidzialydw integer[] NOT NULL DEFAULT '{}',
    www_adresacidzialyudw integer[] NOT NULL DEFAULT '{}',
    www_adresacigrupydo integer[] NOT NULL DEFAULT '{}',
    www_adresacigrupydw integer[] NOT NULL DEFAULT '{}',
    www_adresacigrupyudw integer[] NOT NULL DEFAULT '{}'
);

CREATE TABLE t_wiadomosciwewnetrzneadresaci (
    wwa_id serial PRIMARY KEY,
    wwa_idwiadomosci integer NOT NULL REFERENCES t_wiadomosciwewnetrzne (www_id),
    wwa_idpracownika integer NOT NULL REFERENCES t_pracownicy (pra_id),
    wwa_dataodczytania timestamp,
    UNIQUE (wwa_idwiadomosci, wwa_idpracownika)
);

-- Functions. The program reads OUT status (0 Ok, 1 Ok_Info: refused with a message for the user,
-- 2 Blad, 3 Ok_Alert: a warning the user may override) and OUT komunikat.

-- Adds an entry to the action log (called as a stored procedure; status is smallint there).
CREATE FUNCTION f_logi_dodaj(id_pracownika integer, id_akcji integer, opis varchar,
    OUT komunikat varchar, OUT status smallint) AS $$
BEGIN
    INSERT INTO t_logi (log_idpracownika, log_idakcji, log_opis) VALUES (id_pracownika, id_akcji, opis);
    komunikat := '';
    status := 0;
END;
$$ LANGUAGE plpgsql;

-- Sign-in of the active employee with that login, without a password: used as is after an outside
-- check (LDAP, Microsoft account) and by the local sign-in after its password check. Logs the login.
CREATE FUNCTION f_pracownicy_zaloguj_bezautoryzacji(id_akcji integer, login varchar,
    autentykacja_zewnetrzna_identyfikator varchar, id_stanowiska integer, id_modulu integer,
    wymus_logowanie boolean, OUT status integer, OUT komunikat varchar, OUT id integer) AS $$
BEGIN
    SELECT pra_id INTO id FROM t_pracownicy
        WHERE pra_login = f_pracownicy_zaloguj_bezautoryzacji.login AND pra_aktywny = 1;
    IF id IS NULL THEN
        id := 0;
        status := 1;
        komunikat := 'Brak aktywnego pracownika o tym loginie';
        RETURN;
    END IF;
    INSERT INTO t_logi (log_idpracownika, log_idakcji, log_opis)
        VALUES (id, id_akcji, 'Logowanie, moduł ' || coalesce(id_modulu::text, '')
            || coalesce(', stanowisko ' || id_stanowiska::text, '')
            || coalesce(', identyfikator ' || autentykacja_zewnetrzna_identyfikator, ''));
    status := 0;
    komunikat := '';
END;
$$ LANGUAGE plpgsql;

-- Local sign-in: the password hash must match, then as above.
CREATE FUNCTION f_pracownicy_zaloguj(id_akcji integer, login varchar, haslo varchar,
    id_stanowiska integer, id_modulu integer, wymus_logowanie boolean,
    OUT status integer, OUT komunikat varchar, OUT id integer) AS $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM t_pracownicy WHERE pra_login = f_pracownicy_zaloguj.login
            AND pra_haslo = f_pracownicy_zaloguj.haslo) THEN
        id := 0;
        status := 1;
        komunikat := 'Błędny login lub hasło';
        RETURN;
    END IF;
    SELECT z.status, z.komunikat, z.id INTO status, komunikat, id
        FROM f_pracownicy_zaloguj_bezautoryzacji(id_akcji, login, NULL, id_stanowiska, id_modulu, wymus_logowanie) z;
END;
$$ LANGUAGE plpgsql;

-- Logs the logout (module and workstation are given by every module but the reports program).
CREATE FUNCTION f_pracownicy_wyloguj(id_akcji integer, id_pracownika integer,
    id_modulu integer DEFAULT NULL, id_stanowiska integer DEFAULT NULL,
    OUT status integer, OUT komunikat varchar) AS $$
BEGIN
    INSERT INTO t_logi (log_idpracownika, log_idakcji, log_opis)
        VALUES (id_pracownika, id_akcji, 'Wylogowanie' || coalesce(', moduł ' || id_modulu::text, '')
            || coalesce(', stanowisko ' || id_stanowiska::text, ''));
    status := 0;
    komunikat := '';
END;
$$ LANGUAGE plpgsql;

-- Password change: the old hash must match; stores the new hash and the date of the change.
CREATE FUNCTION f_pracownicy_zmienhaslo(id_akcji integer, id_wykonawcy integer, id_pracownika integer,
    stare_haslo varchar, nowe_haslo varchar,
    OUT status integer, OUT komunikat varchar) AS $$
BEGIN
    UPDATE t_pracownicy SET pra_haslo = nowe_haslo, pra_ostatniazmianahasla = now(),
        pra_wymagana_zmiana_hasla = false
        WHERE pra_id = id_pracownika AND pra_haslo = stare_haslo;
    IF NOT FOUND THEN
        status := 1;
        komunikat := 'Błędne dotychczasowe hasło';
        RETURN;
    END IF;
    INSERT INTO t_logi (log_idpracownika, log_idakcji, log_opis)
        VALUES (id_wykonawcy, id_akcji, 'Zmiana hasła pracownika ' || id_pracownika::text);
    status := 0;
    komunikat := '';
END;
$$ LANGUAGE plpgsql;

-- reports
CREATE TABLE t_raportygrupy (
    rag_id serial PRIMARY KEY,
    rag_nazwa varchar(200) NOT NULL,
    rag_opis text,
    rag_opishtml text,
    rag_kolejnosc integer NOT NULL DEFAULT 0,
    rag_aktywna boolean NOT NULL DEFAULT true
);

-- rap_klasa: report class (KlasaRaportuBase subclass, full name or name relative to AlraRel.iKSORIS.Raporty.Raporty.Klasy.)
-- rap_wydruk: printout class (XR_BaseRaport subclass, name relative to AlraRel.iKSORIS.Raporty.Raporty.Wydruki. or unique class name)
CREATE TABLE t_raporty (
    rap_id serial PRIMARY KEY,
    rap_idgrupy integer NOT NULL REFERENCES t_raportygrupy(rag_id),
    rap_idakcji integer REFERENCES t_akcje(akc_id),
    rap_nazwa varchar(200) NOT NULL,
    rap_opis text,
    rap_opishtml text,
    rap_klasa varchar(300) NOT NULL,
    rap_wydruk varchar(300),
    rap_domyslnefiltry text[],
    rap_kolejnosc integer NOT NULL DEFAULT 0,
    rap_aktywny boolean NOT NULL DEFAULT true
);

-- last filters switched on, per report and employee
CREATE TABLE t_raportyfiltry (
    raf_id serial PRIMARY KEY,
    raf_idraportu integer NOT NULL REFERENCES t_raporty(rap_id),
    raf_idpracownika integer NOT NULL,
    raf_wlaczonefiltry text[],
    UNIQUE (raf_idraportu, raf_idpracownika)
);

CREATE TABLE t_raportyszablony (
    ras_id serial PRIMARY KEY,
    ras_idraportu integer NOT NULL REFERENCES t_raporty(rap_id),
    ras_idpracownika integer NOT NULL,
    ras_nazwa varchar(200) NOT NULL,
    ras_uwagi text,
    ras_publiczny boolean NOT NULL DEFAULT false,
    ras_ustawieniafiltrow text,
    ras_wlaczonefiltry text[],
    ras_datausuniecia timestamp
);

CREATE FUNCTION fr_raporty_filtryzapisz(p_idraportu integer, p_idpracownika integer, p_filtry text[],
    OUT status integer, OUT komunikat varchar, OUT id integer) AS $$
BEGIN
    INSERT INTO t_raportyfiltry (raf_idraportu, raf_idpracownika, raf_wlaczonefiltry)
    VALUES (p_idraportu, p_idpracownika, p_filtry)
    ON CONFLICT (raf_idraportu, raf_idpracownika) DO UPDATE SET raf_wlaczonefiltry = EXCLUDED.raf_wlaczonefiltry
    RETURNING raf_id INTO id;
    status := 0; komunikat := '';
END; $$ LANGUAGE plpgsql;

CREATE FUNCTION fr_raporty_domyslnefiltryzapisz(p_idraportu integer, p_filtry text[],
    OUT status integer, OUT komunikat varchar) AS $$
BEGIN
    UPDATE t_raporty SET rap_domyslnefiltry = p_filtry WHERE rap_id = p_idraportu;
    IF NOT FOUND THEN
        status := 2; komunikat := 'Nie znaleziono raportu';
        RETURN;
    END IF;
    status := 0; komunikat := '';
END; $$ LANGUAGE plpgsql;

CREATE FUNCTION fr_raporty_szablony_dodaj(p_idraportu integer, p_idpracownika integer, p_nazwa varchar, p_uwagi text,
    p_publiczny boolean, p_ustawieniafiltrow text, p_wlaczonefiltry text[],
    OUT status integer, OUT komunikat varchar, OUT id integer) AS $$
BEGIN
    INSERT INTO t_raportyszablony (ras_idraportu, ras_idpracownika, ras_nazwa, ras_uwagi, ras_publiczny, ras_ustawieniafiltrow, ras_wlaczonefiltry)
    VALUES (p_idraportu, p_idpracownika, p_nazwa, p_uwagi, COALESCE(p_publiczny, false), p_ustawieniafiltrow, p_wlaczonefiltry)
    RETURNING ras_id INTO id;
    status := 0; komunikat := '';
END; $$ LANGUAGE plpgsql;

-- only the owner edits or deletes a template
CREATE FUNCTION fr_raporty_szablony_edytuj(p_id integer, p_idpracownika integer, p_nazwa varchar, p_uwagi text,
    p_publiczny boolean, p_ustawieniafiltrow text, p_wlaczonefiltry text[],
    OUT status integer, OUT komunikat varchar) AS $$
BEGIN
    UPDATE t_raportyszablony SET ras_nazwa = p_nazwa, ras_uwagi = p_uwagi, ras_publiczny = COALESCE(p_publiczny, false),
        ras_ustawieniafiltrow = p_ustawieniafiltrow, ras_wlaczonefiltry = p_wlaczonefiltry
    WHERE ras_id = p_id AND ras_idpracownika = p_idpracownika AND ras_datausuniecia IS NULL;
    IF NOT FOUND THEN
        status := 2; komunikat := 'Nie znaleziono szablonu';
        RETURN;
    END IF;
    status := 0; komunikat := '';
END; $$ LANGUAGE plpgsql;

CREATE FUNCTION fr_raporty_szablony_usun(p_id integer, p_idpracownika integer,
    OUT status integer, OUT komunikat varchar) AS $$
BEGIN
    UPDATE t_raportyszablony SET ras_datausuniecia = now()
    WHERE ras_id = p_id AND ras_idpracownika = p_idpracownika AND ras_datausuniecia IS NULL;
    IF NOT FOUND THEN
        status := 2; komunikat := 'Nie znaleziono szablonu';
        RETURN;
    END IF;
    status := 0; komunikat := '';
END; $$ LANGUAGE plpgsql;

-- domain: t_kraje
-- Countries (contractor addresses); kra_domyslny first in lists, only kra_aktywny by default.
CREATE TABLE t_kraje (
    kra_id serial PRIMARY KEY,
    kra_nazwa varchar NOT NULL,
    kra_idzewnetrzne varchar,
    kra_maskakodupocztowego varchar,
    kra_nip_regex varchar[],
    kra_aktywny boolean NOT NULL DEFAULT true,
    kra_domyslny boolean NOT NULL DEFAULT false
);

-- domain: t_kontrahenci
-- Contractors; kon_iddanych points at the current row of t_kontrahencidane, kon_typ holds the
-- contractor types (5 organiser, 8 participant), kon_rodzaj 1 person, 2 company.
CREATE TABLE t_kontrahenci (
    kon_id serial PRIMARY KEY,
    kon_iddanych integer,
    kon_symbol varchar,
    kon_idzewnetrzne varchar,
    kon_typ integer[] NOT NULL DEFAULT '{}',
    kon_rodzaj integer NOT NULL DEFAULT 0,
    kon_idkategorii integer,
    kon_email varchar,
    kon_telefon varchar,
    kon_telefonkomorkowy varchar,
    kon_edokumenty boolean NOT NULL DEFAULT false,
    kon_sposobdodania integer,
    kon_idjezykakontaktu integer,
    kon_usuniety boolean NOT NULL DEFAULT false,
    kon_datautworzenia timestamp NOT NULL DEFAULT now(),
    kon_datamodyfikacji timestamp
);
ALTER TABLE t_kontrahenci ADD COLUMN IF NOT EXISTS kon_ograniczenieprzetwarzania timestamp;

-- domain: t_kontrahencidane
-- Versions of a contractor's data (documents keep the id of the version they were issued with);
-- kod_k* is the correspondence address, used when kod_adreskorespondencyjny.
CREATE TABLE t_kontrahencidane (
    kod_id serial PRIMARY KEY,
    kod_idkontrahenta integer REFERENCES t_kontrahenci (kon_id),
    kod_nazwa varchar,
    kod_imie varchar,
    kod_nazwisko varchar,
    kod_pesel varchar,
    kod_nip varchar,
    kod_numerdokumentu varchar,
    kod_adres varchar,
    kod_kod varchar,
    kod_miejscowosc varchar,
    kod_idkraju integer REFERENCES t_kraje (kra_id),
    kod_adreskorespondencyjny boolean NOT NULL DEFAULT false,
    kod_knazwa varchar,
    kod_kadres varchar,
    kod_kkod varchar,
    kod_kmiejscowosc varchar,
    kod_kidkraju integer REFERENCES t_kraje (kra_id)
);
-- ===== reports: cash, cinema, other and customer-card reports =====
-- Tables, views and functions read by the reports Kasa/Automat, Kasa/Fiskalny, Kasa/Kasowy (005 RKasowy),
-- Kina/Dystrybutorzy, Kina/PISF, Kina/ZAIKS, Inne/Prowizje, Inne/RejestrVAT, Inne/RejestrVAT2,
-- KartyKlienta/KartyPrzedplaconeSalda and KartyKlienta/Zestawienie (with the columns the program's lists for
-- their filters sort and select by). Amounts are gross (brutto) unless named.

-- Contractors (tables of the domain block above): contractor categories, and the date from which a
-- contractor's personal data may no longer be processed (printed masked).
CREATE TABLE IF NOT EXISTS t_kontrahencikategorie (
    kok_id serial PRIMARY KEY,
    kok_nazwa varchar NOT NULL,
    kok_domyslna boolean NOT NULL DEFAULT false
);

-- A contractor with its current data (the columns the listings' block below gives this view too).
CREATE OR REPLACE VIEW v_kontrahenci AS
    SELECT kon_id, kon_idkategorii, kon_email, kon_telefon, kon_usuniety, kod_id, kod_nazwa, kod_imie, kod_nazwisko, kod_adres, kod_kod,
           kod_miejscowosc, kod_idkraju, kod_nip
    FROM t_kontrahenci LEFT JOIN t_kontrahencidane ON kon_iddanych = kod_id;

-- Documents: types, subtypes, payment forms, VAT rates.
CREATE TABLE IF NOT EXISTS t_dokumentytypy (
    dot_id integer PRIMARY KEY,
    dot_nazwa varchar NOT NULL,
    dot_skrot varchar
);

CREATE TABLE IF NOT EXISTS t_dokumentypodtypy (
    dpt_id integer PRIMARY KEY,
    dpt_idtypudokumentu integer REFERENCES t_dokumentytypy (dot_id),
    dpt_nazwa varchar NOT NULL,
    dpt_skrot varchar,
    dpt_nazwanadokumencie varchar
);

-- dof_czygotowka: a cash payment, counted in the cash-desk balance.
CREATE TABLE IF NOT EXISTS t_dokumentyformyplatnosci (
    dof_id serial PRIMARY KEY,
    dof_nazwa varchar NOT NULL,
    dof_czygotowka boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS t_stawkivat (
    sta_id serial PRIMARY KEY,
    sta_nazwa varchar NOT NULL,
    sta_wartosc integer NOT NULL DEFAULT 0
);

-- Cash-desk sessions: opened on a workstation by a cashier, with the cash held at the opening.
CREATE TABLE IF NOT EXISTS t_kasy (
    kas_id serial PRIMARY KEY,
    kas_idstanowiska integer REFERENCES t_stanowiska (stn_id),
    kas_idpracownika integer REFERENCES t_pracownicy (pra_id),
    kas_dataotwarcia timestamp NOT NULL DEFAULT now(),
    kas_datazamkniecia timestamp,
    kas_stanpoczatkowy numeric NOT NULL DEFAULT 0,
    kas_stankoncowy numeric
);

-- Documents. dok_wartoscbrutto: gross value; dok_bilans: money taken in (negative: paid out);
-- dok_status 0..4 live states; a paragon that returns goods points at the returned one through
-- dok_idostatniegodokumentusprzedazy (dok_zwrocony set on the returned one), and so does a correcting invoice.
CREATE TABLE IF NOT EXISTS t_dokumenty (
    dok_id serial PRIMARY KEY,
    dok_numerpelny varchar,
    dok_idtypudokumentu integer NOT NULL REFERENCES t_dokumentytypy (dot_id),
    dok_idpodtypu integer,
    dok_idformyplatnosci integer REFERENCES t_dokumentyformyplatnosci (dof_id),
    dok_idpracownika integer REFERENCES t_pracownicy (pra_id),
    dok_idstanowiska integer REFERENCES t_stanowiska (stn_id),
    dok_idkasy integer REFERENCES t_kasy (kas_id),
    dok_iddanychkontrahenta integer REFERENCES t_kontrahencidane (kod_id),
    dok_iddanychsprzedawcy integer REFERENCES t_firmydane (daf_id),
    dok_datawystawienia date NOT NULL DEFAULT current_date,
    dok_datasprzedazy date,
    dok_dataobowiazkupodatkowego date,
    dok_datautworzenia timestamp NOT NULL DEFAULT now(),
    dok_status integer NOT NULL DEFAULT 0,
    dok_anulowany boolean NOT NULL DEFAULT false,
    dok_zwrocony boolean NOT NULL DEFAULT false,
    dok_idostatniegodokumentusprzedazy integer,
    dok_iddokumentusprzedazy integer,
    dok_idtypuzwrotu integer,
    dok_wartoscbrutto numeric NOT NULL DEFAULT 0,
    dok_bilans numeric NOT NULL DEFAULT 0,
    dok_uwagi text
);

-- Price-list positions (the distributor's price of a ticket).
CREATE TABLE IF NOT EXISTS t_cennikipozycje (
    cpo_id serial PRIMARY KEY,
    cpo_nazwa varchar,
    cpo_cenadystrybutor numeric
);

-- Voucher series.
CREATE TABLE IF NOT EXISTS t_bonyserie (
    bos_id serial PRIMARY KEY,
    bos_nazwa varchar NOT NULL
);

-- Document lines. dop_typ: 1 ticket, 2 goods, 4 pass, 5 voucher, 7 voucher pack, 9 subscription ticket;
-- dop_ilosc sold, dop_zwrot returned of it; dop_wartosc*: the line's values.
CREATE TABLE IF NOT EXISTS t_dokumentypozycje (
    dop_id serial PRIMARY KEY,
    dop_iddokumentu integer NOT NULL REFERENCES t_dokumenty (dok_id),
    dop_typ smallint NOT NULL DEFAULT 2,
    dop_nazwa varchar,
    dop_ilosc numeric NOT NULL DEFAULT 1,
    dop_zwrot numeric NOT NULL DEFAULT 0,
    dop_cenabrutto numeric NOT NULL DEFAULT 0,
    dop_wartoscbrutto numeric,
    dop_wartoscnetto numeric,
    dop_wartoscvat numeric,
    dop_idstawkivat integer REFERENCES t_stawkivat (sta_id),
    dop_idpozycjicennika integer REFERENCES t_cennikipozycje (cpo_id),
    dop_idseriibonu integer REFERENCES t_bonyserie (bos_id)
);

-- Payments (KP/KW and others) and the documents they pay.
CREATE TABLE IF NOT EXISTS t_splaty (
    spl_id serial PRIMARY KEY,
    spl_numerpelny varchar,
    spl_idtypudokumentu integer,
    spl_data timestamp NOT NULL DEFAULT now(),
    spl_idformyplatnosci integer REFERENCES t_dokumentyformyplatnosci (dof_id),
    spl_idpracownika integer REFERENCES t_pracownicy (pra_id),
    spl_idstanowiska integer,
    spl_idkasy integer,
    spl_idkontabankowego integer,
    spl_kwota numeric NOT NULL DEFAULT 0,
    spl_anulowana boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS t_dokumentysplaty (
    dos_id serial PRIMARY KEY,
    dos_iddokumentu integer NOT NULL REFERENCES t_dokumenty (dok_id),
    dos_idsplaty integer NOT NULL REFERENCES t_splaty (spl_id),
    dos_kwota numeric NOT NULL DEFAULT 0
);

-- Events (films), venues, event groups, topics, languages, locations and their dates (terminy).
CREATE TABLE IF NOT EXISTS t_wydarzenia (
    wyd_id serial PRIMARY KEY,
    wyd_nazwa varchar NOT NULL,
    wyd_archiwum boolean NOT NULL DEFAULT false,
    wyd_kolejnosc integer NOT NULL DEFAULT 0,
    wyd_tytuloryginalny varchar,
    wyd_krajprodukcji varchar,
    wyd_producent varchar,
    wyd_rokprodukcji integer,
    wyd_czastrwania integer
);

CREATE TABLE IF NOT EXISTS t_lokalizacje (
    lok_id serial PRIMARY KEY,
    lok_nazwa varchar NOT NULL,
    lok_kolejnosc integer NOT NULL DEFAULT 0,
    lok_aktywna boolean NOT NULL DEFAULT true
);

CREATE TABLE IF NOT EXISTS t_obiekty (
    obi_id serial PRIMARY KEY,
    obi_nazwa varchar NOT NULL,
    obi_archiwum boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS t_wydarzeniagrupy (
    wyg_id serial PRIMARY KEY,
    wyg_nazwa varchar NOT NULL,
    wyg_archiwum boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS t_tematywydarzen (
    twd_id serial PRIMARY KEY,
    twd_nazwa varchar NOT NULL,
    twd_idkategorii integer,
    twd_kolejnosc integer NOT NULL DEFAULT 0,
    twd_archiwum boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS t_jezyki (
    jez_id serial PRIMARY KEY,
    jez_nazwa varchar NOT NULL
);

CREATE TABLE IF NOT EXISTS t_terminy (
    ter_id serial PRIMARY KEY,
    ter_idwydarzenia integer NOT NULL REFERENCES t_wydarzenia (wyd_id),
    ter_idobiektu integer NOT NULL REFERENCES t_obiekty (obi_id),
    ter_idgrupywydarzen integer REFERENCES t_wydarzeniagrupy (wyg_id),
    ter_idlokalizacji integer REFERENCES t_lokalizacje (lok_id),
    ter_idtematuwydarzenia integer REFERENCES t_tematywydarzen (twd_id),
    ter_idjezyka integer REFERENCES t_jezyki (jez_id),
    ter_idstatusu integer,
    ter_status integer NOT NULL DEFAULT 1,
    ter_od timestamp NOT NULL,
    ter_do timestamp
);

-- Organisers (distributors) of a date.
CREATE TABLE IF NOT EXISTS t_terminyorganizatorzy (
    tor_id serial PRIMARY KEY,
    tor_idterminu integer NOT NULL REFERENCES t_terminy (ter_id),
    tor_idorganizatora integer NOT NULL REFERENCES t_kontrahenci (kon_id)
);

CREATE TABLE IF NOT EXISTS t_rezerwacje (
    rez_id serial PRIMARY KEY,
    rez_idklientarezerwujacego integer REFERENCES t_kontrahenci (kon_id),
    rez_idpracownika integer REFERENCES t_pracownicy (pra_id),
    rez_datawprowadzenia timestamp NOT NULL DEFAULT now()
);

-- Ticket lines: per document line, the date and reservation, tickets sold and returned.
CREATE TABLE IF NOT EXISTS t_dokumentypozycjebilety (
    dpb_id serial PRIMARY KEY,
    dpb_idpozycjidokumentu integer NOT NULL REFERENCES t_dokumentypozycje (dop_id),
    dpb_idterminu integer REFERENCES t_terminy (ter_id),
    dpb_idrezerwacji integer REFERENCES t_rezerwacje (rez_id),
    dpb_iloscsprzedanych numeric NOT NULL DEFAULT 0,
    dpb_ilosczwroconych numeric NOT NULL DEFAULT 0
);

-- Staff assigned to a date (guides); pzl_prowizjaprocent: the employee's commission on the date's
-- reservations, in percent of their ticket takings.
CREATE TABLE IF NOT EXISTS t_pracownicyzlecenia (
    pzl_id serial PRIMARY KEY,
    pzl_idterminu integer NOT NULL REFERENCES t_terminy (ter_id),
    pzl_idpracownika integer NOT NULL REFERENCES t_pracownicy (pra_id),
    pzl_usuniety boolean NOT NULL DEFAULT false
);
ALTER TABLE t_pracownicyzlecenia ADD COLUMN IF NOT EXISTS pzl_prowizjaprocent numeric NOT NULL DEFAULT 0;

-- Customer cards, their categories, statuses and history. kkh_operacja: 8 deposit, 9 withdrawal,
-- 10 payment, 11 refund, 14 manual entry; kkh_kwota signed (the balance is the sum).
CREATE TABLE IF NOT EXISTS t_kartyklientakategorie (
    kkk_id serial PRIMARY KEY,
    kkk_nazwa varchar NOT NULL,
    kkk_aktywna boolean NOT NULL DEFAULT true
);

CREATE TABLE IF NOT EXISTS t_kartyklientastatusy (
    kks_id serial PRIMARY KEY,
    kks_nazwa varchar NOT NULL,
    kks_kolejnosc integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS t_kartyklienta (
    kkl_id serial PRIMARY KEY,
    kkl_numersearch varchar NOT NULL,
    kkl_idkategorii integer NOT NULL REFERENCES t_kartyklientakategorie (kkk_id),
    kkl_idstatusu integer NOT NULL REFERENCES t_kartyklientastatusy (kks_id),
    kkl_idkontrahenta integer REFERENCES t_kontrahenci (kon_id),
    kkl_aktywna boolean NOT NULL DEFAULT true,
    kkl_datawprowadzenia timestamp NOT NULL DEFAULT now(),
    kkl_dataaktywacji timestamp,
    kkl_waznaod timestamp,
    kkl_waznado timestamp,
    kkl_stanpunktow integer NOT NULL DEFAULT 0,
    kkl_saldo numeric NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS t_kartyklientahistoria (
    kkh_id serial PRIMARY KEY,
    kkh_idkarty integer NOT NULL REFERENCES t_kartyklienta (kkl_id),
    kkh_operacja integer NOT NULL,
    kkh_kwota numeric,
    kkh_datawprowadzenia timestamp NOT NULL DEFAULT now()
);

-- Top-up categories of customer cards (each with its VAT rate) and the amounts offered in them.
CREATE TABLE IF NOT EXISTS t_kartyklientakategoriezasilen (
    kza_id serial PRIMARY KEY,
    kza_nazwa varchar NOT NULL,
    kza_idstawkivat integer NOT NULL REFERENCES t_stawkivat (sta_id)
);

CREATE TABLE IF NOT EXISTS t_kartyklientakategoriezasilenkwoty (
    kzo_id serial PRIMARY KEY,
    kzo_idkategorii integer NOT NULL REFERENCES t_kartyklientakategoriezasilen (kza_id),
    kzo_nazwa varchar NOT NULL,
    kzo_kolejnosc integer NOT NULL DEFAULT 0,
    kzo_terminwaznosci timestamp
);

-- Gross, net and VAT of each document per VAT rate: the sums of its lines' values (the columns the
-- listings' block below gives this view too, then the rate's value and name).
CREATE OR REPLACE VIEW v_dokumentystawkivat AS
    SELECT dop_iddokumentu, dop_idstawkivat AS sta_id, SUM(dop_wartoscbrutto) AS wartoscbrutto, SUM(dop_wartoscnetto) AS wartoscnetto,
           SUM(dop_wartoscvat) AS wartoscvat, sta_wartosc, sta_nazwa
    FROM t_dokumentypozycje LEFT JOIN t_stawkivat ON dop_idstawkivat = sta_id
    GROUP BY dop_iddokumentu, dop_idstawkivat, sta_wartosc, sta_nazwa;

-- A card number as a number, for sorting: its digits (the first 18), or NULL without any.
CREATE OR REPLACE FUNCTION f_string_tobigint(s varchar) RETURNS bigint AS $$
    SELECT NULLIF(left(regexp_replace(s, '\D', '', 'g'), 18), '')::bigint;
$$ LANGUAGE sql IMMUTABLE;

-- ----- cash report (005 RKasowy and its sections, reports Kasa/Kasowy and Kasa/Automat) -----
-- Each section has a function for one cashier and/or workstation (NULL: any) and a "grupowy" one
-- for a list of cashiers (NULL: all); both return the same row type, computed by the "grupowy" one
-- (its last argument, the workstation, is given by the single one only).

-- The live (not cancelled) documents of the cash report's types issued in the period by the cashiers
-- (NULL: any) on the workstation (NULL: any).
CREATE OR REPLACE FUNCTION fr_kasowy_dokumenty(p_pracownicy integer[], p_idstanowiska integer, p_od date, p_do date)
RETURNS SETOF t_dokumenty AS $$
    SELECT * FROM t_dokumenty
    WHERE NOT dok_anulowany
      AND dok_idtypudokumentu IN (1,2,3,7,8,18,19,20,21,22,23,25,26,27,28,29)
      AND dok_datawystawienia BETWEEN p_od AND p_do
      AND (p_pracownicy IS NULL OR dok_idpracownika = ANY (p_pracownicy))
      AND (p_idstanowiska IS NULL OR dok_idstanowiska = p_idstanowiska);
$$ LANGUAGE sql STABLE;

-- An id as a one-element list, as the functions taking lists of ids want it (NULL stays NULL: any).
CREATE OR REPLACE FUNCTION fr_idjakolista(p_id integer) RETURNS integer[] AS $$
    SELECT CASE WHEN p_id IS NULL THEN NULL ELSE ARRAY[p_id] END;
$$ LANGUAGE sql IMMUTABLE;

-- Cash settlement per day of the cash-desk sessions opened in the period: the cash at the opening,
-- cash taken in and paid out by their documents (payment forms marked as cash), the resulting cash,
-- and the value of the fiscal documents (paragons and invoices). status 0: a row of data.
CREATE TYPE tr_kasowy_kasy AS (data date, stanpoprzedni numeric, wplywy numeric, zwroty numeric,
    stankoncowy numeric, stan_fiskalny numeric, status integer, komunikat varchar);

CREATE OR REPLACE FUNCTION fr_kasowy_grupowy_kasy(p_od date, p_do date, p_kasjerzy integer[], p_idstanowiska integer DEFAULT NULL)
RETURNS SETOF tr_kasowy_kasy AS $$
    SELECT k.data, k.stanpoprzedni, k.wplywy, k.zwroty, k.stanpoprzedni + k.wplywy - k.zwroty, k.fiskalny, 0, ''::varchar
    FROM (
        SELECT date(kas_dataotwarcia) AS data, SUM(kas_stanpoczatkowy) AS stanpoprzedni,
            COALESCE(SUM(d.wplywy), 0) AS wplywy, COALESCE(SUM(d.zwroty), 0) AS zwroty,
            COALESCE(SUM(d.fiskalny), 0) AS fiskalny
        FROM t_kasy
        LEFT JOIN (
            SELECT dok_idkasy,
                SUM(CASE WHEN dof_czygotowka AND dok_bilans > 0 THEN dok_bilans ELSE 0 END) AS wplywy,
                SUM(CASE WHEN dof_czygotowka AND dok_bilans < 0 THEN -dok_bilans ELSE 0 END) AS zwroty,
                SUM(CASE WHEN dok_idtypudokumentu IN (1,2) AND dok_status IN (0,1,2,4) THEN dok_wartoscbrutto ELSE 0 END) AS fiskalny
            FROM t_dokumenty LEFT JOIN t_dokumentyformyplatnosci ON dok_idformyplatnosci = dof_id
            WHERE NOT dok_anulowany
            GROUP BY dok_idkasy
        ) d ON d.dok_idkasy = kas_id
        WHERE date(kas_dataotwarcia) BETWEEN p_od AND p_do
          AND (p_kasjerzy IS NULL OR kas_idpracownika = ANY (p_kasjerzy))
          AND (p_idstanowiska IS NULL OR kas_idstanowiska = p_idstanowiska)
        GROUP BY date(kas_dataotwarcia)
    ) k
    ORDER BY k.data;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION fr_kasowy_kasy(p_idpracownika integer, p_idstanowiska integer, p_od date, p_do date)
RETURNS SETOF tr_kasowy_kasy AS $$
    SELECT * FROM fr_kasowy_grupowy_kasy(p_od, p_do, fr_idjakolista(p_idpracownika), p_idstanowiska);
$$ LANGUAGE sql STABLE;

-- Gross value of the documents per payment form and document type.
CREATE TYPE tr_kasowy_sposobyplatnosci AS (nazwa_formyplatnosci varchar, nazwa_typudokumentu varchar, wartosc numeric);

CREATE OR REPLACE FUNCTION fr_kasowy_grupowy_sposobyplatnosci(p_od date, p_do date, p_kasjerzy integer[], p_idstanowiska integer DEFAULT NULL)
RETURNS SETOF tr_kasowy_sposobyplatnosci AS $$
    SELECT dof_nazwa, dot_nazwa, SUM(dok_wartoscbrutto)
    FROM fr_kasowy_dokumenty(p_kasjerzy, p_idstanowiska, p_od, p_do)
        INNER JOIN t_dokumentyformyplatnosci ON dok_idformyplatnosci = dof_id
        INNER JOIN t_dokumentytypy ON dok_idtypudokumentu = dot_id
    GROUP BY dof_nazwa, dot_nazwa
    ORDER BY dof_nazwa, dot_nazwa;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION fr_kasowy_sposobyplatnosci(p_idpracownika integer, p_idstanowiska integer, p_od date, p_do date)
RETURNS SETOF tr_kasowy_sposobyplatnosci AS $$
    SELECT * FROM fr_kasowy_grupowy_sposobyplatnosci(p_od, p_do, fr_idjakolista(p_idpracownika), p_idstanowiska);
$$ LANGUAGE sql STABLE;

-- Sales structure per document type: value and quantity sold and returned of tickets (line type 1),
-- goods (2), passes (4), vouchers (5, 7) and subscription tickets (9).
CREATE TYPE tr_kasowy_strukturasprzedazy AS (typdokumentu varchar,
    bilety_sprzedaz_wartosc numeric, bilety_sprzedaz_ilosc numeric, bilety_zwrot_wartosc numeric, bilety_zwrot_ilosc numeric,
    towary_sprzedaz_wartosc numeric, towary_sprzedaz_ilosc numeric, towary_zwrot_wartosc numeric, towary_zwrot_ilosc numeric,
    karnety_sprzedaz_wartosc numeric, karnety_sprzedaz_ilosc numeric, karnety_zwrot_wartosc numeric, karnety_zwrot_ilosc numeric,
    vouchery_sprzedaz_wartosc numeric, vouchery_sprzedaz_ilosc numeric, vouchery_zwrot_wartosc numeric, vouchery_zwrot_ilosc numeric,
    abonamenty_sprzedaz_wartosc numeric, abonamenty_sprzedaz_ilosc numeric, abonamenty_zwrot_wartosc numeric, abonamenty_zwrot_ilosc numeric);

CREATE OR REPLACE FUNCTION fr_kasowy_grupowy_strukturasprzedazy(p_od date, p_do date, p_kasjerzy integer[], p_idstanowiska integer DEFAULT NULL)
RETURNS SETOF tr_kasowy_strukturasprzedazy AS $$
    SELECT dot_nazwa,
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dop_typ = 1), 0), COALESCE(SUM(dop_ilosc) FILTER (WHERE dop_typ = 1), 0),
        COALESCE(SUM(dop_zwrot * dop_cenabrutto) FILTER (WHERE dop_typ = 1), 0), COALESCE(SUM(dop_zwrot) FILTER (WHERE dop_typ = 1), 0),
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dop_typ = 2), 0), COALESCE(SUM(dop_ilosc) FILTER (WHERE dop_typ = 2), 0),
        COALESCE(SUM(dop_zwrot * dop_cenabrutto) FILTER (WHERE dop_typ = 2), 0), COALESCE(SUM(dop_zwrot) FILTER (WHERE dop_typ = 2), 0),
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dop_typ = 4), 0), COALESCE(SUM(dop_ilosc) FILTER (WHERE dop_typ = 4), 0),
        COALESCE(SUM(dop_zwrot * dop_cenabrutto) FILTER (WHERE dop_typ = 4), 0), COALESCE(SUM(dop_zwrot) FILTER (WHERE dop_typ = 4), 0),
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dop_typ IN (5,7)), 0), COALESCE(SUM(dop_ilosc) FILTER (WHERE dop_typ IN (5,7)), 0),
        COALESCE(SUM(dop_zwrot * dop_cenabrutto) FILTER (WHERE dop_typ IN (5,7)), 0), COALESCE(SUM(dop_zwrot) FILTER (WHERE dop_typ IN (5,7)), 0),
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dop_typ = 9), 0), COALESCE(SUM(dop_ilosc) FILTER (WHERE dop_typ = 9), 0),
        COALESCE(SUM(dop_zwrot * dop_cenabrutto) FILTER (WHERE dop_typ = 9), 0), COALESCE(SUM(dop_zwrot) FILTER (WHERE dop_typ = 9), 0)
    FROM fr_kasowy_dokumenty(p_kasjerzy, p_idstanowiska, p_od, p_do)
        INNER JOIN t_dokumentytypy ON dok_idtypudokumentu = dot_id
        INNER JOIN t_dokumentypozycje ON dop_iddokumentu = dok_id
    GROUP BY dot_id, dot_nazwa
    ORDER BY dot_id;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION fr_kasowy_strukturasprzedazy(p_idpracownika integer, p_idstanowiska integer, p_od date, p_do date)
RETURNS SETOF tr_kasowy_strukturasprzedazy AS $$
    SELECT * FROM fr_kasowy_grupowy_strukturasprzedazy(p_od, p_do, fr_idjakolista(p_idpracownika), p_idstanowiska);
$$ LANGUAGE sql STABLE;

-- Cash documents (cashier's deposits 7 and withdrawals 8): the money moved (withdrawals negative).
CREATE TYPE tr_kasowy_dokumentykasowe AS (datadokumentu date, nazwadokumentu varchar, skrotdokumentu varchar,
    numerpelny varchar, kwota numeric, nazwakontrahenta varchar, uwagi text);

CREATE OR REPLACE FUNCTION fr_kasowy_grupowy_dokumentykasowe(p_od date, p_do date, p_kasjerzy integer[], p_idstanowiska integer DEFAULT NULL)
RETURNS SETOF tr_kasowy_dokumentykasowe AS $$
    SELECT dok_datawystawienia, dot_nazwa, dot_skrot, dok_numerpelny, dok_bilans, kod_nazwa, COALESCE(dok_uwagi, '')
    FROM fr_kasowy_dokumenty(p_kasjerzy, p_idstanowiska, p_od, p_do)
        INNER JOIN t_dokumentytypy ON dok_idtypudokumentu = dot_id
        LEFT JOIN t_kontrahencidane ON dok_iddanychkontrahenta = kod_id
    WHERE dok_idtypudokumentu IN (7, 8)
    ORDER BY dok_datautworzenia, dok_id;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION fr_kasowy_dokumentykasowe(p_idpracownika integer, p_idstanowiska integer, p_od date, p_do date)
RETURNS SETOF tr_kasowy_dokumentykasowe AS $$
    SELECT * FROM fr_kasowy_grupowy_dokumentykasowe(p_od, p_do, fr_idjakolista(p_idpracownika), p_idstanowiska);
$$ LANGUAGE sql STABLE;

-- KP/KW payments (payment document types 7, 8) taken by the cashiers in the period, per document paid.
CREATE TYPE tr_kasowy_kpkw AS (data timestamp, numer_splaty varchar, numer_dokumentu varchar, data_dokumentu date,
    nazwa_formy_platnosci varchar, kwota numeric);

CREATE OR REPLACE FUNCTION fr_kasowy_grupowy_kpkw(p_od date, p_do date, p_kasjerzy integer[])
RETURNS SETOF tr_kasowy_kpkw AS $$
    SELECT spl_data, spl_numerpelny, dok_numerpelny, dok_datawystawienia, dof_nazwa, dos_kwota
    FROM t_splaty
        INNER JOIN t_dokumentysplaty ON dos_idsplaty = spl_id
        INNER JOIN t_dokumenty ON dos_iddokumentu = dok_id
        LEFT JOIN t_dokumentyformyplatnosci ON spl_idformyplatnosci = dof_id
    WHERE NOT spl_anulowana AND spl_idtypudokumentu IN (7, 8)
      AND date(spl_data) BETWEEN p_od AND p_do
      AND (p_kasjerzy IS NULL OR spl_idpracownika = ANY (p_kasjerzy))
    ORDER BY spl_data, spl_id;
$$ LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION fr_kasowy_kpkw(p_idpracownika integer, p_od date, p_do date)
RETURNS SETOF tr_kasowy_kpkw AS $$
    SELECT * FROM fr_kasowy_grupowy_kpkw(p_od, p_do, fr_idjakolista(p_idpracownika));
$$ LANGUAGE sql STABLE;

-- Vouchers per series: sold and returned on paragons and invoices, redeemed (18) and redemptions
-- corrected (19): value and quantity.
CREATE OR REPLACE FUNCTION fr_kasowy_vouchery(p_idpracownika integer, p_idstanowiska integer, p_od date, p_do date)
RETURNS TABLE (nazwa varchar, sprzedaz_wartosc numeric, sprzedaz_ilosc numeric, zwroty_wartosc numeric, zwroty_ilosc numeric,
    realizacja_wartosc numeric, realizacja_ilosc numeric, korekta_wartosc numeric, korekta_ilosc numeric) AS $$
    SELECT bos_nazwa,
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dok_idtypudokumentu IN (1,2)), 0),
        COALESCE(SUM(dop_ilosc) FILTER (WHERE dok_idtypudokumentu IN (1,2)), 0),
        COALESCE(SUM(dop_zwrot * dop_cenabrutto) FILTER (WHERE dok_idtypudokumentu IN (1,2)), 0),
        COALESCE(SUM(dop_zwrot) FILTER (WHERE dok_idtypudokumentu IN (1,2)), 0),
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dok_idtypudokumentu = 18), 0),
        COALESCE(SUM(dop_ilosc) FILTER (WHERE dok_idtypudokumentu = 18), 0),
        COALESCE(SUM(dop_ilosc * dop_cenabrutto) FILTER (WHERE dok_idtypudokumentu = 19), 0),
        COALESCE(SUM(dop_ilosc) FILTER (WHERE dok_idtypudokumentu = 19), 0)
    FROM fr_kasowy_dokumenty(fr_idjakolista(p_idpracownika), p_idstanowiska, p_od, p_do)
        INNER JOIN t_dokumentypozycje ON dop_iddokumentu = dok_id
        INNER JOIN t_bonyserie ON dop_idseriibonu = bos_id
    GROUP BY bos_id, bos_nazwa
    ORDER BY bos_nazwa;
$$ LANGUAGE sql STABLE;

-- Cash taken by the cashiers (NULL: all) on the workstations (NULL: all) per document line, or summed
-- per day, type and line (p_sumowanie = 1); tickets (line type 1) and goods (2) fold into one line
-- each when their grouping is 1.
CREATE OR REPLACE FUNCTION fr_gotowka_kpkw(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_grupowaniebiletow integer, p_grupowanietowarow integer, p_sumowanie integer)
RETURNS TABLE (data date, typ varchar, pozycja varchar, wartosc_brutto numeric, ilosc numeric) AS $$
    SELECT l.data, l.typ, l.pozycja, SUM(l.wartosc), SUM(l.ilosc)
    FROM (
        SELECT dok_datawystawienia AS data, dot_nazwa AS typ,
            CASE WHEN COALESCE(p_sumowanie, 0) = 1 THEN 0 ELSE dok_id END AS iddokumentu,
            (CASE WHEN COALESCE(p_sumowanie, 0) = 1 THEN '' ELSE dok_numerpelny || ': ' END
             || CASE WHEN dop_typ = 1 AND p_grupowaniebiletow = 1 THEN 'Bilety'
                     WHEN dop_typ = 2 AND p_grupowanietowarow = 1 THEN 'Towary'
                     ELSE dop_nazwa END)::varchar AS pozycja,
            (dop_ilosc - dop_zwrot) * dop_cenabrutto AS wartosc, dop_ilosc - dop_zwrot AS ilosc
        FROM t_dokumenty
            INNER JOIN t_dokumentyformyplatnosci ON dok_idformyplatnosci = dof_id
            INNER JOIN t_dokumentytypy ON dok_idtypudokumentu = dot_id
            INNER JOIN t_dokumentypozycje ON dop_iddokumentu = dok_id
        WHERE NOT dok_anulowany AND dof_czygotowka
          AND dok_datawystawienia BETWEEN p_od AND p_do
          AND (p_pracownicy IS NULL OR dok_idpracownika = ANY (p_pracownicy))
          AND (p_stanowiska IS NULL OR dok_idstanowiska = ANY (p_stanowiska))
    ) l
    GROUP BY l.data, l.typ, l.iddokumentu, l.pozycja
    ORDER BY l.data, l.iddokumentu, l.typ, l.pozycja;
$$ LANGUAGE sql STABLE;

-- Paragon and invoice returns (fr_zwroty_paragony, fr_zwroty_faktury): the functions of the returns
-- listing (block "reports: 12" below), which the cash report shares.

-- ----- VAT register (Inne/RejestrVAT2): the rows of Inne/RejestrVAT for the same choices -----
-- Invoices (2), correcting invoices (3) and paragon corrections (20) per VAT rate; paragon returns
-- (the new paragon's returned lines, negated); paragons (1) summed per workstation and rate (net
-- rounded per day). Dates: p_typdaty 1 (or NULL) issue, 2 sale, 3 tax point. NULL lists: any;
-- p_idkontabankowego: only documents paid into that bank account; p_firmy: sellers.
CREATE OR REPLACE FUNCTION fr_rejestrvat(p_od date, p_do date, p_typdaty integer, p_pracownicy integer[],
    p_stanowiska integer[], p_typydokumentow integer[], p_formyplatnosci integer[], p_idkontabankowego integer,
    p_firmy integer[] DEFAULT NULL)
RETURNS TABLE (numer varchar, datasprzedazy date, datawystawienia date, dataobowiazkupodatkowego date, nip varchar,
    nazwa varchar, stawkawartosc integer, stawkanazwa varchar, wartoscbrutto numeric, wartoscvat numeric, wartoscnetto numeric) AS $$
    WITH dokumenty AS (
        SELECT t_dokumenty.*, daf_idfirmy,
            CASE COALESCE(p_typdaty, 1) WHEN 2 THEN dok_datasprzedazy WHEN 3 THEN dok_dataobowiazkupodatkowego
                ELSE dok_datawystawienia END AS datarejestru
        FROM t_dokumenty INNER JOIN t_firmydane ON dok_iddanychsprzedawcy = daf_id
        WHERE NOT dok_anulowany
          AND (p_pracownicy IS NULL OR COALESCE(dok_idpracownika, -1) = ANY (p_pracownicy))
          AND (p_stanowiska IS NULL OR COALESCE(dok_idstanowiska, -1) = ANY (p_stanowiska))
          AND (p_typydokumentow IS NULL OR dok_idtypudokumentu = ANY (p_typydokumentow))
          AND (p_formyplatnosci IS NULL OR COALESCE(dok_idformyplatnosci, -1) = ANY (p_formyplatnosci))
          AND (p_firmy IS NULL OR daf_idfirmy = ANY (p_firmy))
          AND (p_idkontabankowego IS NULL OR dok_id IN (SELECT dos_iddokumentu FROM t_dokumentysplaty
              INNER JOIN t_splaty ON dos_idsplaty = spl_id WHERE spl_idkontabankowego = p_idkontabankowego))
    )
    SELECT r.numer, r.datasprzedazy, r.datawystawienia, r.dataobowiazkupodatkowego, r.nip, r.nazwa,
        r.stawkawartosc, r.stawkanazwa, r.wartoscbrutto, r.wartoscvat, r.wartoscnetto
    FROM (
        SELECT d.dok_numerpelny AS numer, d.dok_datasprzedazy AS datasprzedazy, d.dok_datawystawienia AS datawystawienia,
            d.dok_dataobowiazkupodatkowego AS dataobowiazkupodatkowego, kod_nip AS nip, kod_nazwa AS nazwa,
            v.sta_wartosc AS stawkawartosc, v.sta_nazwa AS stawkanazwa, v.wartoscbrutto, v.wartoscvat, v.wartoscnetto,
            d.dok_datautworzenia AS kolejnosc, d.dok_id
        FROM dokumenty d
            INNER JOIN v_dokumentystawkivat v ON v.dop_iddokumentu = d.dok_id
            LEFT JOIN t_kontrahencidane ON d.dok_iddanychkontrahenta = kod_id
        WHERE d.dok_idtypudokumentu IN (2, 3, 20) AND d.datarejestru BETWEEN p_od AND p_do
        UNION ALL
        SELECT par_zwrotu.dok_numerpelny, par_zwrotu.dok_datasprzedazy, par_nowy.dok_datawystawienia,
            par_nowy.dok_dataobowiazkupodatkowego, ''::varchar, ''::varchar, sta_wartosc, sta_nazwa,
            -SUM(z.brutto), -SUM(z.vat), -SUM(z.brutto - z.vat), par_nowy.dok_datautworzenia, par_zwrotu.dok_id
        FROM dokumenty par_nowy
            INNER JOIN t_dokumenty par_zwrotu ON par_nowy.dok_idostatniegodokumentusprzedazy = par_zwrotu.dok_id
            INNER JOIN (
                SELECT dop_iddokumentu, sta_wartosc, sta_nazwa, SUM(dop_cenabrutto * dop_zwrot) AS brutto,
                    ROUND(SUM(dop_cenabrutto * dop_zwrot) * sta_wartosc / (100 + sta_wartosc), 2) AS vat
                FROM t_dokumentypozycje INNER JOIN t_stawkivat ON dop_idstawkivat = sta_id
                WHERE dop_cenabrutto > 0
                GROUP BY dop_iddokumentu, sta_id, sta_wartosc, sta_nazwa
            ) z ON z.dop_iddokumentu = par_nowy.dok_id
        WHERE par_nowy.dok_idtypudokumentu = 1 AND par_zwrotu.dok_idtypudokumentu = 1 AND par_zwrotu.dok_zwrocony
          AND par_nowy.datarejestru BETWEEN p_od AND p_do
        GROUP BY par_zwrotu.dok_id, par_nowy.dok_id, par_nowy.dok_datawystawienia, par_nowy.dok_dataobowiazkupodatkowego,
            par_nowy.dok_datautworzenia, sta_wartosc, sta_nazwa
        UNION ALL
        SELECT NULL, NULL, NULL, NULL, ''::varchar, ('Sprzedaż detaliczna na stanowisku: ' || stn_nazwa)::varchar,
            sta_wartosc, sta_nazwa, SUM(brutto), SUM(brutto - netto), SUM(netto), NULL, NULL
        FROM (
            SELECT stn_id, stn_nazwa, sta_id, sta_wartosc, sta_nazwa, SUM(dop_ilosc * dop_cenabrutto) AS brutto,
                ROUND(SUM(dop_ilosc * dop_cenabrutto) / (1 + sta_wartosc::numeric / 100), 2) AS netto
            FROM dokumenty d
                INNER JOIN t_dokumentypozycje ON dop_iddokumentu = d.dok_id
                INNER JOIN t_stawkivat ON dop_idstawkivat = sta_id
                INNER JOIN t_stanowiska ON d.dok_idstanowiska = stn_id
            WHERE d.dok_idtypudokumentu = 1 AND dop_cenabrutto > 0 AND d.datarejestru BETWEEN p_od AND p_do
            GROUP BY d.dok_datawystawienia, stn_id, stn_nazwa, sta_id, sta_wartosc, sta_nazwa
        ) dni
        GROUP BY stn_id, stn_nazwa, sta_id, sta_wartosc, sta_nazwa
    ) r
    ORDER BY r.datawystawienia, r.kolejnosc, r.dok_id, r.stawkawartosc;
$$ LANGUAGE sql STABLE;

-- ----- cinema: ZAIKS / SFP / STOART settlement (Kina/ZAIKS) -----
-- Per film (event) screened in the period: its data, distributors (the dates' organisers), number
-- of screenings and ticket takings (sold less returned, at the sale or the distributor's price),
-- gross and net (VAT per rate taken out of gross, rounded). NULL lists and date: any.
CREATE TYPE tr_zaiks AS (oryginalny_tytul varchar, polski_tytul varchar, kraj_producenta varchar,
    nazwa_producenta varchar, rok_produkcji integer, nazwa_dystrybutora varchar, czas_trwania integer,
    liczba_emisji integer, wplywy_brutto numeric, wplywy_netto numeric);

CREATE OR REPLACE FUNCTION fr_zaiks2(p_od date, p_do date, p_organizatorzy integer[], p_grupy integer[],
    p_wydarzenia integer[], p_obiekty integer[], p_lokalizacje integer[], p_idterminu integer, p_cenydystrybutora boolean)
RETURNS SETOF tr_zaiks AS $$
    SELECT wyd_tytuloryginalny, wyd_nazwa, wyd_krajprodukcji, wyd_producent, wyd_rokprodukcji,
        (SELECT string_agg(DISTINCT kod_nazwa, ', ') FROM t_terminyorganizatorzy
            INNER JOIN v_kontrahenci ON tor_idorganizatora = kon_id
            WHERE tor_idterminu = ANY (array_agg(ter_id)))::varchar,
        wyd_czastrwania, COUNT(ter_id)::integer, COALESCE(SUM(w.brutto), 0), COALESCE(SUM(w.netto), 0)
    FROM t_terminy
        INNER JOIN t_wydarzenia ON ter_idwydarzenia = wyd_id
        LEFT JOIN (
            SELECT idterminu, SUM(brutto) AS brutto, SUM(brutto - ROUND(brutto * sta_wartosc / (100 + sta_wartosc), 2)) AS netto
            FROM (
                SELECT dpb_idterminu AS idterminu, sta_wartosc,
                    SUM((dpb_iloscsprzedanych - dpb_ilosczwroconych) * CASE WHEN p_cenydystrybutora
                        THEN COALESCE(cpo_cenadystrybutor, dop_cenabrutto) ELSE dop_cenabrutto END) AS brutto
                FROM t_dokumentypozycjebilety
                    INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id
                    INNER JOIN t_dokumenty ON dop_iddokumentu = dok_id
                    INNER JOIN t_stawkivat ON dop_idstawkivat = sta_id
                    LEFT JOIN t_cennikipozycje ON dop_idpozycjicennika = cpo_id
                WHERE NOT dok_anulowany
                GROUP BY dpb_idterminu, sta_wartosc
            ) s
            GROUP BY idterminu
        ) w ON w.idterminu = ter_id
    WHERE date(ter_od) BETWEEN p_od AND p_do
      AND (p_organizatorzy IS NULL OR EXISTS (SELECT 1 FROM t_terminyorganizatorzy
          WHERE tor_idterminu = ter_id AND tor_idorganizatora = ANY (p_organizatorzy)))
      AND (p_grupy IS NULL OR ter_idgrupywydarzen = ANY (p_grupy))
      AND (p_wydarzenia IS NULL OR wyd_id = ANY (p_wydarzenia))
      AND (p_obiekty IS NULL OR ter_idobiektu = ANY (p_obiekty))
      AND (p_lokalizacje IS NULL OR ter_idlokalizacji = ANY (p_lokalizacje))
      AND (p_idterminu IS NULL OR ter_id = p_idterminu)
    GROUP BY wyd_id
    ORDER BY wyd_nazwa;
$$ LANGUAGE sql STABLE;

-- The same for databases before 75.15, with one id per choice.
CREATE OR REPLACE FUNCTION fr_zaiks(p_od date, p_do date, p_idorganizatora integer, p_idgrupy integer,
    p_idwydarzenia integer, p_idobiektu integer, p_idterminu integer, p_cenydystrybutora boolean)
RETURNS SETOF tr_zaiks AS $$
    SELECT * FROM fr_zaiks2(p_od, p_do, fr_idjakolista(p_idorganizatora), fr_idjakolista(p_idgrupy),
        fr_idjakolista(p_idwydarzenia), fr_idjakolista(p_idobiektu), NULL, p_idterminu, p_cenydystrybutora);
$$ LANGUAGE sql STABLE;

-- ----- commissions (Inne/Prowizje) -----
-- The employee's commission on each reservation of the dates in the period he is assigned to:
-- his percentage of the reservation's ticket takings on that date (sold less returned).
CREATE OR REPLACE FUNCTION f_pracownicyprowizje_wylicz(p_idpracownika integer, p_od date, p_do date)
RETURNS TABLE (id_terminu integer, id_rezerwacji integer, rezerwujacy varchar, kwota numeric) AS $$
    SELECT ter_id, rez_id, kod_nazwa,
        ROUND(SUM((dpb_iloscsprzedanych - dpb_ilosczwroconych) * dop_cenabrutto) * pzl_prowizjaprocent / 100, 2)
    FROM t_pracownicyzlecenia
        INNER JOIN t_terminy ON pzl_idterminu = ter_id
        INNER JOIN t_dokumentypozycjebilety ON dpb_idterminu = ter_id
        INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id
        INNER JOIN t_dokumenty ON dop_iddokumentu = dok_id
        INNER JOIN t_rezerwacje ON dpb_idrezerwacji = rez_id
        LEFT JOIN v_kontrahenci ON rez_idklientarezerwujacego = kon_id
    WHERE pzl_idpracownika = p_idpracownika AND NOT pzl_usuniety AND NOT dok_anulowany
      AND date(ter_od) BETWEEN p_od AND p_do
    GROUP BY pzl_id, ter_id, rez_id, kod_nazwa;
$$ LANGUAGE sql STABLE;

-- ===== reports: 12 (listings and goods) =====
-- Tables, views and functions read by the listings (Zestawienia) and goods (Towary) reports.
-- Written so that they load whatever other blocks already created: each table is made with its key
-- only if it is missing, then gets the columns these reports read.

-- VAT rates (sta_wartosc in percent), goods and their dictionaries

ALTER TABLE t_stawkivat ADD COLUMN IF NOT EXISTS sta_ptu varchar, ADD COLUMN IF NOT EXISTS sta_zwolniona boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS sta_idzewnetrzne varchar;
CREATE TABLE IF NOT EXISTS t_towarykategorie (tok_id serial PRIMARY KEY);
ALTER TABLE t_towarykategorie ADD COLUMN IF NOT EXISTS tok_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_grupytowarow (gto_id serial PRIMARY KEY);
ALTER TABLE t_grupytowarow ADD COLUMN IF NOT EXISTS gto_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_jednostkimiary (jmi_id serial PRIMARY KEY);
ALTER TABLE t_jednostkimiary ADD COLUMN IF NOT EXISTS jmi_nazwa varchar, ADD COLUMN IF NOT EXISTS jmi_nazwanadokumencie varchar;
CREATE TABLE IF NOT EXISTS t_kategoriezlecenprzygotowania (kzp_id serial PRIMARY KEY);
ALTER TABLE t_kategoriezlecenprzygotowania ADD COLUMN IF NOT EXISTS kzp_nazwa varchar;
-- tow_idtypu: 1 service, 2 goods kept in stock
CREATE TABLE IF NOT EXISTS t_towary (tow_id serial PRIMARY KEY);
ALTER TABLE t_towary ADD COLUMN IF NOT EXISTS tow_nazwa varchar, ADD COLUMN IF NOT EXISTS tow_opis text,
    ADD COLUMN IF NOT EXISTS tow_idtypu integer NOT NULL DEFAULT 2, ADD COLUMN IF NOT EXISTS tow_idkategorii integer,
    ADD COLUMN IF NOT EXISTS tow_idstawkivat integer, ADD COLUMN IF NOT EXISTS tow_idjm integer, ADD COLUMN IF NOT EXISTS tow_jm varchar,
    ADD COLUMN IF NOT EXISTS tow_cenabrutto numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS tow_cenanettozakupu numeric,
    ADD COLUMN IF NOT EXISTS tow_cenasztywna boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS tow_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS tow_kodkreskowy varchar, ADD COLUMN IF NOT EXISTS tow_kodykreskowe varchar[],
    ADD COLUMN IF NOT EXISTS tow_aktywny integer NOT NULL DEFAULT 1, ADD COLUMN IF NOT EXISTS tow_usuniety boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS tow_nawage boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS tow_pytajoilosc boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS tow_precyzja integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS tow_idrabatow integer[],
    ADD COLUMN IF NOT EXISTS tow_idkategoriizleceniaprzygotowania integer, ADD COLUMN IF NOT EXISTS tow_kategoriezasilenspv integer[],
    ADD COLUMN IF NOT EXISTS tow_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS tow_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_towarygrupy (tgr_id serial PRIMARY KEY);
ALTER TABLE t_towarygrupy ADD COLUMN IF NOT EXISTS tgr_idtowaru integer, ADD COLUMN IF NOT EXISTS tgr_idgrupytowarow integer;

-- Stock: receipts in batches (partie), issues from batches (rozchody), blocked quantities; the
-- stock per goods and warehouse (t_towarymagazyny) follows them (trigger below).
CREATE TABLE IF NOT EXISTS t_towarymagazyny (tom_id serial PRIMARY KEY);
ALTER TABLE t_towarymagazyny ADD COLUMN IF NOT EXISTS tom_idtowaru integer, ADD COLUMN IF NOT EXISTS tom_idmagazynu integer,
    ADD COLUMN IF NOT EXISTS tom_stan numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS tom_dostepne numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS tom_zamowione numeric NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS t_towarymagazynypartie (top_id serial PRIMARY KEY);
ALTER TABLE t_towarymagazynypartie ADD COLUMN IF NOT EXISTS top_idtowaru integer, ADD COLUMN IF NOT EXISTS top_idmagazynu integer,
    ADD COLUMN IF NOT EXISTS top_ilosc numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS top_cenanetto numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS top_data timestamp, ADD COLUMN IF NOT EXISTS top_datadokumentu timestamp,
    ADD COLUMN IF NOT EXISTS top_iddokumentu integer, ADD COLUMN IF NOT EXISTS top_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS top_idpozycjidokumentusprzedazy integer, ADD COLUMN IF NOT EXISTS top_idpierwotnejpartii integer;
CREATE TABLE IF NOT EXISTS t_towarymagazynyrozchody (tor_id serial PRIMARY KEY);
ALTER TABLE t_towarymagazynyrozchody ADD COLUMN IF NOT EXISTS tor_idtowaru integer, ADD COLUMN IF NOT EXISTS tor_idmagazynu integer,
    ADD COLUMN IF NOT EXISTS tor_idpartii integer, ADD COLUMN IF NOT EXISTS tor_ilosc numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS tor_cenanetto numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS tor_datadokumentu timestamp,
    ADD COLUMN IF NOT EXISTS tor_iddokumentu integer, ADD COLUMN IF NOT EXISTS tor_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS tor_idpozycjidokumentusprzedazy integer;
CREATE TABLE IF NOT EXISTS t_towarymagazynyblokady (tmb_id serial PRIMARY KEY);
ALTER TABLE t_towarymagazynyblokady ADD COLUMN IF NOT EXISTS tmb_idtowaru integer, ADD COLUMN IF NOT EXISTS tmb_idmagazynu integer,
    ADD COLUMN IF NOT EXISTS tmb_idrezerwacji integer, ADD COLUMN IF NOT EXISTS tmb_ilosc numeric NOT NULL DEFAULT 0;
-- ageing bands: days since receipt from tmw_dni_od to tmw_dni_do
CREATE TABLE IF NOT EXISTS t_towarymagazynywiekowanie (tmw_id serial PRIMARY KEY);
ALTER TABLE t_towarymagazynywiekowanie ADD COLUMN IF NOT EXISTS tmw_nazwa varchar, ADD COLUMN IF NOT EXISTS tmw_dni_od integer,
    ADD COLUMN IF NOT EXISTS tmw_dni_do integer, ADD COLUMN IF NOT EXISTS tmw_aktywny boolean NOT NULL DEFAULT true;

-- a batch received (not moved from another) is its own original batch
CREATE OR REPLACE FUNCTION f_towarymagazynypartie_pierwotna() RETURNS trigger AS $$
BEGIN
    NEW.top_idpierwotnejpartii := COALESCE(NEW.top_idpierwotnejpartii, NEW.top_id);
    RETURN NEW;
END; $$ LANGUAGE plpgsql;
CREATE OR REPLACE TRIGGER tr_towarymagazynypartie_pierwotna BEFORE INSERT ON t_towarymagazynypartie
    FOR EACH ROW EXECUTE FUNCTION f_towarymagazynypartie_pierwotna();

-- stock of one goods in one warehouse = receipts - issues; available = stock - blocked
CREATE OR REPLACE FUNCTION f_towarymagazyny_przelicz(p_idtowaru integer, p_idmagazynu integer) RETURNS void AS $$
DECLARE
    v_stan numeric;
BEGIN
    IF p_idtowaru IS NULL OR p_idmagazynu IS NULL THEN
        RETURN;
    END IF;
    v_stan := COALESCE((SELECT SUM(top_ilosc) FROM t_towarymagazynypartie WHERE top_idtowaru = p_idtowaru AND top_idmagazynu = p_idmagazynu), 0)
        - COALESCE((SELECT SUM(tor_ilosc) FROM t_towarymagazynyrozchody WHERE tor_idtowaru = p_idtowaru AND tor_idmagazynu = p_idmagazynu), 0);
    IF NOT EXISTS (SELECT 1 FROM t_towarymagazyny WHERE tom_idtowaru = p_idtowaru AND tom_idmagazynu = p_idmagazynu) THEN
        INSERT INTO t_towarymagazyny (tom_idtowaru, tom_idmagazynu) VALUES (p_idtowaru, p_idmagazynu);
    END IF;
    UPDATE t_towarymagazyny SET tom_stan = v_stan,
        tom_dostepne = v_stan - COALESCE((SELECT SUM(tmb_ilosc) FROM t_towarymagazynyblokady WHERE tmb_idtowaru = p_idtowaru AND tmb_idmagazynu = p_idmagazynu), 0)
    WHERE tom_idtowaru = p_idtowaru AND tom_idmagazynu = p_idmagazynu;
END; $$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION f_towarymagazyny_ruch() RETURNS trigger AS $$
DECLARE
    r record;
BEGIN
    FOR r IN SELECT (to_jsonb(x) ->> (TG_ARGV[0] || '_idtowaru'))::integer AS idtowaru, (to_jsonb(x) ->> (TG_ARGV[0] || '_idmagazynu'))::integer AS idmagazynu
             FROM (SELECT NEW AS x WHERE TG_OP <> 'DELETE' UNION ALL SELECT OLD WHERE TG_OP <> 'INSERT') rows(x) LOOP
        PERFORM f_towarymagazyny_przelicz(r.idtowaru, r.idmagazynu);
    END LOOP;
    RETURN NULL;
END; $$ LANGUAGE plpgsql;

CREATE OR REPLACE TRIGGER tr_towarymagazynypartie_stan AFTER INSERT OR UPDATE OR DELETE ON t_towarymagazynypartie
    FOR EACH ROW EXECUTE FUNCTION f_towarymagazyny_ruch('top');
CREATE OR REPLACE TRIGGER tr_towarymagazynyrozchody_stan AFTER INSERT OR UPDATE OR DELETE ON t_towarymagazynyrozchody
    FOR EACH ROW EXECUTE FUNCTION f_towarymagazyny_ruch('tor');
CREATE OR REPLACE TRIGGER tr_towarymagazynyblokady_stan AFTER INSERT OR UPDATE OR DELETE ON t_towarymagazynyblokady
    FOR EACH ROW EXECUTE FUNCTION f_towarymagazyny_ruch('tmb');

-- Price from a price and a quantity (either order) at a VAT rate in percent; od_netto tells
-- whether the amount is net (true) or gross (false). Amounts rounded to 0.01.
CREATE OR REPLACE FUNCTION f_cena_wylicz_brutto(p_cena numeric, p_ilosc numeric, p_stawka numeric, p_odnetto boolean) RETURNS numeric AS $$
    SELECT CASE WHEN p_odnetto THEN ROUND(p_cena * p_ilosc * (100 + GREATEST(COALESCE(p_stawka, 0), 0)) / 100, 2)
                ELSE ROUND(p_cena * p_ilosc, 2) END;
$$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION f_cena_wylicz_netto(p_cena numeric, p_ilosc numeric, p_stawka numeric, p_odnetto boolean) RETURNS numeric AS $$
    SELECT CASE WHEN p_odnetto THEN ROUND(p_cena * p_ilosc, 2)
                ELSE ROUND(p_cena * p_ilosc * 100 / (100 + GREATEST(COALESCE(p_stawka, 0), 0)), 2) END;
$$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION f_cena_wylicz_vat(p_cena numeric, p_ilosc numeric, p_stawka numeric, p_odnetto boolean) RETURNS numeric AS $$
    SELECT f_cena_wylicz_brutto(p_cena, p_ilosc, p_stawka, p_odnetto) - f_cena_wylicz_netto(p_cena, p_ilosc, p_stawka, p_odnetto);
$$ LANGUAGE sql IMMUTABLE;

-- Countries, postal codes, contractors (kon) and their versioned data (kod)

CREATE TABLE IF NOT EXISTS t_kodypocztowe (kpo_id serial PRIMARY KEY);
ALTER TABLE t_kodypocztowe ADD COLUMN IF NOT EXISTS kpo_idkraju integer, ADD COLUMN IF NOT EXISTS kpo_kod varchar,
    ADD COLUMN IF NOT EXISTS kpo_wojewodztwo varchar, ADD COLUMN IF NOT EXISTS kpo_powiat varchar, ADD COLUMN IF NOT EXISTS kpo_gmina varchar,
    ADD COLUMN IF NOT EXISTS kpo_miejscowosc varchar, ADD COLUMN IF NOT EXISTS kpo_ulica varchar;

ALTER TABLE t_kontrahencikategorie ADD COLUMN IF NOT EXISTS kok_symbol varchar, ADD COLUMN IF NOT EXISTS kok_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS kok_datamodyfikacji timestamp;
CREATE TABLE IF NOT EXISTS t_kontrahencisposobydodania (ksd_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencisposobydodania ADD COLUMN IF NOT EXISTS ksd_nazwa varchar;

ALTER TABLE t_kontrahenci ADD COLUMN IF NOT EXISTS kon_login varchar,
    ADD COLUMN IF NOT EXISTS kon_osobakontaktowa varchar, ADD COLUMN IF NOT EXISTS kon_zgody jsonb,
    ADD COLUMN IF NOT EXISTS kon_wartoscislownikow jsonb,
    ADD COLUMN IF NOT EXISTS kon_zapomniany timestamp,
    ADD COLUMN IF NOT EXISTS kon_ukryty timestamp;


CREATE TABLE IF NOT EXISTS t_adresydostaw (ado_id serial PRIMARY KEY);
ALTER TABLE t_adresydostaw ADD COLUMN IF NOT EXISTS ado_idkontrahenta integer, ADD COLUMN IF NOT EXISTS ado_imie varchar,
    ADD COLUMN IF NOT EXISTS ado_nazwisko varchar, ADD COLUMN IF NOT EXISTS ado_nazwafirmy varchar, ADD COLUMN IF NOT EXISTS ado_adres varchar,
    ADD COLUMN IF NOT EXISTS ado_ulica varchar, ADD COLUMN IF NOT EXISTS ado_kod varchar, ADD COLUMN IF NOT EXISTS ado_miejscowosc varchar,
    ADD COLUMN IF NOT EXISTS ado_telefon varchar, ADD COLUMN IF NOT EXISTS ado_email varchar, ADD COLUMN IF NOT EXISTS ado_uwagi text;

-- Documents: types, subtypes, payment forms, categories and the lookups the document join reads

ALTER TABLE t_dokumentytypy ADD COLUMN IF NOT EXISTS dot_edokumenty integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dot_idzewnetrzne varchar;


ALTER TABLE t_dokumentyformyplatnosci ADD COLUMN IF NOT EXISTS dof_nazwanadokumencie varchar,
    ADD COLUMN IF NOT EXISTS dof_nazwanaparagonie varchar,
    ADD COLUMN IF NOT EXISTS dof_wybieralna boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS dof_systemowa boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_dokumentykategorie (dka_id serial PRIMARY KEY);
ALTER TABLE t_dokumentykategorie ADD COLUMN IF NOT EXISTS dka_nazwa varchar;

ALTER TABLE t_kasy ADD COLUMN IF NOT EXISTS kas_nazwa varchar;
-- ===== reports: own reports (sales, passes, reservations, statistics, vouchers, royalties) =====
-- Tables, view and functions the own reports read (report SQL, standard joins, grouping fields,
-- filter templates) with the columns that SQL and the domain objects behind the filters use.
-- Each table is made with its key only if missing, then gets the columns, so the block loads
-- whatever other blocks made first.
CREATE TABLE IF NOT EXISTS t_bilety (bil_id serial PRIMARY KEY);
ALTER TABLE t_bilety ADD COLUMN IF NOT EXISTS bil_datamodyfikacji timestamp,
    ADD COLUMN IF NOT EXISTS bil_datautworzenia timestamp, ADD COLUMN IF NOT EXISTS bil_idbiletuzbiorczego integer,
    ADD COLUMN IF NOT EXISTS bil_idcyklu integer, ADD COLUMN IF NOT EXISTS bil_iddanychuczestnika integer,
    ADD COLUMN IF NOT EXISTS bil_identyfikator varchar, ADD COLUMN IF NOT EXISTS bil_idgrupymiejsc integer,
    ADD COLUMN IF NOT EXISTS bil_idkarnetu integer, ADD COLUMN IF NOT EXISTS bil_idkartyklienta integer,
    ADD COLUMN IF NOT EXISTS bil_idkartyrabatowej integer, ADD COLUMN IF NOT EXISTS bil_idkodurabatowego integer,
    ADD COLUMN IF NOT EXISTS bil_idmiejsca integer, ADD COLUMN IF NOT EXISTS bil_idpozycjicennika integer,
    ADD COLUMN IF NOT EXISTS bil_idpozycjidokumentu integer, ADD COLUMN IF NOT EXISTS bil_idrezerwacji integer,
    ADD COLUMN IF NOT EXISTS bil_idterminu integer, ADD COLUMN IF NOT EXISTS bil_status smallint;
CREATE TABLE IF NOT EXISTS t_biletygrupy (bgr_id serial PRIMARY KEY);
ALTER TABLE t_biletygrupy ADD COLUMN IF NOT EXISTS bgr_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_biletykategorie (bka_id serial PRIMARY KEY);
ALTER TABLE t_biletykategorie ADD COLUMN IF NOT EXISTS bka_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_biletykontrola (bik_id serial PRIMARY KEY);
ALTER TABLE t_biletykontrola ADD COLUMN IF NOT EXISTS bik_datasprawdzenia timestamp,
    ADD COLUMN IF NOT EXISTS bik_datautworzenia timestamp, ADD COLUMN IF NOT EXISTS bik_idbiletu integer,
    ADD COLUMN IF NOT EXISTS bik_idkarnetu integer, ADD COLUMN IF NOT EXISTS bik_idpracownika integer,
    ADD COLUMN IF NOT EXISTS bik_idprzepustki integer, ADD COLUMN IF NOT EXISTS bik_idpunktukontroli integer,
    ADD COLUMN IF NOT EXISTS bik_idstanowiska integer, ADD COLUMN IF NOT EXISTS bik_idstrefy integer,
    ADD COLUMN IF NOT EXISTS bik_kodkreskowy varchar, ADD COLUMN IF NOT EXISTS bik_komunikat varchar,
    ADD COLUMN IF NOT EXISTS bik_offline boolean, ADD COLUMN IF NOT EXISTS bik_poprawny boolean,
    ADD COLUMN IF NOT EXISTS bik_punkty integer, ADD COLUMN IF NOT EXISTS bik_typwejscia smallint,
    ADD COLUMN IF NOT EXISTS bik_uuid varchar;
CREATE TABLE IF NOT EXISTS t_bony (bon_id serial PRIMARY KEY);
ALTER TABLE t_bony ADD COLUMN IF NOT EXISTS bon_datawprowadzenia timestamp,
    ADD COLUMN IF NOT EXISTS bon_idbiletu integer, ADD COLUMN IF NOT EXISTS bon_identyfikator varchar,
    ADD COLUMN IF NOT EXISTS bon_idpakietuvoucherow integer, ADD COLUMN IF NOT EXISTS bon_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS bon_idserii integer, ADD COLUMN IF NOT EXISTS bon_idstawkivat integer,
    ADD COLUMN IF NOT EXISTS bon_idtypu integer, ADD COLUMN IF NOT EXISTS bon_status integer,
    ADD COLUMN IF NOT EXISTS bon_terminwaznoscido timestamp, ADD COLUMN IF NOT EXISTS bon_terminwaznosciod timestamp,
    ADD COLUMN IF NOT EXISTS bon_wartoscbrutto numeric, ADD COLUMN IF NOT EXISTS bon_wartoscdowykorzystania numeric;

ALTER TABLE t_bonyserie ADD COLUMN IF NOT EXISTS bos_aktualnaliczbabonow integer,
    ADD COLUMN IF NOT EXISTS bos_aktywny boolean, ADD COLUMN IF NOT EXISTS bos_cenasprzedazybrutto numeric,
    ADD COLUMN IF NOT EXISTS bos_idstawkivat integer, ADD COLUMN IF NOT EXISTS bos_idtypu integer,
    ADD COLUMN IF NOT EXISTS bos_idwzorcawydruku integer, ADD COLUMN IF NOT EXISTS bos_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS bos_kolejnosc integer, ADD COLUMN IF NOT EXISTS bos_maksliczbabonow integer, ADD COLUMN IF NOT EXISTS bos_nazwadlaklienta varchar,
    ADD COLUMN IF NOT EXISTS bos_nazwanadokumencie varchar, ADD COLUMN IF NOT EXISTS bos_obliczaniewaznoscido integer,
    ADD COLUMN IF NOT EXISTS bos_pakiet_typsprzedazy integer, ADD COLUMN IF NOT EXISTS bos_pakiet_typwydruku integer,
    ADD COLUMN IF NOT EXISTS bos_pakiet_wykorzystaniejednorazowe boolean,
    ADD COLUMN IF NOT EXISTS bos_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS bos_typydokumentowsprzedazy integer[],
    ADD COLUMN IF NOT EXISTS bos_usunieta boolean, ADD COLUMN IF NOT EXISTS bos_wartoscbrutto numeric,
    ADD COLUMN IF NOT EXISTS bos_wartoscislownikow jsonb, ADD COLUMN IF NOT EXISTS bos_wartoscsprzedazybrutto numeric,
    ADD COLUMN IF NOT EXISTS bos_waznoscdodata timestamp, ADD COLUMN IF NOT EXISTS bos_waznoscdoliczbaminut integer,
    ADD COLUMN IF NOT EXISTS bos_waznoscoddata timestamp;
CREATE TABLE IF NOT EXISTS t_cenniki (cen_id serial PRIMARY KEY);
ALTER TABLE t_cenniki ADD COLUMN IF NOT EXISTS cen_nazwa varchar, ADD COLUMN IF NOT EXISTS cen_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS cen_usuniety boolean, ADD COLUMN IF NOT EXISTS cen_wartoscislownikow jsonb;

ALTER TABLE t_cennikipozycje ADD COLUMN IF NOT EXISTS cpo_cenabrutto numeric, ADD COLUMN IF NOT EXISTS cpo_idcennika integer,
    ADD COLUMN IF NOT EXISTS cpo_idkategorii integer,
    ADD COLUMN IF NOT EXISTS cpo_idschematukodowaniatransponderowbiletu integer,
    ADD COLUMN IF NOT EXISTS cpo_idstawkivat integer, ADD COLUMN IF NOT EXISTS cpo_idwzorcabiletu integer,
    ADD COLUMN IF NOT EXISTS cpo_idwzorcabiletualternatywnego integer,
    ADD COLUMN IF NOT EXISTS cpo_idwzorcabiletuzbiorczego integer, ADD COLUMN IF NOT EXISTS cpo_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS cpo_jezyki integer[], ADD COLUMN IF NOT EXISTS cpo_kartapiu integer,
    ADD COLUMN IF NOT EXISTS cpo_kategoriezasilenspv integer[], ADD COLUMN IF NOT EXISTS cpo_kolejnosc integer, ADD COLUMN IF NOT EXISTS cpo_nazwanabilecie varchar,
    ADD COLUMN IF NOT EXISTS cpo_nazwanadokumencie varchar, ADD COLUMN IF NOT EXISTS cpo_opis varchar,
    ADD COLUMN IF NOT EXISTS cpo_pkwiu varchar, ADD COLUMN IF NOT EXISTS cpo_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS cpo_rabaty integer[], ADD COLUMN IF NOT EXISTS cpo_tematywydarzen integer[],
    ADD COLUMN IF NOT EXISTS cpo_typ integer[], ADD COLUMN IF NOT EXISTS cpo_uczestnicy integer,
    ADD COLUMN IF NOT EXISTS cpo_usunieta boolean, ADD COLUMN IF NOT EXISTS cpo_uwaginadokumencie varchar,
    ADD COLUMN IF NOT EXISTS cpo_voucheryopcja smallint, ADD COLUMN IF NOT EXISTS cpo_voucheryserie integer[],
    ADD COLUMN IF NOT EXISTS cpo_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_cennikipozycjegrupybiletow ();
ALTER TABLE t_cennikipozycjegrupybiletow ADD COLUMN IF NOT EXISTS cpb_id serial;
ALTER TABLE t_cennikipozycjegrupybiletow ADD COLUMN IF NOT EXISTS cpb_idgrupybiletow integer,
    ADD COLUMN IF NOT EXISTS cpb_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS cpb_wartosc numeric;
CREATE TABLE IF NOT EXISTS t_cykle (cyk_id serial PRIMARY KEY);
ALTER TABLE t_cykle ADD COLUMN IF NOT EXISTS cyk_datawprowadzenia timestamp,
    ADD COLUMN IF NOT EXISTS cyk_depozyt numeric, ADD COLUMN IF NOT EXISTS cyk_idbiletu integer,
    ADD COLUMN IF NOT EXISTS cyk_iddokumentu integer, ADD COLUMN IF NOT EXISTS cyk_idschematu integer,
    ADD COLUMN IF NOT EXISTS cyk_idschematustref integer, ADD COLUMN IF NOT EXISTS cyk_idstanowiska integer,
    ADD COLUMN IF NOT EXISTS cyk_idtranspondera integer, ADD COLUMN IF NOT EXISTS cyk_limit numeric,
    ADD COLUMN IF NOT EXISTS cyk_pozostalo numeric, ADD COLUMN IF NOT EXISTS cyk_status integer;

ALTER TABLE t_dokumenty ADD COLUMN IF NOT EXISTS dok_biezacawartosc numeric,
    ADD COLUMN IF NOT EXISTS dok_datadostawy timestamp, ADD COLUMN IF NOT EXISTS dok_datamodyfikacji timestamp, ADD COLUMN IF NOT EXISTS dok_dokumentdowz boolean,
    ADD COLUMN IF NOT EXISTS dok_dozaplaty numeric, ADD COLUMN IF NOT EXISTS dok_faktura_idparagonow integer[],
    ADD COLUMN IF NOT EXISTS dok_faktura_idparagonowzerujacych integer[],
    ADD COLUMN IF NOT EXISTS dok_fakturadoparagonu boolean, ADD COLUMN IF NOT EXISTS dok_idadresudostawy integer,
    ADD COLUMN IF NOT EXISTS dok_idcyklu integer,
    ADD COLUMN IF NOT EXISTS dok_iddanychodbiorcy integer, ADD COLUMN IF NOT EXISTS dok_iddanychplatnika integer, ADD COLUMN IF NOT EXISTS dok_iddanychwystawcy integer,
    ADD COLUMN IF NOT EXISTS dok_iddokumenturealizacjivoucherow integer,
    ADD COLUMN IF NOT EXISTS dok_iddokumentynastepne integer[],
    ADD COLUMN IF NOT EXISTS dok_iddokumentypoprzednie integer[], ADD COLUMN IF NOT EXISTS dok_identyfikator varchar,
    ADD COLUMN IF NOT EXISTS dok_idkategorii integer, ADD COLUMN IF NOT EXISTS dok_idklienta integer,
    ADD COLUMN IF NOT EXISTS dok_idmagazynu integer, ADD COLUMN IF NOT EXISTS dok_idmagazynudo integer,
    ADD COLUMN IF NOT EXISTS dok_idnumeracji integer,
    ADD COLUMN IF NOT EXISTS dok_idsposobudostawy integer,
    ADD COLUMN IF NOT EXISTS dok_idtypunastepnegodokumentu integer,
    ADD COLUMN IF NOT EXISTS dok_idwaluty integer, ADD COLUMN IF NOT EXISTS dok_idwzorcadokumentow integer,
    ADD COLUMN IF NOT EXISTS dok_jpk_kody integer[], ADD COLUMN IF NOT EXISTS dok_komentarz varchar,
    ADD COLUMN IF NOT EXISTS dok_liczodnetto boolean, ADD COLUMN IF NOT EXISTS dok_miejscewystawienia varchar,
    ADD COLUMN IF NOT EXISTS dok_miesiac integer, ADD COLUMN IF NOT EXISTS dok_numer integer, ADD COLUMN IF NOT EXISTS dok_paragon_idfaktur integer[],
    ADD COLUMN IF NOT EXISTS dok_paragon_nip_idkraju integer, ADD COLUMN IF NOT EXISTS dok_paragon_nip_wartosc varchar,
    ADD COLUMN IF NOT EXISTS dok_paragonzerujacyprzedfaktura boolean,
    ADD COLUMN IF NOT EXISTS dok_podzielonaplatnosc boolean, ADD COLUMN IF NOT EXISTS dok_prefix varchar,
    ADD COLUMN IF NOT EXISTS dok_rok integer, ADD COLUMN IF NOT EXISTS dok_splacone boolean, ADD COLUMN IF NOT EXISTS dok_statystyka_1 varchar,
    ADD COLUMN IF NOT EXISTS dok_statystyka_idkraju integer,
    ADD COLUMN IF NOT EXISTS dok_statystyka_kodpocztowy varchar, ADD COLUMN IF NOT EXISTS dok_sufix varchar,
    ADD COLUMN IF NOT EXISTS dok_terminplatnosci timestamp, ADD COLUMN IF NOT EXISTS dok_typkorekty integer,
    ADD COLUMN IF NOT EXISTS dok_wartoscnetto numeric, ADD COLUMN IF NOT EXISTS dok_wartoscvat numeric,
    ADD COLUMN IF NOT EXISTS dok_wzorzec varchar, ADD COLUMN IF NOT EXISTS dok_wzorzecbiletow integer,
    ADD COLUMN IF NOT EXISTS dok_zaplacono timestamp;

ALTER TABLE t_dokumentyformyplatnosci ADD COLUMN IF NOT EXISTS dof_czykontobankowe boolean, ADD COLUMN IF NOT EXISTS dof_czyopistransakcji boolean,
    ADD COLUMN IF NOT EXISTS dof_czysplata boolean,
    ADD COLUMN IF NOT EXISTS dof_dokument_etykieta_dozaplaty_sprzedaz varchar,
    ADD COLUMN IF NOT EXISTS dof_dokument_etykieta_dozaplaty_zwrot varchar,
    ADD COLUMN IF NOT EXISTS dof_dostepneformyzwrotu integer[], ADD COLUMN IF NOT EXISTS dof_dostepnosci integer[],
    ADD COLUMN IF NOT EXISTS dof_edokumenty integer, ADD COLUMN IF NOT EXISTS dof_etykieta_w_kasie varchar,
    ADD COLUMN IF NOT EXISTS dof_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS dof_inneformyzwrotu boolean, ADD COLUMN IF NOT EXISTS dof_otwieranieszuflady boolean, ADD COLUMN IF NOT EXISTS dof_terminplatnosci integer,
    ADD COLUMN IF NOT EXISTS dof_terminplatnoscimaks integer, ADD COLUMN IF NOT EXISTS dof_typnaparagonie integer,
    ADD COLUMN IF NOT EXISTS dof_uwaginadokumencie varchar,
    ADD COLUMN IF NOT EXISTS dof_zmianadatysplaty integer;


ALTER TABLE t_dokumentypozycje ADD COLUMN IF NOT EXISTS dop_aktilosc numeric, ADD COLUMN IF NOT EXISTS dop_cenabruttoprzedrabatem numeric,
    ADD COLUMN IF NOT EXISTS dop_idbiletu integer, ADD COLUMN IF NOT EXISTS dop_idbonu integer, ADD COLUMN IF NOT EXISTS dop_idjm integer,
    ADD COLUMN IF NOT EXISTS dop_idkodowrabatowych integer,
    ADD COLUMN IF NOT EXISTS dop_idrabatu integer, ADD COLUMN IF NOT EXISTS dop_idrozliczeniaparkingu integer,
    ADD COLUMN IF NOT EXISTS dop_idterminu integer, ADD COLUMN IF NOT EXISTS dop_idtowaru integer,
    ADD COLUMN IF NOT EXISTS dop_numerpozycji varchar, ADD COLUMN IF NOT EXISTS dop_pkwiu varchar, ADD COLUMN IF NOT EXISTS dop_uwaginadokumencie varchar, ADD COLUMN IF NOT EXISTS dop_wartoscbruttoprzedrabatem numeric;

ALTER TABLE t_dokumentypozycjebilety ADD COLUMN IF NOT EXISTS dpb_biletyaktualne integer[],
    ADD COLUMN IF NOT EXISTS dpb_biletysprzedane integer[], ADD COLUMN IF NOT EXISTS dpb_biletyzwrocone integer[],
    ADD COLUMN IF NOT EXISTS dpb_idpozycjicennika integer;
CREATE TABLE IF NOT EXISTS t_dokumentypozycjebony ();
ALTER TABLE t_dokumentypozycjebony ADD COLUMN IF NOT EXISTS dpo_bonyaktualne integer[],
    ADD COLUMN IF NOT EXISTS dpo_bonysprzedane integer[], ADD COLUMN IF NOT EXISTS dpo_bonyzwrocone integer[],
    ADD COLUMN IF NOT EXISTS dpo_idpozycjidokumentu integer, ADD COLUMN IF NOT EXISTS dpo_idseriibonu integer,
    ADD COLUMN IF NOT EXISTS dpo_iloscsprzedanych integer, ADD COLUMN IF NOT EXISTS dpo_ilosczwroconych integer;
CREATE TABLE IF NOT EXISTS t_dokumentypozycjekarnety (dpk_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypozycjekarnety ADD COLUMN IF NOT EXISTS dpk_iddefinicjikarnetu integer,
    ADD COLUMN IF NOT EXISTS dpk_idpozycjidokumentu integer, ADD COLUMN IF NOT EXISTS dpk_iloscsprzedanych integer,
    ADD COLUMN IF NOT EXISTS dpk_ilosczwroconych integer, ADD COLUMN IF NOT EXISTS dpk_karnetyaktualne integer[],
    ADD COLUMN IF NOT EXISTS dpk_karnetysprzedane integer[], ADD COLUMN IF NOT EXISTS dpk_karnetyzwrocone integer[];
CREATE TABLE IF NOT EXISTS t_dokumentypozycjepakietyvoucherow ();
ALTER TABLE t_dokumentypozycjepakietyvoucherow ADD COLUMN IF NOT EXISTS dpv_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS dpv_idseriibonu integer, ADD COLUMN IF NOT EXISTS dpv_iloscsprzedanych integer,
    ADD COLUMN IF NOT EXISTS dpv_ilosczwroconych integer, ADD COLUMN IF NOT EXISTS dpv_pakietyaktualne integer[],
    ADD COLUMN IF NOT EXISTS dpv_pakietysprzedane integer[], ADD COLUMN IF NOT EXISTS dpv_pakietyzwrocone integer[];


CREATE TABLE IF NOT EXISTS t_grupymiejsc (gmi_id serial PRIMARY KEY);
ALTER TABLE t_grupymiejsc ADD COLUMN IF NOT EXISTS gmi_idmiejscanienumerowanego integer,
    ADD COLUMN IF NOT EXISTS gmi_idobiektu integer, ADD COLUMN IF NOT EXISTS gmi_idwizualizacji integer,
    ADD COLUMN IF NOT EXISTS gmi_kolejnosc integer, ADD COLUMN IF NOT EXISTS gmi_nazwa varchar,
    ADD COLUMN IF NOT EXISTS gmi_nazwa_tlumaczenia varchar, ADD COLUMN IF NOT EXISTS gmi_opis varchar,
    ADD COLUMN IF NOT EXISTS gmi_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS gmi_wartoscislownikow jsonb,
    ADD COLUMN IF NOT EXISTS gmi_wylaczonado timestamp, ADD COLUMN IF NOT EXISTS gmi_wylaczonaod timestamp,
    ADD COLUMN IF NOT EXISTS gmi_wylaczonaopis varchar;



ALTER TABLE t_jezyki ADD COLUMN IF NOT EXISTS jez_aktywny boolean, ADD COLUMN IF NOT EXISTS jez_domyslny boolean,
    ADD COLUMN IF NOT EXISTS jez_kolor varchar, ADD COLUMN IF NOT EXISTS jez_kontrahenci boolean, ADD COLUMN IF NOT EXISTS jez_nazwadlaklienta varchar,
    ADD COLUMN IF NOT EXISTS jez_rezerwacje boolean, ADD COLUMN IF NOT EXISTS jez_symbol varchar,
    ADD COLUMN IF NOT EXISTS jez_tlumaczenia jsonb, ADD COLUMN IF NOT EXISTS jez_ui boolean,
    ADD COLUMN IF NOT EXISTS jez_uidomyslny boolean;
CREATE TABLE IF NOT EXISTS t_karnety (kar_id serial PRIMARY KEY);
ALTER TABLE t_karnety ADD COLUMN IF NOT EXISTS kar_cenabrutto numeric,
    ADD COLUMN IF NOT EXISTS kar_datasprzedazy timestamp, ADD COLUMN IF NOT EXISTS kar_datautworzenia timestamp,
    ADD COLUMN IF NOT EXISTS kar_iddanychuczestnika integer, ADD COLUMN IF NOT EXISTS kar_iddefinicji integer,
    ADD COLUMN IF NOT EXISTS kar_identyfikator varchar, ADD COLUMN IF NOT EXISTS kar_idkartyklienta integer,
    ADD COLUMN IF NOT EXISTS kar_idkartyrabatowej integer, ADD COLUMN IF NOT EXISTS kar_idklientarezerwujacego integer,
    ADD COLUMN IF NOT EXISTS kar_idkodurabatowego integer,
    ADD COLUMN IF NOT EXISTS kar_idmiejscanienumerowanego integer,
    ADD COLUMN IF NOT EXISTS kar_idmiejscanumerowanego integer, ADD COLUMN IF NOT EXISTS kar_idnabywcy integer,
    ADD COLUMN IF NOT EXISTS kar_idodbiorcy integer, ADD COLUMN IF NOT EXISTS kar_idplatnika integer,
    ADD COLUMN IF NOT EXISTS kar_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS kar_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS kar_idstanowiska integer, ADD COLUMN IF NOT EXISTS kar_idstawkivat integer,
    ADD COLUMN IF NOT EXISTS kar_imie varchar, ADD COLUMN IF NOT EXISTS kar_liczba_wejsc integer,
    ADD COLUMN IF NOT EXISTS kar_liczba_wejsc_wykorzystanych integer, ADD COLUMN IF NOT EXISTS kar_nazwisko varchar,
    ADD COLUMN IF NOT EXISTS kar_numersearch varchar, ADD COLUMN IF NOT EXISTS kar_status smallint,
    ADD COLUMN IF NOT EXISTS kar_uwagi varchar, ADD COLUMN IF NOT EXISTS kar_waznydo timestamp,
    ADD COLUMN IF NOT EXISTS kar_waznyod timestamp;
CREATE TABLE IF NOT EXISTS t_karnetydefinicje (kdf_id serial PRIMARY KEY);
ALTER TABLE t_karnetydefinicje ADD COLUMN IF NOT EXISTS kdf_abonament_maksliczbaterminow integer,
    ADD COLUMN IF NOT EXISTS kdf_abonament_maksliczbaterminowwgrupie integer,
    ADD COLUMN IF NOT EXISTS kdf_abonament_minliczbaterminow integer,
    ADD COLUMN IF NOT EXISTS kdf_abonament_minliczbaterminowwgrupie integer,
    ADD COLUMN IF NOT EXISTS kdf_abonament_typgrupowania integer, ADD COLUMN IF NOT EXISTS kdf_aktywny boolean,
    ADD COLUMN IF NOT EXISTS kdf_do timestamp, ADD COLUMN IF NOT EXISTS kdf_godzinado timestamp,
    ADD COLUMN IF NOT EXISTS kdf_godzinaod timestamp, ADD COLUMN IF NOT EXISTS kdf_idcennika integer,
    ADD COLUMN IF NOT EXISTS kdf_idkategorii integer, ADD COLUMN IF NOT EXISTS kdf_idmiejsca integer,
    ADD COLUMN IF NOT EXISTS kdf_idwzorcabiletu integer, ADD COLUMN IF NOT EXISTS kdf_maksliczbawejsc integer,
    ADD COLUMN IF NOT EXISTS kdf_maksliczbawejscnatermin integer,
    ADD COLUMN IF NOT EXISTS kdf_metodawyborumiejsc integer, ADD COLUMN IF NOT EXISTS kdf_nazwa varchar,
    ADD COLUMN IF NOT EXISTS kdf_od timestamp, ADD COLUMN IF NOT EXISTS kdf_okres integer,
    ADD COLUMN IF NOT EXISTS kdf_opis varchar, ADD COLUMN IF NOT EXISTS kdf_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS kdf_rodzajkarnetu smallint, ADD COLUMN IF NOT EXISTS kdf_rodzajokresu smallint,
    ADD COLUMN IF NOT EXISTS kdf_rodzajwydruku smallint, ADD COLUMN IF NOT EXISTS kdf_terminy_grupywydarzen integer[],
    ADD COLUMN IF NOT EXISTS kdf_terminy_lokalizacje integer[], ADD COLUMN IF NOT EXISTS kdf_terminy_obiekty integer[],
    ADD COLUMN IF NOT EXISTS kdf_terminy_wydarzenia integer[], ADD COLUMN IF NOT EXISTS kdf_uczestnicy integer,
    ADD COLUMN IF NOT EXISTS kdf_usunieta boolean, ADD COLUMN IF NOT EXISTS kdf_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_kartotekipoladodatkowe (kpd_id serial PRIMARY KEY);
ALTER TABLE t_kartotekipoladodatkowe ADD COLUMN IF NOT EXISTS kpd_etykieta varchar,
    ADD COLUMN IF NOT EXISTS kpd_idkartoteki integer, ADD COLUMN IF NOT EXISTS kpd_nazwa varchar,
    ADD COLUMN IF NOT EXISTS kpd_typ varchar, ADD COLUMN IF NOT EXISTS kpd_ukryte boolean,
    ADD COLUMN IF NOT EXISTS kpd_wymagane boolean;

ALTER TABLE t_kartyklienta ADD COLUMN IF NOT EXISTS kkl_identyfikator varchar,
    ADD COLUMN IF NOT EXISTS kkl_idtranspondera integer, ADD COLUMN IF NOT EXISTS kkl_numergrupykart varchar, ADD COLUMN IF NOT EXISTS kkl_numerzewnetrzny varchar,
    ADD COLUMN IF NOT EXISTS kkl_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS kkl_salda varchar,
    ADD COLUMN IF NOT EXISTS kkl_wartoscislownikow jsonb;

ALTER TABLE t_kartyklientakategorie ADD COLUMN IF NOT EXISTS kkk_datamodyfikacji timestamp, ADD COLUMN IF NOT EXISTS kkk_datawprowadzenia timestamp,
    ADD COLUMN IF NOT EXISTS kkk_idschematukodowaniatransponderow integer,
    ADD COLUMN IF NOT EXISTS kkk_idstatusudomyslnego integer, ADD COLUMN IF NOT EXISTS kkk_iduslugipiu integer,
    ADD COLUMN IF NOT EXISTS kkk_idwzorcawydruku integer, ADD COLUMN IF NOT EXISTS kkk_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS kkk_kategoriezasilen integer[],
    ADD COLUMN IF NOT EXISTS kkk_maskanumeruzewnetrznego varchar,
    ADD COLUMN IF NOT EXISTS kkk_nazwadlaklienta varchar, ADD COLUMN IF NOT EXISTS kkk_nazwanadokumencie varchar,
    ADD COLUMN IF NOT EXISTS kkk_obslugakontrahenta integer,
    ADD COLUMN IF NOT EXISTS kkk_piu_idkategoriikart integer[], ADD COLUMN IF NOT EXISTS kkk_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS kkk_portmonetka boolean, ADD COLUMN IF NOT EXISTS kkk_przedplaconampv boolean,
    ADD COLUMN IF NOT EXISTS kkk_przedplaconaspv boolean, ADD COLUMN IF NOT EXISTS kkk_punktowa boolean,
    ADD COLUMN IF NOT EXISTS kkk_punktynastart integer, ADD COLUMN IF NOT EXISTS kkk_rabatowa boolean,
    ADD COLUMN IF NOT EXISTS kkk_typ integer, ADD COLUMN IF NOT EXISTS kkk_waznosc integer,
    ADD COLUMN IF NOT EXISTS kkk_waznoscliczbadni integer;

ALTER TABLE t_kartyklientastatusy ADD COLUMN IF NOT EXISTS kks_aktywny boolean,
    ADD COLUMN IF NOT EXISTS kks_kartaaktywna boolean, ADD COLUMN IF NOT EXISTS kks_kartadoladowania boolean;




ALTER TABLE t_kontrahencidane ADD COLUMN IF NOT EXISTS kod_nipsearch varchar, ADD COLUMN IF NOT EXISTS kod_pocztowy varchar;



ALTER TABLE t_lokalizacje ADD COLUMN IF NOT EXISTS lok_adres varchar, ADD COLUMN IF NOT EXISTS lok_miejscowosc varchar, ADD COLUMN IF NOT EXISTS lok_nazwadlaklienta varchar,
    ADD COLUMN IF NOT EXISTS lok_opis varchar, ADD COLUMN IF NOT EXISTS lok_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS lok_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_miejsca (mie_id serial PRIMARY KEY);
ALTER TABLE t_miejsca ADD COLUMN IF NOT EXISTS mie_etykieta varchar,
    ADD COLUMN IF NOT EXISTS mie_idgrupymiejsc integer, ADD COLUMN IF NOT EXISTS mie_idkategorii integer,
    ADD COLUMN IF NOT EXISTS mie_idsektora integer, ADD COLUMN IF NOT EXISTS mie_idwizualizacji integer,
    ADD COLUMN IF NOT EXISTS mie_miejsce integer, ADD COLUMN IF NOT EXISTS mie_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS mie_rzad integer, ADD COLUMN IF NOT EXISTS mie_rzadetykieta varchar;
CREATE TABLE IF NOT EXISTS t_moduly (mod_id serial PRIMARY KEY);
ALTER TABLE t_moduly ADD COLUMN IF NOT EXISTS mod_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_numeracje (num_id serial PRIMARY KEY);
ALTER TABLE t_numeracje ADD COLUMN IF NOT EXISTS num_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_sposobydostawy (sdo_id serial PRIMARY KEY);
ALTER TABLE t_sposobydostawy ADD COLUMN IF NOT EXISTS sdo_nazwa varchar, ADD COLUMN IF NOT EXISTS sdo_opis text,
    ADD COLUMN IF NOT EXISTS sdo_idtowaru integer, ADD COLUMN IF NOT EXISTS sdo_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS sdo_aktywny boolean NOT NULL DEFAULT true;
CREATE TABLE IF NOT EXISTS t_jpk_kody (jko_id serial PRIMARY KEY);
ALTER TABLE t_jpk_kody ADD COLUMN IF NOT EXISTS jko_nazwa varchar, ADD COLUMN IF NOT EXISTS jko_opis text,
    ADD COLUMN IF NOT EXISTS jko_typ integer, ADD COLUMN IF NOT EXISTS jko_idzewnetrzne varchar;
CREATE TABLE IF NOT EXISTS t_zwrotytypy (zty_id serial PRIMARY KEY);
ALTER TABLE t_zwrotytypy ADD COLUMN IF NOT EXISTS zty_nazwa varchar, ADD COLUMN IF NOT EXISTS zty_skrot varchar,
    ADD COLUMN IF NOT EXISTS zty_uwaginadokumencie text, ADD COLUMN IF NOT EXISTS zty_domyslny boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS zty_aktywny boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS zty_usuniety timestamp,
    ADD COLUMN IF NOT EXISTS zty_schematyprowizjizwrotow integer[], ADD COLUMN IF NOT EXISTS zty_schematprowizjizwrotow_wymagany boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_rabaty (rab_id serial PRIMARY KEY);
ALTER TABLE t_rabaty ADD COLUMN IF NOT EXISTS rab_nazwa varchar, ADD COLUMN IF NOT EXISTS rab_opis text,
    ADD COLUMN IF NOT EXISTS rab_procent numeric, ADD COLUMN IF NOT EXISTS rab_kwota numeric,
    ADD COLUMN IF NOT EXISTS rab_aktywny boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS rab_archiwum boolean NOT NULL DEFAULT false;

-- A return / correction points at the documents it corrects (dok_iddokumentypoprzednie) and has
-- a return type (dok_idtypuzwrotu).

ALTER TABLE t_dokumenty ADD COLUMN IF NOT EXISTS dok_punktodbioru varchar;
-- dop_typ: 1 ticket, 2 goods; dop_zwrot: quantity returned from the line

ALTER TABLE t_dokumentypozycje ADD COLUMN IF NOT EXISTS dop_idmagazynu integer, ADD COLUMN IF NOT EXISTS dop_rozchody integer[];


-- Goods on documents: quantity and sale values of each goods line, with the stock (purchase) value
-- of what was issued for it. A line that took goods into stock (made a batch) counts negative.
CREATE OR REPLACE VIEW t_dokumentytowary AS
    SELECT dop_id AS dto_id, dop_iddokumentu AS dto_iddokumentu, dop_idtowaru AS dto_idtowaru, dop_idmagazynu AS dto_idmagazynu,
           CASE WHEN przyjecie.ilosc IS NOT NULL THEN -ABS(dop_ilosc) ELSE dop_ilosc END AS dto_ilosc,
           dop_wartoscnetto AS dto_wartoscsprzedazynetto, dop_wartoscvat AS dto_wartoscsprzedazyvat,
           dop_wartoscbrutto AS dto_wartoscsprzedazybrutto, koszt.netto AS dto_wartoscmagazynowanetto,
           f_cena_wylicz_vat(koszt.netto, 1, sta_wartosc, true) AS dto_wartoscmagazynowavat,
           f_cena_wylicz_brutto(koszt.netto, 1, sta_wartosc, true) AS dto_wartoscmagazynowabrutto
    FROM t_dokumentypozycje
    LEFT JOIN t_stawkivat ON dop_idstawkivat = sta_id
    CROSS JOIN LATERAL (SELECT SUM(top_ilosc) AS ilosc, SUM(top_ilosc * top_cenanetto) AS netto FROM t_towarymagazynypartie
                        WHERE top_idpozycjidokumentu = dop_id OR top_idpozycjidokumentusprzedazy = dop_id) przyjecie
    CROSS JOIN LATERAL (SELECT COALESCE(SUM(tor_ilosc * tor_cenanetto), 0) - COALESCE(przyjecie.netto, 0) AS netto
                        FROM t_towarymagazynyrozchody
                        WHERE tor_idpozycjidokumentu = dop_id OR tor_idpozycjidokumentusprzedazy = dop_id) koszt
    WHERE dop_typ = 2 AND dop_idtowaru IS NOT NULL;

-- Document values per VAT rate


CREATE OR REPLACE FUNCTION f_json_tonumeric(p json) RETURNS numeric AS $$
    SELECT NULLIF(p #>> '{}', '')::numeric;
$$ LANGUAGE sql IMMUTABLE;

-- Payments (cash in > 0, out < 0) and their share per document

ALTER TABLE t_splaty ADD COLUMN IF NOT EXISTS spl_datautworzenia timestamp DEFAULT now(), ADD COLUMN IF NOT EXISTS spl_iddanychkontrahenta integer, ADD COLUMN IF NOT EXISTS spl_uwagi text;

-- Online payment transactions of orders (tra_status 6: completed)
CREATE TABLE IF NOT EXISTS t_transakcje (tra_id serial PRIMARY KEY);
ALTER TABLE t_transakcje ADD COLUMN IF NOT EXISTS tra_iddokumentu integer, ADD COLUMN IF NOT EXISTS tra_status integer,
    ADD COLUMN IF NOT EXISTS tra_kwota numeric, ADD COLUMN IF NOT EXISTS tra_datawprowadzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS tra_datazakonczenia timestamp, ADD COLUMN IF NOT EXISTS tra_identyfikatoroperatora varchar,
    ADD COLUMN IF NOT EXISTS tra_kanalplatnosci varchar, ADD COLUMN IF NOT EXISTS tra_kanalplatnoscinazwa varchar;

-- Events: dates (terminy) with their event, venue, status, location, group, theme, language,
-- organisers, dictionaries, staff and ticket counts

ALTER TABLE t_wydarzenia ADD COLUMN IF NOT EXISTS wyd_opis text,
    ADD COLUMN IF NOT EXISTS wyd_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS wyd_wartoscislownikow jsonb;

ALTER TABLE t_obiekty ADD COLUMN IF NOT EXISTS obi_opis text, ADD COLUMN IF NOT EXISTS obi_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS obi_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_statusyterminow (ste_id serial PRIMARY KEY);
ALTER TABLE t_statusyterminow ADD COLUMN IF NOT EXISTS ste_nazwa varchar, ADD COLUMN IF NOT EXISTS ste_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS ste_aktywny boolean NOT NULL DEFAULT true;


ALTER TABLE t_wydarzeniagrupy ADD COLUMN IF NOT EXISTS wyg_opis text,
    ADD COLUMN IF NOT EXISTS wyg_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS wyg_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS wyg_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_tematywydarzenkategorie (ktw_id serial PRIMARY KEY);
ALTER TABLE t_tematywydarzenkategorie ADD COLUMN IF NOT EXISTS ktw_nazwa varchar, ADD COLUMN IF NOT EXISTS ktw_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS ktw_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS ktw_wartoscislownikow jsonb;

ALTER TABLE t_tematywydarzen ADD COLUMN IF NOT EXISTS twd_opis text, ADD COLUMN IF NOT EXISTS twd_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS twd_wartoscislownikow jsonb;


ALTER TABLE t_terminy ADD COLUMN IF NOT EXISTS ter_idcennika integer,
    ADD COLUMN IF NOT EXISTS ter_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS ter_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_terminyiloscibiletow (til_id serial PRIMARY KEY);
ALTER TABLE t_terminyiloscibiletow ADD COLUMN IF NOT EXISTS til_idterminu integer,
    ADD COLUMN IF NOT EXISTS til_bilety_zarezerwowano integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_bilety_sprzedano integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_bilety_sprawdzono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_bilety_niewykupiono integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_bilety_zamowiono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_karnety_zarezerwowano integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_karnety_sprzedano integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_karnety_sprawdzono integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_karnety_niewykupiono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_karnety_zamowiono integer NOT NULL DEFAULT 0;

-- dictionaries (slo_kartoteki: the record kinds they tag) and their values
CREATE TABLE IF NOT EXISTS t_slowniki (slo_id serial PRIMARY KEY);
ALTER TABLE t_slowniki ADD COLUMN IF NOT EXISTS slo_nazwa varchar, ADD COLUMN IF NOT EXISTS slo_kartoteki integer[] NOT NULL DEFAULT '{}',
    ADD COLUMN IF NOT EXISTS slo_multiple boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_slownikiwartosci (slw_id serial PRIMARY KEY);
ALTER TABLE t_slownikiwartosci ADD COLUMN IF NOT EXISTS slw_idslownika integer, ADD COLUMN IF NOT EXISTS slw_wartosc varchar,
    ADD COLUMN IF NOT EXISTS slw_wartoscdlaklienta varchar, ADD COLUMN IF NOT EXISTS slw_wartoscdlaklienta_tlumaczenia text,
    ADD COLUMN IF NOT EXISTS slw_kolejnosc integer NOT NULL DEFAULT 0;


-- Price lists, tickets, passes, seats, bookings





CREATE TABLE IF NOT EXISTS t_sektory (sek_id serial PRIMARY KEY);
ALTER TABLE t_sektory ADD COLUMN IF NOT EXISTS sek_nazwa varchar, ADD COLUMN IF NOT EXISTS sek_kolejnosc integer NOT NULL DEFAULT 0;


CREATE TABLE IF NOT EXISTS t_rezerwacjekategorie (rek_id serial PRIMARY KEY);
ALTER TABLE t_rezerwacjekategorie ADD COLUMN IF NOT EXISTS rek_nazwa varchar;
-- rez_zarezerwowano .. rez_zamowiono: the booking's tickets per status (kept by a trigger on t_bilety)

ALTER TABLE t_rezerwacje ADD COLUMN IF NOT EXISTS rez_idterminu integer, ADD COLUMN IF NOT EXISTS rez_idkategorii integer,
    ADD COLUMN IF NOT EXISTS rez_idjezykakontaktu integer,
    ADD COLUMN IF NOT EXISTS rez_idodbiorcy integer,
    ADD COLUMN IF NOT EXISTS rez_idnabywcy integer, ADD COLUMN IF NOT EXISTS rez_idplatnika integer, ADD COLUMN IF NOT EXISTS rez_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS rez_anulowana timestamp, ADD COLUMN IF NOT EXISTS rez_osobakontaktowa varchar, ADD COLUMN IF NOT EXISTS rez_uwagi text,
    ADD COLUMN IF NOT EXISTS rez_zarezerwowano integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_sprzedano integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS rez_sprawdzono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_zwrocono_kasa integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS rez_zwrocono_rezerwacja integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_niewykupiono integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS rez_zamowiono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_wartoscislownikow jsonb;

-- bil_status: 0 booked, 1 sold, 2 checked, 3 returned to the till, 4 returned to the booking,
-- 5 not bought out, 6 ordered, 7 blocked, 8 cancelled, 9 settled


CREATE OR REPLACE FUNCTION f_rezerwacje_przelicz(p_idrezerwacji integer) RETURNS void AS $$
BEGIN
    UPDATE t_rezerwacje SET
        rez_zarezerwowano = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 0),
        rez_sprzedano = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 1),
        rez_sprawdzono = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 2),
        rez_zwrocono_kasa = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 3),
        rez_zwrocono_rezerwacja = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 4),
        rez_niewykupiono = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 5),
        rez_zamowiono = (SELECT COUNT(*) FROM t_bilety WHERE bil_idrezerwacji = rez_id AND bil_status = 6)
    WHERE rez_id = p_idrezerwacji;
END; $$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION f_bilety_rezerwacja() RETURNS trigger AS $$
BEGIN
    IF TG_OP <> 'DELETE' AND NEW.bil_idrezerwacji IS NOT NULL THEN
        PERFORM f_rezerwacje_przelicz(NEW.bil_idrezerwacji);
    END IF;
    IF TG_OP <> 'INSERT' AND OLD.bil_idrezerwacji IS NOT NULL THEN
        PERFORM f_rezerwacje_przelicz(OLD.bil_idrezerwacji);
    END IF;
    RETURN NULL;
END; $$ LANGUAGE plpgsql;

CREATE OR REPLACE TRIGGER tr_bilety_rezerwacja AFTER INSERT OR UPDATE OR DELETE ON t_bilety
    FOR EACH ROW EXECUTE FUNCTION f_bilety_rezerwacja();

CREATE OR REPLACE FUNCTION f_getstring_statusbiletu(p_status integer) RETURNS varchar AS $$
    SELECT CASE p_status WHEN 0 THEN 'Zarezerwowany' WHEN 1 THEN 'Sprzedany' WHEN 2 THEN 'Sprawdzony'
        WHEN 3 THEN 'Zwrócony do kasy' WHEN 4 THEN 'Zwrócony do rezerwacji' WHEN 5 THEN 'Niewykupiony'
        WHEN 6 THEN 'Zamówiony' WHEN 7 THEN 'Zablokowany' WHEN 8 THEN 'Anulowany' WHEN 9 THEN 'Rozliczony' ELSE '-' END::varchar;
$$ LANGUAGE sql IMMUTABLE;

-- contractor types and bank accounts (filter lists)
CREATE TABLE IF NOT EXISTS t_kontrahencitypy (kot_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencitypy ADD COLUMN IF NOT EXISTS kot_nazwa varchar, ADD COLUMN IF NOT EXISTS kot_formularzstandardowy integer,
    ADD COLUMN IF NOT EXISTS kot_filtrstandardowy integer, ADD COLUMN IF NOT EXISTS kot_filtrdomyslny boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_kontabankowe (kba_id serial PRIMARY KEY);
ALTER TABLE t_kontabankowe ADD COLUMN IF NOT EXISTS kba_nazwa varchar, ADD COLUMN IF NOT EXISTS kba_blokada boolean NOT NULL DEFAULT false;

-- Returns listing: one row per returned line of each return (correction) document made in the
-- period, with the document it returns. A return is a document of one of p_typyzwrotu that points
-- at the original (of one of p_typyoryginalu) by dok_idostatniegodokumentusprzedazy or
-- dok_iddokumentypoprzednie; its returned lines carry the returned quantity in dop_zwrot (or are
-- negative lines). wartosc/wartosc_netto/wartosc_vat: gross, net and VAT of the document's returned
-- lines. Null filters keep all.
CREATE OR REPLACE FUNCTION fr_zwroty_pozycje(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[], p_typyoryginalu integer[], p_typyzwrotu integer[])
RETURNS TABLE (id_oryginalu integer, numer_oryginalu varchar, oryginal_datawystawienia timestamp, datagodzina_sprzedazy timestamp,
    id_zwrotu integer, numer_zwrotu varchar, datagodzina_zwrotu timestamp, pracownik varchar, stanowisko varchar,
    forma_platnosci_zwrotu varchar, wartosc numeric, wartosc_netto numeric, wartosc_vat numeric, bilans numeric, komentarz text,
    kontrahent varchar, pozycja varchar, ilosc_na_oryginale numeric, ilosc_zwroconych numeric, voucher_id integer) AS $$
    SELECT id_oryginalu, numer_oryginalu, oryginal_datawystawienia, datagodzina_sprzedazy, id_zwrotu, numer_zwrotu, datagodzina_zwrotu,
           pracownik, stanowisko, forma_platnosci_zwrotu, SUM(brutto) OVER w, SUM(netto) OVER w, SUM(brutto - netto) OVER w, bilans,
           komentarz, kontrahent, pozycja, ilosc_na_oryginale, ilosc_zwroconych, voucher_id
    FROM (
        SELECT o.dok_id AS id_oryginalu, o.dok_numerpelny AS numer_oryginalu, o.dok_datawystawienia AS oryginal_datawystawienia,
               COALESCE(o.dok_datasprzedazy, o.dok_datautworzenia) AS datagodzina_sprzedazy, z.dok_id AS id_zwrotu,
               z.dok_numerpelny AS numer_zwrotu, z.dok_datautworzenia AS datagodzina_zwrotu,
               (COALESCE(pra_imie, '') || ' ' || COALESCE(pra_nazwisko, ''))::varchar AS pracownik, stn_nazwa AS stanowisko,
               dof_nazwa AS forma_platnosci_zwrotu, z.dok_bilans AS bilans, z.dok_komentarz AS komentarz, kod_nazwa AS kontrahent,
               zp.dop_nazwa AS pozycja,
               (SELECT SUM(op.dop_ilosc) FROM t_dokumentypozycje op WHERE op.dop_iddokumentu = o.dok_id AND op.dop_nazwa = zp.dop_nazwa)
                   AS ilosc_na_oryginale,
               z_ilosc.ilosc AS ilosc_zwroconych, zp.dop_idbonu AS voucher_id, zp.dop_id,
               z_ilosc.ilosc * zp.dop_cenabrutto AS brutto, f_cena_wylicz_netto(zp.dop_cenabrutto, z_ilosc.ilosc, sta_wartosc, false) AS netto
        FROM t_dokumenty z
        INNER JOIN t_dokumenty o ON (o.dok_id = z.dok_idostatniegodokumentusprzedazy OR o.dok_id = ANY (z.dok_iddokumentypoprzednie))
            AND o.dok_id <> z.dok_id
        INNER JOIN t_dokumentypozycje zp ON zp.dop_iddokumentu = z.dok_id AND (zp.dop_zwrot > 0 OR zp.dop_ilosc < 0)
        CROSS JOIN LATERAL (SELECT CASE WHEN zp.dop_zwrot > 0 THEN zp.dop_zwrot ELSE -zp.dop_ilosc END AS ilosc) z_ilosc
        LEFT JOIN t_stawkivat ON zp.dop_idstawkivat = sta_id
        LEFT JOIN t_pracownicy ON z.dok_idpracownika = pra_id
        LEFT JOIN t_stanowiska ON z.dok_idstanowiska = stn_id
        LEFT JOIN t_dokumentyformyplatnosci ON z.dok_idformyplatnosci = dof_id
        LEFT JOIN t_kontrahencidane ON z.dok_iddanychkontrahenta = kod_id
        WHERE z.dok_idtypudokumentu = ANY (p_typyzwrotu) AND o.dok_idtypudokumentu = ANY (p_typyoryginalu)
          AND COALESCE(z.dok_anulowany, false) = false
          AND (p_od IS NULL OR date(z.dok_datautworzenia) >= p_od) AND (p_do IS NULL OR date(z.dok_datautworzenia) <= p_do)
          AND (p_pracownicy IS NULL OR z.dok_idpracownika = ANY (p_pracownicy))
          AND (p_stanowiska IS NULL OR z.dok_idstanowiska = ANY (p_stanowiska))
          AND (p_formyplatnosci IS NULL OR z.dok_idformyplatnosci = ANY (p_formyplatnosci))
          AND (p_typyzwrotow IS NULL OR z.dok_idtypuzwrotu = ANY (p_typyzwrotow))
    ) l
    WINDOW w AS (PARTITION BY id_zwrotu)
    ORDER BY datagodzina_zwrotu, id_zwrotu, dop_id;
$$ LANGUAGE sql STABLE;

-- receipts (1) returned by a new receipt (1) or a receipt correction (20); read by the returns
-- listing and by the cash report (which sums the quantity per return)
CREATE OR REPLACE FUNCTION fr_zwroty_paragony(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[])
RETURNS TABLE (id_oryginalu integer, numer_oryginalu varchar, datagodzina_sprzedazy timestamp, id_zwrotu integer, numer_zwrotu varchar,
    datagodzina_zwrotu timestamp, pracownik varchar, stanowisko varchar, forma_platnosci_zwrotu varchar, wartosc numeric,
    wartosc_netto numeric, wartosc_vat numeric, bilans numeric, komentarz text, pozycja varchar, ilosc_na_oryginale numeric,
    ilosc_zwroconych numeric) AS $$
    SELECT id_oryginalu, numer_oryginalu, datagodzina_sprzedazy, id_zwrotu, numer_zwrotu, datagodzina_zwrotu, pracownik, stanowisko,
           forma_platnosci_zwrotu, wartosc, wartosc_netto, wartosc_vat, bilans, komentarz, pozycja, ilosc_na_oryginale, ilosc_zwroconych
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, p_formyplatnosci, p_typyzwrotow, ARRAY[1], ARRAY[1, 20]);
$$ LANGUAGE sql STABLE;

-- VAT invoices (2) corrected by correcting invoices (3); netto and vat of the returned lines
CREATE OR REPLACE FUNCTION fr_zwroty_faktury(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[])
RETURNS TABLE (id_korekty integer, numer_korekty varchar, datagodzina_zwrotu timestamp, id_faktury integer, numer_faktury varchar,
    faktura_datawystawienia timestamp, pracownik varchar, stanowisko varchar, forma_platnosci_zwrotu varchar, bilans numeric,
    netto numeric, vat numeric, kontrahent varchar, komentarz text, pozycja varchar, ilosc_na_oryginale numeric,
    ilosc_zwroconych numeric) AS $$
    SELECT id_zwrotu, numer_zwrotu, datagodzina_zwrotu, id_oryginalu, numer_oryginalu, oryginal_datawystawienia, pracownik, stanowisko,
           forma_platnosci_zwrotu, bilans, wartosc_netto, wartosc_vat, kontrahent, komentarz, pozycja, ilosc_na_oryginale,
           ilosc_zwroconych
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, p_formyplatnosci, p_typyzwrotow, ARRAY[2], ARRAY[3]);
$$ LANGUAGE sql STABLE;

-- free tickets issued (5) and returned (14)
CREATE OR REPLACE FUNCTION fr_zwroty_bezplatnych(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_typyzwrotow integer[])
RETURNS TABLE (id_zwrotu integer, numer_zwrotu varchar, datagodzina_zwrotu timestamp, numer_oryginalu varchar,
    oryginal_datawystawienia timestamp, pracownik varchar, stanowisko varchar, pozycja varchar, ilosc_zwroconych numeric) AS $$
    SELECT id_zwrotu, numer_zwrotu, datagodzina_zwrotu, numer_oryginalu, oryginal_datawystawienia, pracownik, stanowisko, pozycja,
           ilosc_zwroconych
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, NULL, p_typyzwrotow, ARRAY[5], ARRAY[14]);
$$ LANGUAGE sql STABLE;

-- voucher redemptions (18) and their corrections (19)
CREATE OR REPLACE FUNCTION fr_zwroty_rv(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[], p_typyzwrotow integer[])
RETURNS TABLE (krv_id integer, krv_numer varchar, krv_datagodzina timestamp, rv_numer varchar, rv_datawystawienia timestamp,
    voucher_id integer, pracownik varchar, stanowisko varchar, bilans numeric, komentarz text, pozycja varchar) AS $$
    SELECT id_zwrotu, numer_zwrotu, datagodzina_zwrotu, numer_oryginalu, oryginal_datawystawienia, voucher_id, pracownik, stanowisko,
           bilans, komentarz, pozycja
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, NULL, p_typyzwrotow, ARRAY[18], ARRAY[19]);
$$ LANGUAGE sql STABLE;

-- goods issues (10) and the issue documents correcting them (10, 21)
CREATE OR REPLACE FUNCTION fr_zwroty_wz(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[], p_typyzwrotow integer[])
RETURNS TABLE (id_korekty integer, numer_korekty varchar, numer_wz varchar, wz_datawystawienia timestamp, datagodzina_zwrotu timestamp,
    pracownik varchar, stanowisko varchar, netto numeric, vat numeric, bilans numeric, komentarz text, pozycja varchar,
    ilosc_na_oryginale numeric, ilosc_zwroconych numeric) AS $$
    SELECT id_zwrotu, numer_zwrotu, numer_oryginalu, oryginal_datawystawienia, datagodzina_zwrotu, pracownik, stanowisko,
           wartosc_netto, wartosc_vat, bilans, komentarz, pozycja, ilosc_na_oryginale, ilosc_zwroconych
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, NULL, p_typyzwrotow, ARRAY[10], ARRAY[10, 21]);
$$ LANGUAGE sql STABLE;

-- accounting notes (28) and their corrections (29)
CREATE OR REPLACE FUNCTION fr_zwroty_noty(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[])
RETURNS TABLE (id_korekty integer, numer_korekty varchar, numer_faktury varchar, faktura_datawystawienia timestamp,
    datagodzina_zwrotu timestamp, pracownik varchar, stanowisko varchar, bilans numeric, komentarz text, pozycja varchar,
    ilosc_na_oryginale numeric, ilosc_zwroconych numeric) AS $$
    SELECT id_zwrotu, numer_zwrotu, numer_oryginalu, oryginal_datawystawienia, datagodzina_zwrotu, pracownik, stanowisko, bilans,
           komentarz, pozycja, ilosc_na_oryginale, ilosc_zwroconych
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, p_formyplatnosci, p_typyzwrotow, ARRAY[28], ARRAY[29]);
$$ LANGUAGE sql STABLE;

ALTER TABLE t_obiekty ADD COLUMN IF NOT EXISTS obi_idwizualizacji integer, ADD COLUMN IF NOT EXISTS obi_iloscwizualizacji integer;

CREATE TABLE IF NOT EXISTS t_przepustki (prz_id serial PRIMARY KEY);
ALTER TABLE t_przepustki ADD COLUMN IF NOT EXISTS prz_aktywna boolean,
    ADD COLUMN IF NOT EXISTS prz_datawprowadzenia timestamp, ADD COLUMN IF NOT EXISTS prz_firma varchar,
    ADD COLUMN IF NOT EXISTS prz_iddanychkontrahenta integer, ADD COLUMN IF NOT EXISTS prz_identyfikator varchar,
    ADD COLUMN IF NOT EXISTS prz_idkategorii integer, ADD COLUMN IF NOT EXISTS prz_idpracownika integer,
    ADD COLUMN IF NOT EXISTS prz_idtranspondera integer, ADD COLUMN IF NOT EXISTS prz_imie varchar,
    ADD COLUMN IF NOT EXISTS prz_nazwisko varchar, ADD COLUMN IF NOT EXISTS prz_powod varchar,
    ADD COLUMN IF NOT EXISTS prz_uuid varchar, ADD COLUMN IF NOT EXISTS prz_waznado timestamp,
    ADD COLUMN IF NOT EXISTS prz_waznaod timestamp;
CREATE TABLE IF NOT EXISTS t_przepustkikategorie (prk_id serial PRIMARY KEY);
ALTER TABLE t_przepustkikategorie ADD COLUMN IF NOT EXISTS prk_idwzorcawydruku integer,
    ADD COLUMN IF NOT EXISTS prk_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_punktykontroli (pko_id serial PRIMARY KEY);
ALTER TABLE t_punktykontroli ADD COLUMN IF NOT EXISTS pko_czestoscodswiezania integer,
    ADD COLUMN IF NOT EXISTS pko_idpunktupowiazanego integer, ADD COLUMN IF NOT EXISTS pko_idstrefy integer,
    ADD COLUMN IF NOT EXISTS pko_nazwa varchar, ADD COLUMN IF NOT EXISTS pko_wyjscie boolean;

ALTER TABLE t_rabaty ADD COLUMN IF NOT EXISTS rab_dnitygodnia integer[], ADD COLUMN IF NOT EXISTS rab_do timestamp,
    ADD COLUMN IF NOT EXISTS rab_dostepnosci integer[], ADD COLUMN IF NOT EXISTS rab_godzina_do timestamp,
    ADD COLUMN IF NOT EXISTS rab_godzina_od timestamp, ADD COLUMN IF NOT EXISTS rab_idkategoriikartklienta integer[],
    ADD COLUMN IF NOT EXISTS rab_idwzorcawydruku integer, ADD COLUMN IF NOT EXISTS rab_kodrabatowyliczbaminut integer,
    ADD COLUMN IF NOT EXISTS rab_kodrabatowywaznoscdata timestamp, ADD COLUMN IF NOT EXISTS rab_od timestamp, ADD COLUMN IF NOT EXISTS rab_piu_idznizki integer,
    ADD COLUMN IF NOT EXISTS rab_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS rab_rabatowanaliczba integer, ADD COLUMN IF NOT EXISTS rab_typ smallint,
    ADD COLUMN IF NOT EXISTS rab_typypozycji integer[], ADD COLUMN IF NOT EXISTS rab_zawszedostepny boolean,
    ADD COLUMN IF NOT EXISTS rab_zezwalajnanowekody boolean;

ALTER TABLE t_rezerwacje ADD COLUMN IF NOT EXISTS rez_blokadabiletow boolean, ADD COLUMN IF NOT EXISTS rez_datamodyfikacji timestamp, ADD COLUMN IF NOT EXISTS rez_fakturavat boolean,
    ADD COLUMN IF NOT EXISTS rez_identyfikator varchar,
    ADD COLUMN IF NOT EXISTS rez_idsesji varchar,
    ADD COLUMN IF NOT EXISTS rez_osobakontaktowaemail varchar, ADD COLUMN IF NOT EXISTS rez_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS rez_potwierdzicdo timestamp, ADD COLUMN IF NOT EXISTS rez_potwierdzona timestamp,
    ADD COLUMN IF NOT EXISTS rez_wykupicdo timestamp, ADD COLUMN IF NOT EXISTS rez_wykupiona timestamp;

ALTER TABLE t_rezerwacjekategorie ADD COLUMN IF NOT EXISTS rek_nadmiarowemiejsca smallint, ADD COLUMN IF NOT EXISTS rek_slownikirezerwacji integer[],
    ADD COLUMN IF NOT EXISTS rek_slownikirezerwacjiwymagane integer[];

ALTER TABLE t_sektory ADD COLUMN IF NOT EXISTS sek_poladodatkowe jsonb;



ALTER TABLE t_splaty ADD COLUMN IF NOT EXISTS spl_iddanychsprzedawcy integer,
    ADD COLUMN IF NOT EXISTS spl_idkartyprzedplaconej integer, ADD COLUMN IF NOT EXISTS spl_idkursu integer, ADD COLUMN IF NOT EXISTS spl_idwaluty integer,
    ADD COLUMN IF NOT EXISTS spl_idwzorcadokumentow integer,
    ADD COLUMN IF NOT EXISTS spl_kwotawaluta numeric, ADD COLUMN IF NOT EXISTS spl_miejscewystawienia varchar, ADD COLUMN IF NOT EXISTS spl_numerzewnetrzny varchar;



CREATE TABLE IF NOT EXISTS t_strefy (str_id serial PRIMARY KEY);
ALTER TABLE t_strefy ADD COLUMN IF NOT EXISTS str_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_tantiemy (tan_id serial PRIMARY KEY);
ALTER TABLE t_tantiemy ADD COLUMN IF NOT EXISTS tan_nazwa varchar, ADD COLUMN IF NOT EXISTS tan_umowa varchar;



ALTER TABLE t_terminy ADD COLUMN IF NOT EXISTS ter_idschematukontroli integer;

CREATE TABLE IF NOT EXISTS t_terminymiejsca ();
ALTER TABLE t_terminymiejsca ADD COLUMN IF NOT EXISTS tmi_idmiejsca integer,
    ADD COLUMN IF NOT EXISTS tmi_idterminu integer, ADD COLUMN IF NOT EXISTS tmi_ilosc integer,
    ADD COLUMN IF NOT EXISTS tmi_wylaczone boolean;






ALTER TABLE t_wydarzenia ADD COLUMN IF NOT EXISTS wyd_idsprzedawcy integer,
    ADD COLUMN IF NOT EXISTS wyd_kolor varchar, ADD COLUMN IF NOT EXISTS wyd_maxiloscrezerwacji integer, ADD COLUMN IF NOT EXISTS wyd_nazwa_tlumaczenia varchar,
    ADD COLUMN IF NOT EXISTS wyd_obslugajezykow smallint, ADD COLUMN IF NOT EXISTS wyd_obslugajezykowwymagana boolean,
    ADD COLUMN IF NOT EXISTS wyd_obslugatematow smallint, ADD COLUMN IF NOT EXISTS wyd_obslugatematowwymagana boolean,
    ADD COLUMN IF NOT EXISTS wyd_typwyswietlaniaczasuterminu integer, ADD COLUMN IF NOT EXISTS wyd_uczestnicy smallint;

CREATE TABLE IF NOT EXISTS t_wydarzeniatantiemy ();
ALTER TABLE t_wydarzeniatantiemy ADD COLUMN IF NOT EXISTS wta_idtantiemy integer,
    ADD COLUMN IF NOT EXISTS wta_idwydarzenia integer, ADD COLUMN IF NOT EXISTS wta_umowa varchar,
    ADD COLUMN IF NOT EXISTS wta_wartosc numeric;

-- Prices: cena * ilosc at VAT rate stawka (percent); p_odnetto tells whether the price is net or gross.
-- VAT is rounded to grosze; net = gross - VAT, gross = net + VAT.






-- Barcode of a ticket (1), pass (2), voucher (4, 12), pass card (7)...: the 16 digits KodKreskowy builds, the type
-- on 2 digits, then the id on 9 digits with the last 5 characters of the identifier ('00000' when shorter) between them.
CREATE OR REPLACE FUNCTION f_kodkreskowy(typ integer, id integer, identyfikator varchar) RETURNS varchar AS $$
    SELECT lpad(typ::text, 2, '0') || substr(i, 1, 1) || substr(d, 1, 3) || substr(i, 2, 1) || substr(d, 4, 3)
        || substr(i, 3, 1) || substr(d, 7, 2) || substr(i, 4, 1) || substr(d, 9, 1) || substr(i, 5, 1)
    FROM (SELECT lpad(id::text, 9, '0') AS d,
                 CASE WHEN length(COALESCE(identyfikator, '')) < 5 THEN '00000' ELSE right(identyfikator, 5) END AS i) k;
$$ LANGUAGE sql IMMUTABLE;

-- Day of the week (extract(dow): 0 = Sunday) and month (1-12) names.
CREATE OR REPLACE FUNCTION f_getstring_dzientygodnia(dzien integer) RETURNS varchar AS $$
    SELECT (ARRAY['niedziela','poniedziałek','wtorek','środa','czwartek','piątek','sobota'])[dzien + 1];
$$ LANGUAGE sql IMMUTABLE;

CREATE OR REPLACE FUNCTION f_getstring_miesiac(miesiac integer) RETURNS varchar AS $$
    SELECT (ARRAY['styczeń','luty','marzec','kwiecień','maj','czerwiec','lipiec','sierpień','wrzesień',
        'październik','listopad','grudzień'])[miesiac];
$$ LANGUAGE sql IMMUTABLE;

-- Kind of a document line (dop_typ), as TypPozycjiDokumentu numbers them.
CREATE OR REPLACE FUNCTION f_getstring_typpozycjidokumentu(typ integer) RETURNS varchar AS $$
    SELECT CASE typ WHEN 1 THEN 'bilet' WHEN 2 THEN 'towar' WHEN 3 THEN 'pozycja dokumentu kasowego'
        WHEN 4 THEN 'karnet' WHEN 5 THEN 'voucher' WHEN 6 THEN 'minuty' WHEN 7 THEN 'pakiet voucherów'
        WHEN 8 THEN 'darowizna' WHEN 9 THEN 'bilet abonamentowy' WHEN 10 THEN 'depozyt'
        WHEN 11 THEN 'zasilenie' WHEN 13 THEN 'rozliczenie parkingu' END;
$$ LANGUAGE sql IMMUTABLE;

-- Voivodeship of a postal code, from the postal code register.
CREATE OR REPLACE FUNCTION f_admin_kod_na_wojewodztwo(kod varchar) RETURNS varchar AS $$
    SELECT string_agg(DISTINCT kpo_wojewodztwo, ',') FROM t_kodypocztowe WHERE kpo_kod = kod;
$$ LANGUAGE sql STABLE;

-- ===== internal messages (send, read) =====
-- A message from the employee id_wykonawcy; with wysylka it is sent at once: every employee named in the
-- employee arrays, or belonging to a department or group named in theirs, gets a recipient row.
CREATE OR REPLACE FUNCTION f_wiadomosciwewnetrzne_dodaj(id_akcji integer, id_wykonawcy integer, id_kategorii integer,
    temat varchar, tresc text, id_typu integer, pracownicy_do integer[], pracownicy_dw integer[], pracownicy_udw integer[],
    dzialy_do integer[], dzialy_dw integer[], dzialy_udw integer[], grupy_do integer[], grupy_dw integer[], grupy_udw integer[],
    id_poprzedniej integer, wysylka boolean, OUT status integer, OUT komunikat varchar, OUT id integer) AS $$
DECLARE
    pracownicy integer[] := coalesce(pracownicy_do, '{}') || coalesce(pracownicy_dw, '{}') || coalesce(pracownicy_udw, '{}');
    dzialy integer[] := coalesce(dzialy_do, '{}') || coalesce(dzialy_dw, '{}') || coalesce(dzialy_udw, '{}');
    grupy integer[] := coalesce(grupy_do, '{}') || coalesce(grupy_dw, '{}') || coalesce(grupy_udw, '{}');
BEGIN
    INSERT INTO t_wiadomosciwewnetrzne (www_idkategorii, www_idtypu, www_temat, www_tresc, www_idnadawcy, www_idpoprzedniej,
            www_datawyslania, www_adresacipracownicydo, www_adresacipracownicydw, www_adresacipracownicyudw,
            www_adresacidzialydo, www_adresacidzialydw, www_adresacidzialyudw, www_adresacigrupydo, www_adresacigrupydw, www_adresacigrupyudw)
        VALUES (id_kategorii, coalesce(id_typu, 1), temat, tresc, id_wykonawcy, id_poprzedniej,
            CASE WHEN wysylka THEN now() END, coalesce(pracownicy_do, '{}'), coalesce(pracownicy_dw, '{}'), coalesce(pracownicy_udw, '{}'),
            coalesce(dzialy_do, '{}'), coalesce(dzialy_dw, '{}'), coalesce(dzialy_udw, '{}'),
            coalesce(grupy_do, '{}'), coalesce(grupy_dw, '{}'), coalesce(grupy_udw, '{}'))
        RETURNING www_id INTO id;
    IF wysylka THEN
        INSERT INTO t_wiadomosciwewnetrzneadresaci (wwa_idwiadomosci, wwa_idpracownika)
            SELECT id, pra_id FROM t_pracownicy
            WHERE pra_id = ANY (pracownicy) OR pra_iddzialu = ANY (dzialy) OR pra_idgrupy = ANY (grupy) OR pra_idgrup && grupy;
        UPDATE t_wiadomosciwewnetrzne SET www_liczbaadresatow = (SELECT count(*) FROM t_wiadomosciwewnetrzneadresaci
            WHERE wwa_idwiadomosci = id) WHERE www_id = id;
    END IF;
    INSERT INTO t_logi (log_idpracownika, log_idakcji, log_opis)
        VALUES (id_wykonawcy, id_akcji, CASE WHEN wysylka THEN 'Wysłanie' ELSE 'Zapis' END || ' wiadomości ' || id::text);
    status := 0;
    komunikat := '';
END;
$$ LANGUAGE plpgsql;

-- The employee id_wykonawcy has read the message: its recipient row gets the date (once) and the message its count.
CREATE OR REPLACE FUNCTION f_wiadomosciwewnetrzne_odczytaj(id_akcji integer, id_wykonawcy integer, id_wiadomosci integer,
    OUT status integer, OUT komunikat varchar) AS $$
BEGIN
    UPDATE t_wiadomosciwewnetrzneadresaci SET wwa_dataodczytania = now()
        WHERE wwa_idwiadomosci = id_wiadomosci AND wwa_idpracownika = id_wykonawcy AND wwa_dataodczytania IS NULL;
    IF NOT FOUND THEN
        status := 0;
        komunikat := '';
        RETURN;
    END IF;
    UPDATE t_wiadomosciwewnetrzne SET www_liczbaadresatowodczytano = www_liczbaadresatowodczytano + 1 WHERE www_id = id_wiadomosci;
    status := 0;
    komunikat := '';
END;
$$ LANGUAGE plpgsql;

-- ===== documents browse, details and print =====
-- What the documents window (browse, details, printouts) reads beyond the blocks above.
-- A delivery address with its country under the prefix the document join reads it with.
ALTER TABLE t_adresydostaw ADD COLUMN IF NOT EXISTS ado_idkraju integer;
CREATE OR REPLACE VIEW v_adresydostaw AS
    SELECT t_adresydostaw.*, kra_id AS adresdostawykraj_kra_id, kra_nazwa AS adresdostawykraj_kra_nazwa
    FROM t_adresydostaw LEFT JOIN t_kraje ON ado_idkraju = kra_id;

-- Document printout templates: wzd_wzorzec is the XML of the sections a printout shows
-- (<wzorzec><sekcja name="..."><pozycja name="..."><widoczna>1</widoczna></pozycja></sekcja></wzorzec>),
-- wzd_idtypowdokumentow the document types it is meant for; a document names its own in dok_idwzorcadokumentow.
CREATE TABLE IF NOT EXISTS t_wzorcedokumentow (wzd_id serial PRIMARY KEY);
ALTER TABLE t_wzorcedokumentow ADD COLUMN IF NOT EXISTS wzd_nazwa varchar, ADD COLUMN IF NOT EXISTS wzd_idtypowdokumentow integer[],
    ADD COLUMN IF NOT EXISTS wzd_zablokowany boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS wzd_wzorzec text;

-- ===== report functions (preview, export, print, templates, last filters, chart, pivot) =====
-- Consents (005 Zgoda, read when a report's filters are built: the contractor-consents filter) and
-- their settings per module; a consent without a row for this module is not shown in it.
CREATE TABLE IF NOT EXISTS t_zgody (
    zgo_id serial PRIMARY KEY,
    zgo_nazwa varchar(200) NOT NULL,
    zgo_tresc text,
    zgo_aktywna boolean NOT NULL DEFAULT true,
    zgo_kolejnosc integer NOT NULL DEFAULT 0,
    zgo_rodzajekontrahentow integer[]
);
CREATE TABLE IF NOT EXISTS t_zgodymoduly (
    zgm_id serial PRIMARY KEY,
    zgm_idzgody integer NOT NULL REFERENCES t_zgody(zgo_id),
    zgm_idmodulu integer NOT NULL,
    zgm_wartoscdomyslna boolean NOT NULL DEFAULT false,
    zgm_wymagane boolean NOT NULL DEFAULT false
);
