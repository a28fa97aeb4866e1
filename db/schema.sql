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

-- ===== reports: 12 (listings and goods) =====
-- Tables, views and functions read by the listings (Zestawienia) and goods (Towary) reports.
-- Written so that they load whatever other blocks already created: each table is made with its key
-- only if it is missing, then gets the columns these reports read.

-- VAT rates (sta_wartosc in percent), goods and their dictionaries
CREATE TABLE IF NOT EXISTS t_stawkivat (sta_id serial PRIMARY KEY);
ALTER TABLE t_stawkivat ADD COLUMN IF NOT EXISTS sta_nazwa varchar, ADD COLUMN IF NOT EXISTS sta_wartosc numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS sta_ptu varchar, ADD COLUMN IF NOT EXISTS sta_zwolniona boolean NOT NULL DEFAULT false,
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
CREATE TABLE IF NOT EXISTS t_kraje (kra_id serial PRIMARY KEY);
ALTER TABLE t_kraje ADD COLUMN IF NOT EXISTS kra_nazwa varchar, ADD COLUMN IF NOT EXISTS kra_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS kra_aktywny boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS kra_domyslny boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS kra_maskakodupocztowego varchar, ADD COLUMN IF NOT EXISTS kra_nip_regex varchar;
CREATE TABLE IF NOT EXISTS t_kodypocztowe (kpo_id serial PRIMARY KEY);
ALTER TABLE t_kodypocztowe ADD COLUMN IF NOT EXISTS kpo_idkraju integer, ADD COLUMN IF NOT EXISTS kpo_kod varchar,
    ADD COLUMN IF NOT EXISTS kpo_wojewodztwo varchar, ADD COLUMN IF NOT EXISTS kpo_powiat varchar, ADD COLUMN IF NOT EXISTS kpo_gmina varchar,
    ADD COLUMN IF NOT EXISTS kpo_miejscowosc varchar, ADD COLUMN IF NOT EXISTS kpo_ulica varchar;
CREATE TABLE IF NOT EXISTS t_kontrahencikategorie (kok_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencikategorie ADD COLUMN IF NOT EXISTS kok_nazwa varchar, ADD COLUMN IF NOT EXISTS kok_symbol varchar,
    ADD COLUMN IF NOT EXISTS kok_domyslna boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS kok_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS kok_datamodyfikacji timestamp;
CREATE TABLE IF NOT EXISTS t_kontrahencisposobydodania (ksd_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencisposobydodania ADD COLUMN IF NOT EXISTS ksd_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_kontrahencitypy (kot_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencitypy ADD COLUMN IF NOT EXISTS kot_nazwa varchar, ADD COLUMN IF NOT EXISTS kot_formularzstandardowy integer,
    ADD COLUMN IF NOT EXISTS kot_filtrstandardowy integer, ADD COLUMN IF NOT EXISTS kot_filtrdomyslny boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_kontrahenci (kon_id serial PRIMARY KEY);
ALTER TABLE t_kontrahenci ADD COLUMN IF NOT EXISTS kon_iddanych integer, ADD COLUMN IF NOT EXISTS kon_idkategorii integer,
    ADD COLUMN IF NOT EXISTS kon_symbol varchar, ADD COLUMN IF NOT EXISTS kon_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS kon_login varchar,
    ADD COLUMN IF NOT EXISTS kon_email varchar, ADD COLUMN IF NOT EXISTS kon_telefon varchar, ADD COLUMN IF NOT EXISTS kon_telefonkomorkowy varchar,
    ADD COLUMN IF NOT EXISTS kon_osobakontaktowa varchar, ADD COLUMN IF NOT EXISTS kon_rodzaj integer, ADD COLUMN IF NOT EXISTS kon_typ integer[],
    ADD COLUMN IF NOT EXISTS kon_sposobdodania integer, ADD COLUMN IF NOT EXISTS kon_idjezykakontaktu integer,
    ADD COLUMN IF NOT EXISTS kon_edokumenty boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS kon_zgody jsonb,
    ADD COLUMN IF NOT EXISTS kon_wartoscislownikow jsonb, ADD COLUMN IF NOT EXISTS kon_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS kon_datamodyfikacji timestamp, ADD COLUMN IF NOT EXISTS kon_usuniety boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS kon_zapomniany timestamp, ADD COLUMN IF NOT EXISTS kon_ograniczenieprzetwarzania timestamp,
    ADD COLUMN IF NOT EXISTS kon_ukryty timestamp;
CREATE TABLE IF NOT EXISTS t_kontrahencidane (kod_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencidane ADD COLUMN IF NOT EXISTS kod_idkontrahenta integer, ADD COLUMN IF NOT EXISTS kod_nazwa varchar,
    ADD COLUMN IF NOT EXISTS kod_imie varchar, ADD COLUMN IF NOT EXISTS kod_nazwisko varchar, ADD COLUMN IF NOT EXISTS kod_adres varchar,
    ADD COLUMN IF NOT EXISTS kod_kod varchar, ADD COLUMN IF NOT EXISTS kod_miejscowosc varchar, ADD COLUMN IF NOT EXISTS kod_idkraju integer,
    ADD COLUMN IF NOT EXISTS kod_nip varchar, ADD COLUMN IF NOT EXISTS kod_pesel varchar, ADD COLUMN IF NOT EXISTS kod_knazwa varchar,
    ADD COLUMN IF NOT EXISTS kod_kadres varchar, ADD COLUMN IF NOT EXISTS kod_kkod varchar, ADD COLUMN IF NOT EXISTS kod_kmiejscowosc varchar,
    ADD COLUMN IF NOT EXISTS kod_kidkraju integer;
CREATE OR REPLACE VIEW v_kontrahenci AS
    SELECT kon_id, kon_idkategorii, kon_email, kon_telefon, kon_usuniety, kod_id, kod_nazwa, kod_imie, kod_nazwisko, kod_adres, kod_kod,
           kod_miejscowosc, kod_idkraju, kod_nip
    FROM t_kontrahenci LEFT JOIN t_kontrahencidane ON kon_iddanych = kod_id;
CREATE TABLE IF NOT EXISTS t_adresydostaw (ado_id serial PRIMARY KEY);
ALTER TABLE t_adresydostaw ADD COLUMN IF NOT EXISTS ado_idkontrahenta integer, ADD COLUMN IF NOT EXISTS ado_imie varchar,
    ADD COLUMN IF NOT EXISTS ado_nazwisko varchar, ADD COLUMN IF NOT EXISTS ado_nazwafirmy varchar, ADD COLUMN IF NOT EXISTS ado_adres varchar,
    ADD COLUMN IF NOT EXISTS ado_ulica varchar, ADD COLUMN IF NOT EXISTS ado_kod varchar, ADD COLUMN IF NOT EXISTS ado_miejscowosc varchar,
    ADD COLUMN IF NOT EXISTS ado_telefon varchar, ADD COLUMN IF NOT EXISTS ado_email varchar, ADD COLUMN IF NOT EXISTS ado_uwagi text;

-- Documents: types, subtypes, payment forms, categories and the lookups the document join reads
CREATE TABLE IF NOT EXISTS t_dokumentytypy (dot_id serial PRIMARY KEY);
ALTER TABLE t_dokumentytypy ADD COLUMN IF NOT EXISTS dot_nazwa varchar, ADD COLUMN IF NOT EXISTS dot_skrot varchar,
    ADD COLUMN IF NOT EXISTS dot_edokumenty integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dot_idzewnetrzne varchar;
CREATE TABLE IF NOT EXISTS t_dokumentypodtypy (dpt_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypodtypy ADD COLUMN IF NOT EXISTS dpt_idtypudokumentu integer, ADD COLUMN IF NOT EXISTS dpt_nazwa varchar,
    ADD COLUMN IF NOT EXISTS dpt_skrot varchar, ADD COLUMN IF NOT EXISTS dpt_nazwanadokumencie varchar;
CREATE TABLE IF NOT EXISTS t_dokumentyformyplatnosci (dof_id serial PRIMARY KEY);
ALTER TABLE t_dokumentyformyplatnosci ADD COLUMN IF NOT EXISTS dof_nazwa varchar, ADD COLUMN IF NOT EXISTS dof_nazwanadokumencie varchar,
    ADD COLUMN IF NOT EXISTS dof_nazwanaparagonie varchar, ADD COLUMN IF NOT EXISTS dof_czygotowka boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS dof_wybieralna boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS dof_systemowa boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS dof_czysplata boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS dof_dostepnosci integer[];
CREATE TABLE IF NOT EXISTS t_dokumentykategorie (dka_id serial PRIMARY KEY);
ALTER TABLE t_dokumentykategorie ADD COLUMN IF NOT EXISTS dka_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_kasy (kas_id serial PRIMARY KEY);
ALTER TABLE t_kasy ADD COLUMN IF NOT EXISTS kas_nazwa varchar, ADD COLUMN IF NOT EXISTS kas_stankoncowy numeric;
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
    ADD COLUMN IF NOT EXISTS rab_aktywny boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS rab_archiwum boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS rab_typ integer, ADD COLUMN IF NOT EXISTS rab_typypozycji integer[],
    ADD COLUMN IF NOT EXISTS rab_zawszedostepny boolean NOT NULL DEFAULT true;

-- A return / correction points at the documents it corrects (dok_iddokumentypoprzednie) and has
-- a return type (dok_idtypuzwrotu).
CREATE TABLE IF NOT EXISTS t_dokumenty (dok_id serial PRIMARY KEY);
ALTER TABLE t_dokumenty ADD COLUMN IF NOT EXISTS dok_idtypudokumentu integer, ADD COLUMN IF NOT EXISTS dok_idpodtypu integer,
    ADD COLUMN IF NOT EXISTS dok_idformyplatnosci integer, ADD COLUMN IF NOT EXISTS dok_idkategorii integer,
    ADD COLUMN IF NOT EXISTS dok_numerpelny varchar, ADD COLUMN IF NOT EXISTS dok_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS dok_datawystawienia timestamp, ADD COLUMN IF NOT EXISTS dok_datasprzedazy timestamp,
    ADD COLUMN IF NOT EXISTS dok_dataobowiazkupodatkowego timestamp, ADD COLUMN IF NOT EXISTS dok_terminplatnosci timestamp,
    ADD COLUMN IF NOT EXISTS dok_wartoscbrutto numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dok_wartoscnetto numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS dok_wartoscvat numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dok_bilans numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS dok_anulowany boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS dok_splacone boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS dok_status integer, ADD COLUMN IF NOT EXISTS dok_komentarz text, ADD COLUMN IF NOT EXISTS dok_uwagi text,
    ADD COLUMN IF NOT EXISTS dok_idpracownika integer, ADD COLUMN IF NOT EXISTS dok_idstanowiska integer, ADD COLUMN IF NOT EXISTS dok_idkasy integer,
    ADD COLUMN IF NOT EXISTS dok_idnumeracji integer, ADD COLUMN IF NOT EXISTS dok_idsposobudostawy integer,
    ADD COLUMN IF NOT EXISTS dok_iddanychsprzedawcy integer, ADD COLUMN IF NOT EXISTS dok_iddanychwystawcy integer,
    ADD COLUMN IF NOT EXISTS dok_iddanychkontrahenta integer, ADD COLUMN IF NOT EXISTS dok_iddanychodbiorcy integer,
    ADD COLUMN IF NOT EXISTS dok_idklienta integer, ADD COLUMN IF NOT EXISTS dok_iddokumentusprzedazy integer,
    ADD COLUMN IF NOT EXISTS dok_idadresudostawy integer, ADD COLUMN IF NOT EXISTS dok_punktodbioru varchar,
    ADD COLUMN IF NOT EXISTS dok_paragon_nip_wartosc varchar, ADD COLUMN IF NOT EXISTS dok_jpk_kody integer[],
    ADD COLUMN IF NOT EXISTS dok_statystyka_idkraju integer, ADD COLUMN IF NOT EXISTS dok_statystyka_kodpocztowy varchar,
    ADD COLUMN IF NOT EXISTS dok_fakturadoparagonu boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS dok_paragonzerujacyprzedfaktura boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS dok_dokumentdowz boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS dok_iddokumentypoprzednie integer[],
    ADD COLUMN IF NOT EXISTS dok_iddokumentynastepne integer[], ADD COLUMN IF NOT EXISTS dok_idtypuzwrotu integer;
-- dop_typ: 1 ticket, 2 goods; dop_zwrot: quantity returned from the line
CREATE TABLE IF NOT EXISTS t_dokumentypozycje (dop_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypozycje ADD COLUMN IF NOT EXISTS dop_iddokumentu integer, ADD COLUMN IF NOT EXISTS dop_typ integer,
    ADD COLUMN IF NOT EXISTS dop_nazwa varchar, ADD COLUMN IF NOT EXISTS dop_ilosc numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS dop_zwrot numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dop_cenabrutto numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS dop_wartoscbrutto numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dop_wartoscnetto numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS dop_wartoscvat numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dop_idstawkivat integer,
    ADD COLUMN IF NOT EXISTS dop_idrabatu integer, ADD COLUMN IF NOT EXISTS dop_idtowaru integer, ADD COLUMN IF NOT EXISTS dop_idmagazynu integer,
    ADD COLUMN IF NOT EXISTS dop_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS dop_idbonu integer, ADD COLUMN IF NOT EXISTS dop_rozchody integer[];
CREATE TABLE IF NOT EXISTS t_dokumentypozycjebilety (dpb_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypozycjebilety ADD COLUMN IF NOT EXISTS dpb_idpozycjidokumentu integer, ADD COLUMN IF NOT EXISTS dpb_idterminu integer,
    ADD COLUMN IF NOT EXISTS dpb_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS dpb_idrezerwacji integer,
    ADD COLUMN IF NOT EXISTS dpb_iloscsprzedanych numeric NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS dpb_ilosczwroconych numeric NOT NULL DEFAULT 0;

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
CREATE OR REPLACE VIEW v_dokumentystawkivat AS
    SELECT dop_iddokumentu, dop_idstawkivat AS sta_id, SUM(dop_wartoscbrutto) AS wartoscbrutto, SUM(dop_wartoscnetto) AS wartoscnetto,
           SUM(dop_wartoscvat) AS wartoscvat
    FROM t_dokumentypozycje GROUP BY dop_iddokumentu, dop_idstawkivat;

CREATE OR REPLACE FUNCTION f_json_tonumeric(p json) RETURNS numeric AS $$
    SELECT NULLIF(p #>> '{}', '')::numeric;
$$ LANGUAGE sql IMMUTABLE;

-- Payments (cash in > 0, out < 0) and their share per document
CREATE TABLE IF NOT EXISTS t_splaty (spl_id serial PRIMARY KEY);
ALTER TABLE t_splaty ADD COLUMN IF NOT EXISTS spl_numerpelny varchar, ADD COLUMN IF NOT EXISTS spl_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS spl_data timestamp, ADD COLUMN IF NOT EXISTS spl_kwota numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS spl_anulowana boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS spl_idformyplatnosci integer,
    ADD COLUMN IF NOT EXISTS spl_idtypudokumentu integer, ADD COLUMN IF NOT EXISTS spl_iddanychkontrahenta integer,
    ADD COLUMN IF NOT EXISTS spl_idpracownika integer, ADD COLUMN IF NOT EXISTS spl_idstanowiska integer,
    ADD COLUMN IF NOT EXISTS spl_idkasy integer, ADD COLUMN IF NOT EXISTS spl_uwagi text;
CREATE TABLE IF NOT EXISTS t_dokumentysplaty (dos_id serial PRIMARY KEY);
ALTER TABLE t_dokumentysplaty ADD COLUMN IF NOT EXISTS dos_idsplaty integer, ADD COLUMN IF NOT EXISTS dos_iddokumentu integer,
    ADD COLUMN IF NOT EXISTS dos_kwota numeric NOT NULL DEFAULT 0;
-- Online payment transactions of orders (tra_status 6: completed)
CREATE TABLE IF NOT EXISTS t_transakcje (tra_id serial PRIMARY KEY);
ALTER TABLE t_transakcje ADD COLUMN IF NOT EXISTS tra_iddokumentu integer, ADD COLUMN IF NOT EXISTS tra_status integer,
    ADD COLUMN IF NOT EXISTS tra_kwota numeric, ADD COLUMN IF NOT EXISTS tra_datawprowadzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS tra_datazakonczenia timestamp, ADD COLUMN IF NOT EXISTS tra_identyfikatoroperatora varchar,
    ADD COLUMN IF NOT EXISTS tra_kanalplatnosci varchar, ADD COLUMN IF NOT EXISTS tra_kanalplatnoscinazwa varchar;

-- Events: dates (terminy) with their event, venue, status, location, group, theme, language,
-- organisers, dictionaries, staff and ticket counts
CREATE TABLE IF NOT EXISTS t_wydarzenia (wyd_id serial PRIMARY KEY);
ALTER TABLE t_wydarzenia ADD COLUMN IF NOT EXISTS wyd_nazwa varchar, ADD COLUMN IF NOT EXISTS wyd_opis text,
    ADD COLUMN IF NOT EXISTS wyd_kolejnosc integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS wyd_archiwum boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS wyd_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS wyd_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_obiekty (obi_id serial PRIMARY KEY);
ALTER TABLE t_obiekty ADD COLUMN IF NOT EXISTS obi_nazwa varchar, ADD COLUMN IF NOT EXISTS obi_opis text,
    ADD COLUMN IF NOT EXISTS obi_archiwum boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS obi_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS obi_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_statusyterminow (ste_id serial PRIMARY KEY);
ALTER TABLE t_statusyterminow ADD COLUMN IF NOT EXISTS ste_nazwa varchar, ADD COLUMN IF NOT EXISTS ste_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS ste_aktywny boolean NOT NULL DEFAULT true;
CREATE TABLE IF NOT EXISTS t_lokalizacje (lok_id serial PRIMARY KEY);
ALTER TABLE t_lokalizacje ADD COLUMN IF NOT EXISTS lok_nazwa varchar, ADD COLUMN IF NOT EXISTS lok_opis text,
    ADD COLUMN IF NOT EXISTS lok_adres varchar, ADD COLUMN IF NOT EXISTS lok_miejscowosc varchar,
    ADD COLUMN IF NOT EXISTS lok_kolejnosc integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS lok_aktywna boolean NOT NULL DEFAULT true,
    ADD COLUMN IF NOT EXISTS lok_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS lok_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_wydarzeniagrupy (wyg_id serial PRIMARY KEY);
ALTER TABLE t_wydarzeniagrupy ADD COLUMN IF NOT EXISTS wyg_nazwa varchar, ADD COLUMN IF NOT EXISTS wyg_opis text,
    ADD COLUMN IF NOT EXISTS wyg_kolejnosc integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS wyg_archiwum boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS wyg_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS wyg_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_tematywydarzenkategorie (ktw_id serial PRIMARY KEY);
ALTER TABLE t_tematywydarzenkategorie ADD COLUMN IF NOT EXISTS ktw_nazwa varchar, ADD COLUMN IF NOT EXISTS ktw_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS ktw_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS ktw_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_tematywydarzen (twd_id serial PRIMARY KEY);
ALTER TABLE t_tematywydarzen ADD COLUMN IF NOT EXISTS twd_nazwa varchar, ADD COLUMN IF NOT EXISTS twd_opis text,
    ADD COLUMN IF NOT EXISTS twd_idkategorii integer, ADD COLUMN IF NOT EXISTS twd_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS twd_archiwum boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS twd_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS twd_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_jezyki (jez_id serial PRIMARY KEY);
ALTER TABLE t_jezyki ADD COLUMN IF NOT EXISTS jez_nazwa varchar, ADD COLUMN IF NOT EXISTS jez_symbol varchar,
    ADD COLUMN IF NOT EXISTS jez_aktywny boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS jez_domyslny boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_terminy (ter_id serial PRIMARY KEY);
ALTER TABLE t_terminy ADD COLUMN IF NOT EXISTS ter_idwydarzenia integer, ADD COLUMN IF NOT EXISTS ter_idobiektu integer,
    ADD COLUMN IF NOT EXISTS ter_idstatusu integer, ADD COLUMN IF NOT EXISTS ter_idlokalizacji integer,
    ADD COLUMN IF NOT EXISTS ter_idgrupywydarzen integer, ADD COLUMN IF NOT EXISTS ter_idtematuwydarzenia integer,
    ADD COLUMN IF NOT EXISTS ter_idjezyka integer, ADD COLUMN IF NOT EXISTS ter_idcennika integer,
    ADD COLUMN IF NOT EXISTS ter_od timestamp, ADD COLUMN IF NOT EXISTS ter_do timestamp, ADD COLUMN IF NOT EXISTS ter_status integer,
    ADD COLUMN IF NOT EXISTS ter_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS ter_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_terminyiloscibiletow (til_id serial PRIMARY KEY);
ALTER TABLE t_terminyiloscibiletow ADD COLUMN IF NOT EXISTS til_idterminu integer,
    ADD COLUMN IF NOT EXISTS til_bilety_zarezerwowano integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_bilety_sprzedano integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_bilety_sprawdzono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_bilety_niewykupiono integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_bilety_zamowiono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_karnety_zarezerwowano integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_karnety_sprzedano integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_karnety_sprawdzono integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS til_karnety_niewykupiono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS til_karnety_zamowiono integer NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS t_terminyorganizatorzy (tor_id serial PRIMARY KEY);
ALTER TABLE t_terminyorganizatorzy ADD COLUMN IF NOT EXISTS tor_idterminu integer, ADD COLUMN IF NOT EXISTS tor_idorganizatora integer;
-- dictionaries (slo_kartoteki: the record kinds they tag) and their values
CREATE TABLE IF NOT EXISTS t_slowniki (slo_id serial PRIMARY KEY);
ALTER TABLE t_slowniki ADD COLUMN IF NOT EXISTS slo_nazwa varchar, ADD COLUMN IF NOT EXISTS slo_kartoteki integer[] NOT NULL DEFAULT '{}',
    ADD COLUMN IF NOT EXISTS slo_multiple boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_slownikiwartosci (slw_id serial PRIMARY KEY);
ALTER TABLE t_slownikiwartosci ADD COLUMN IF NOT EXISTS slw_idslownika integer, ADD COLUMN IF NOT EXISTS slw_wartosc varchar,
    ADD COLUMN IF NOT EXISTS slw_wartoscdlaklienta varchar, ADD COLUMN IF NOT EXISTS slw_wartoscdlaklienta_tlumaczenia text,
    ADD COLUMN IF NOT EXISTS slw_kolejnosc integer NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS t_pracownicyzlecenia (pzl_id serial PRIMARY KEY);
ALTER TABLE t_pracownicyzlecenia ADD COLUMN IF NOT EXISTS pzl_idterminu integer, ADD COLUMN IF NOT EXISTS pzl_idpracownika integer,
    ADD COLUMN IF NOT EXISTS pzl_usuniety boolean NOT NULL DEFAULT false;

-- Price lists, tickets, passes, seats, bookings
CREATE TABLE IF NOT EXISTS t_cenniki (cen_id serial PRIMARY KEY);
ALTER TABLE t_cenniki ADD COLUMN IF NOT EXISTS cen_nazwa varchar, ADD COLUMN IF NOT EXISTS cen_usuniety boolean NOT NULL DEFAULT false,
    ADD COLUMN IF NOT EXISTS cen_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS cen_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_biletykategorie (bka_id serial PRIMARY KEY);
ALTER TABLE t_biletykategorie ADD COLUMN IF NOT EXISTS bka_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_biletygrupy (bgr_id serial PRIMARY KEY);
ALTER TABLE t_biletygrupy ADD COLUMN IF NOT EXISTS bgr_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_cennikipozycje (cpo_id serial PRIMARY KEY);
ALTER TABLE t_cennikipozycje ADD COLUMN IF NOT EXISTS cpo_idcennika integer, ADD COLUMN IF NOT EXISTS cpo_idkategorii integer,
    ADD COLUMN IF NOT EXISTS cpo_nazwa varchar, ADD COLUMN IF NOT EXISTS cpo_cenabrutto numeric NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS cpo_idstawkivat integer, ADD COLUMN IF NOT EXISTS cpo_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS cpo_usunieta boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS cpo_rabaty integer[], ADD COLUMN IF NOT EXISTS cpo_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS cpo_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_cennikipozycjegrupybiletow (cpb_id serial PRIMARY KEY);
ALTER TABLE t_cennikipozycjegrupybiletow ADD COLUMN IF NOT EXISTS cpb_idpozycjicennika integer,
    ADD COLUMN IF NOT EXISTS cpb_idgrupybiletow integer, ADD COLUMN IF NOT EXISTS cpb_wartosc numeric;
CREATE TABLE IF NOT EXISTS t_sektory (sek_id serial PRIMARY KEY);
ALTER TABLE t_sektory ADD COLUMN IF NOT EXISTS sek_nazwa varchar, ADD COLUMN IF NOT EXISTS sek_kolejnosc integer NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS t_grupymiejsc (gmi_id serial PRIMARY KEY);
ALTER TABLE t_grupymiejsc ADD COLUMN IF NOT EXISTS gmi_nazwa varchar, ADD COLUMN IF NOT EXISTS gmi_idobiektu integer,
    ADD COLUMN IF NOT EXISTS gmi_kolejnosc integer NOT NULL DEFAULT 0;
CREATE TABLE IF NOT EXISTS t_miejsca (mie_id serial PRIMARY KEY);
ALTER TABLE t_miejsca ADD COLUMN IF NOT EXISTS mie_idsektora integer, ADD COLUMN IF NOT EXISTS mie_idgrupymiejsc integer,
    ADD COLUMN IF NOT EXISTS mie_rzad integer, ADD COLUMN IF NOT EXISTS mie_miejsce integer,
    ADD COLUMN IF NOT EXISTS mie_rzadetykieta varchar, ADD COLUMN IF NOT EXISTS mie_etykieta varchar;
CREATE TABLE IF NOT EXISTS t_rezerwacjekategorie (rek_id serial PRIMARY KEY);
ALTER TABLE t_rezerwacjekategorie ADD COLUMN IF NOT EXISTS rek_nazwa varchar, ADD COLUMN IF NOT EXISTS rek_nadmiarowemiejsca smallint,
    ADD COLUMN IF NOT EXISTS rek_slownikirezerwacji integer[], ADD COLUMN IF NOT EXISTS rek_slownikirezerwacjiwymagane integer[];
-- rez_zarezerwowano .. rez_zamowiono: the booking's tickets per status (kept by a trigger on t_bilety)
CREATE TABLE IF NOT EXISTS t_rezerwacje (rez_id serial PRIMARY KEY);
ALTER TABLE t_rezerwacje ADD COLUMN IF NOT EXISTS rez_idterminu integer, ADD COLUMN IF NOT EXISTS rez_idkategorii integer,
    ADD COLUMN IF NOT EXISTS rez_idjezykakontaktu integer, ADD COLUMN IF NOT EXISTS rez_idpracownika integer,
    ADD COLUMN IF NOT EXISTS rez_idodbiorcy integer, ADD COLUMN IF NOT EXISTS rez_idklientarezerwujacego integer,
    ADD COLUMN IF NOT EXISTS rez_idnabywcy integer, ADD COLUMN IF NOT EXISTS rez_idplatnika integer,
    ADD COLUMN IF NOT EXISTS rez_datawprowadzenia timestamp DEFAULT now(), ADD COLUMN IF NOT EXISTS rez_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS rez_anulowana timestamp, ADD COLUMN IF NOT EXISTS rez_osobakontaktowa varchar, ADD COLUMN IF NOT EXISTS rez_uwagi text,
    ADD COLUMN IF NOT EXISTS rez_zarezerwowano integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_sprzedano integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS rez_sprawdzono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_zwrocono_kasa integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS rez_zwrocono_rezerwacja integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_niewykupiono integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS rez_zamowiono integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS rez_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_karnety (kar_id serial PRIMARY KEY);
ALTER TABLE t_karnety ADD COLUMN IF NOT EXISTS kar_identyfikator integer, ADD COLUMN IF NOT EXISTS kar_idpozycjicennika integer,
    ADD COLUMN IF NOT EXISTS kar_iddanychuczestnika integer, ADD COLUMN IF NOT EXISTS kar_idklientarezerwujacego integer,
    ADD COLUMN IF NOT EXISTS kar_idodbiorcy integer, ADD COLUMN IF NOT EXISTS kar_status integer,
    ADD COLUMN IF NOT EXISTS kar_waznyod timestamp, ADD COLUMN IF NOT EXISTS kar_waznydo timestamp;
-- bil_status: 0 booked, 1 sold, 2 checked, 3 returned to the till, 4 returned to the booking,
-- 5 not bought out, 6 ordered, 7 blocked, 8 cancelled, 9 settled
CREATE TABLE IF NOT EXISTS t_bilety (bil_id serial PRIMARY KEY);
ALTER TABLE t_bilety ADD COLUMN IF NOT EXISTS bil_identyfikator integer, ADD COLUMN IF NOT EXISTS bil_status integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS bil_idterminu integer, ADD COLUMN IF NOT EXISTS bil_idrezerwacji integer, ADD COLUMN IF NOT EXISTS bil_idkarnetu integer,
    ADD COLUMN IF NOT EXISTS bil_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS bil_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS bil_iddanychuczestnika integer, ADD COLUMN IF NOT EXISTS bil_idmiejsca integer,
    ADD COLUMN IF NOT EXISTS bil_idgrupymiejsc integer, ADD COLUMN IF NOT EXISTS bil_datautworzenia timestamp DEFAULT now(),
    ADD COLUMN IF NOT EXISTS bil_datamodyfikacji timestamp;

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

-- Barcode of a ticket (typ 1) or pass (typ 2): type digit, id on 9 digits, identifier
CREATE OR REPLACE FUNCTION f_kodkreskowy(p_typ integer, p_id integer, p_identyfikator integer) RETURNS varchar AS $$
    SELECT p_typ::text || lpad(p_id::text, 9, '0') || COALESCE(p_identyfikator::text, '');
$$ LANGUAGE sql IMMUTABLE;

CREATE OR REPLACE FUNCTION f_getstring_statusbiletu(p_status integer) RETURNS varchar AS $$
    SELECT CASE p_status WHEN 0 THEN 'Zarezerwowany' WHEN 1 THEN 'Sprzedany' WHEN 2 THEN 'Sprawdzony'
        WHEN 3 THEN 'Zwrócony do kasy' WHEN 4 THEN 'Zwrócony do rezerwacji' WHEN 5 THEN 'Niewykupiony'
        WHEN 6 THEN 'Zamówiony' WHEN 7 THEN 'Zablokowany' WHEN 8 THEN 'Anulowany' WHEN 9 THEN 'Rozliczony' ELSE '-' END::varchar;
$$ LANGUAGE sql IMMUTABLE;

-- Lookups the filter catalogue reads at start (FilterManager.Initialize) for these reports' filters
CREATE TABLE IF NOT EXISTS t_kartotekipoladodatkowe (kpd_id serial PRIMARY KEY);
ALTER TABLE t_kartotekipoladodatkowe ADD COLUMN IF NOT EXISTS kpd_idkartoteki integer, ADD COLUMN IF NOT EXISTS kpd_nazwa varchar,
    ADD COLUMN IF NOT EXISTS kpd_etykieta varchar, ADD COLUMN IF NOT EXISTS kpd_typ varchar,
    ADD COLUMN IF NOT EXISTS kpd_wymagane boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS kpd_ukryte boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_kartyklientakategorie (kkk_id serial PRIMARY KEY);
ALTER TABLE t_kartyklientakategorie ADD COLUMN IF NOT EXISTS kkk_nazwa varchar, ADD COLUMN IF NOT EXISTS kkk_typ integer,
    ADD COLUMN IF NOT EXISTS kkk_aktywna boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS kkk_iduslugipiu integer,
    ADD COLUMN IF NOT EXISTS kkk_piu_idkategoriikart integer[];
CREATE TABLE IF NOT EXISTS t_kartyklientastatusy (kks_id serial PRIMARY KEY);
ALTER TABLE t_kartyklientastatusy ADD COLUMN IF NOT EXISTS kks_nazwa varchar, ADD COLUMN IF NOT EXISTS kks_kolejnosc integer NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS kks_aktywny boolean NOT NULL DEFAULT true;
CREATE TABLE IF NOT EXISTS t_karnetydefinicje (kdf_id serial PRIMARY KEY);
ALTER TABLE t_karnetydefinicje ADD COLUMN IF NOT EXISTS kdf_nazwa varchar, ADD COLUMN IF NOT EXISTS kdf_rodzajkarnetu smallint,
    ADD COLUMN IF NOT EXISTS kdf_aktywny boolean NOT NULL DEFAULT true, ADD COLUMN IF NOT EXISTS kdf_usunieta boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_strefy (str_id serial PRIMARY KEY);
ALTER TABLE t_strefy ADD COLUMN IF NOT EXISTS str_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_punktykontroli (pko_id serial PRIMARY KEY);
ALTER TABLE t_punktykontroli ADD COLUMN IF NOT EXISTS pko_nazwa varchar, ADD COLUMN IF NOT EXISTS pko_idstrefy integer;
CREATE TABLE IF NOT EXISTS t_przepustkikategorie (prk_id serial PRIMARY KEY);
ALTER TABLE t_przepustkikategorie ADD COLUMN IF NOT EXISTS prk_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_kontabankowe (kba_id serial PRIMARY KEY);
ALTER TABLE t_kontabankowe ADD COLUMN IF NOT EXISTS kba_nazwa varchar, ADD COLUMN IF NOT EXISTS kba_blokada boolean NOT NULL DEFAULT false;
CREATE TABLE IF NOT EXISTS t_bonyserie (bos_id serial PRIMARY KEY);
ALTER TABLE t_bonyserie ADD COLUMN IF NOT EXISTS bos_nazwa varchar, ADD COLUMN IF NOT EXISTS bos_idtypu integer,
    ADD COLUMN IF NOT EXISTS bos_kolejnosc integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS bos_aktywny boolean NOT NULL DEFAULT true,
    ADD COLUMN IF NOT EXISTS bos_usunieta boolean NOT NULL DEFAULT false, ADD COLUMN IF NOT EXISTS bos_waznoscdodata timestamp;

-- Returns listing: one row per line of each return (correction) document made in the period,
-- with the document it corrects. A return is a document of one of p_typyzwrotu whose
-- dok_iddokumentypoprzednie holds the original (of one of p_typyoryginalu). Null filters keep all.
CREATE OR REPLACE FUNCTION fr_zwroty_pozycje(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[], p_typyoryginalu integer[], p_typyzwrotu integer[])
RETURNS TABLE (id_oryginalu integer, numer_oryginalu varchar, oryginal_datawystawienia timestamp, datagodzina_sprzedazy timestamp,
    id_zwrotu integer, numer_zwrotu varchar, datagodzina_zwrotu timestamp, pracownik varchar, stanowisko varchar,
    forma_platnosci_zwrotu varchar, wartosc numeric, wartosc_netto numeric, wartosc_vat numeric, bilans numeric, komentarz text,
    pozycja varchar, ilosc_na_oryginale numeric, ilosc_zwroconych numeric, voucher_id integer) AS $$
    SELECT o.dok_id, o.dok_numerpelny, o.dok_datawystawienia, COALESCE(o.dok_datasprzedazy, o.dok_datautworzenia),
           z.dok_id, z.dok_numerpelny, z.dok_datautworzenia, (COALESCE(pra_imie, '') || ' ' || COALESCE(pra_nazwisko, ''))::varchar,
           stn_nazwa, dof_nazwa, z.dok_wartoscbrutto, z.dok_wartoscnetto, z.dok_wartoscvat, z.dok_bilans, z.dok_komentarz,
           zp.dop_nazwa,
           (SELECT SUM(op.dop_ilosc) FROM t_dokumentypozycje op WHERE op.dop_iddokumentu = o.dok_id AND op.dop_nazwa = zp.dop_nazwa),
           ABS(zp.dop_ilosc), zp.dop_idbonu
    FROM t_dokumenty z
    INNER JOIN t_dokumenty o ON o.dok_id = ANY (z.dok_iddokumentypoprzednie) AND o.dok_id <> z.dok_id
    LEFT JOIN t_dokumentypozycje zp ON zp.dop_iddokumentu = z.dok_id
    LEFT JOIN t_pracownicy ON z.dok_idpracownika = pra_id
    LEFT JOIN t_stanowiska ON z.dok_idstanowiska = stn_id
    LEFT JOIN t_dokumentyformyplatnosci ON z.dok_idformyplatnosci = dof_id
    WHERE z.dok_idtypudokumentu = ANY (p_typyzwrotu) AND o.dok_idtypudokumentu = ANY (p_typyoryginalu)
      AND COALESCE(z.dok_anulowany, false) = false
      AND (p_od IS NULL OR date(z.dok_datautworzenia) >= p_od) AND (p_do IS NULL OR date(z.dok_datautworzenia) <= p_do)
      AND (p_pracownicy IS NULL OR z.dok_idpracownika = ANY (p_pracownicy))
      AND (p_stanowiska IS NULL OR z.dok_idstanowiska = ANY (p_stanowiska))
      AND (p_formyplatnosci IS NULL OR z.dok_idformyplatnosci = ANY (p_formyplatnosci))
      AND (p_typyzwrotow IS NULL OR z.dok_idtypuzwrotu = ANY (p_typyzwrotow))
    ORDER BY z.dok_datautworzenia, z.dok_id, zp.dop_id;
$$ LANGUAGE sql STABLE;

-- receipts (1) returned by receipt corrections (20)
CREATE OR REPLACE FUNCTION fr_zwroty_paragony(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[])
RETURNS TABLE (id_oryginalu integer, numer_oryginalu varchar, datagodzina_sprzedazy timestamp, id_zwrotu integer, numer_zwrotu varchar,
    datagodzina_zwrotu timestamp, pracownik varchar, stanowisko varchar, forma_platnosci_zwrotu varchar, wartosc numeric,
    wartosc_netto numeric, wartosc_vat numeric, bilans numeric, komentarz text, pozycja varchar, ilosc_na_oryginale numeric,
    ilosc_zwroconych numeric) AS $$
    SELECT id_oryginalu, numer_oryginalu, datagodzina_sprzedazy, id_zwrotu, numer_zwrotu, datagodzina_zwrotu, pracownik, stanowisko,
           forma_platnosci_zwrotu, wartosc, wartosc_netto, wartosc_vat, bilans, komentarz, pozycja, ilosc_na_oryginale, ilosc_zwroconych
    FROM fr_zwroty_pozycje(p_od, p_do, p_pracownicy, p_stanowiska, p_formyplatnosci, p_typyzwrotow, ARRAY[1], ARRAY[20]);
$$ LANGUAGE sql STABLE;

-- VAT invoices (2) corrected by correcting invoices (3)
CREATE OR REPLACE FUNCTION fr_zwroty_faktury(p_od date, p_do date, p_pracownicy integer[], p_stanowiska integer[],
    p_formyplatnosci integer[], p_typyzwrotow integer[])
RETURNS TABLE (id_korekty integer, numer_korekty varchar, numer_faktury varchar, faktura_datawystawienia timestamp,
    datagodzina_zwrotu timestamp, pracownik varchar, stanowisko varchar, forma_platnosci_zwrotu varchar, netto numeric, vat numeric,
    bilans numeric, komentarz text, pozycja varchar, ilosc_na_oryginale numeric, ilosc_zwroconych numeric) AS $$
    SELECT id_zwrotu, numer_zwrotu, numer_oryginalu, oryginal_datawystawienia, datagodzina_zwrotu, pracownik, stanowisko,
           forma_platnosci_zwrotu, wartosc_netto, wartosc_vat, bilans, komentarz, pozycja, ilosc_na_oryginale, ilosc_zwroconych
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
