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

-- cash report
-- Documents as the cash report (Raporty.RKasowy) reads them: its document list joins these tables
-- itself; its other sections call the fr_kasowy_* / fr_zwroty_* functions below, which are
-- computed from the same documents. Cash means a payment form with dof_gotowka.
CREATE TABLE IF NOT EXISTS t_dokumentytypy (
    dot_id integer PRIMARY KEY,
    dot_nazwa varchar NOT NULL,
    dot_skrot varchar
);

CREATE TABLE IF NOT EXISTS t_dokumentyformyplatnosci (
    dof_id integer PRIMARY KEY,
    dof_nazwa varchar NOT NULL,
    dof_gotowka boolean NOT NULL DEFAULT false
);

-- contractors that asked to restrict processing are printed as *****
ALTER TABLE t_kontrahenci ADD COLUMN IF NOT EXISTS kon_ograniczenieprzetwarzania timestamp;

CREATE TABLE IF NOT EXISTS t_dokumenty (
    dok_id serial PRIMARY KEY,
    dok_idtypudokumentu integer NOT NULL REFERENCES t_dokumentytypy (dot_id),
    dok_idformyplatnosci integer NOT NULL REFERENCES t_dokumentyformyplatnosci (dof_id),
    dok_idstanowiska integer NOT NULL REFERENCES t_stanowiska (stn_id),
    dok_idpracownika integer REFERENCES t_pracownicy (pra_id),
    dok_iddanychkontrahenta integer REFERENCES t_kontrahencidane (kod_id),
    dok_numerpelny varchar,
    dok_datawystawienia date NOT NULL,
    dok_datautworzenia timestamp NOT NULL DEFAULT now(),
    dok_wartoscbrutto numeric(12,2) NOT NULL DEFAULT 0,
    dok_bilans numeric(12,2) NOT NULL DEFAULT 0,
    dok_uwagi varchar
);

-- Documents of one cashier and/or workstation (a null argument does not filter) in a date range.
CREATE FUNCTION fr_kasowy_dokumenty(id_pracownika integer, id_stanowiska integer, data_od date, data_do date)
RETURNS SETOF t_dokumenty LANGUAGE sql STABLE AS $$
    SELECT * FROM t_dokumenty
    WHERE dok_datawystawienia BETWEEN data_od AND data_do
      AND (id_pracownika IS NULL OR dok_idpracownika = id_pracownika)
      AND (id_stanowiska IS NULL OR dok_idstanowiska = id_stanowiska)
$$;

-- Cash per day: the balance before the day, cash in, cash out, the balance after, and the cash
-- of fiscal receipts (receipts and their corrections); status 0 = no error.
CREATE FUNCTION fr_kasowy_kasy(id_pracownika integer, id_stanowiska integer, data_od date, data_do date)
RETURNS TABLE (data date, stanpoprzedni numeric, wplywy numeric, zwroty numeric, stankoncowy numeric,
               stan_fiskalny numeric, status integer, komunikat varchar) LANGUAGE sql STABLE AS $$
    WITH gotowka AS (
        SELECT d.* FROM fr_kasowy_dokumenty(id_pracownika, id_stanowiska, '-infinity', data_do) d
        JOIN t_dokumentyformyplatnosci ON dof_id = d.dok_idformyplatnosci WHERE dof_gotowka
    ), dni AS (
        SELECT dok_datawystawienia AS dzien,
               coalesce(sum(dok_wartoscbrutto) FILTER (WHERE dok_wartoscbrutto > 0), 0) AS wplywy,
               coalesce(-sum(dok_wartoscbrutto) FILTER (WHERE dok_wartoscbrutto < 0), 0) AS zwroty,
               coalesce(sum(dok_wartoscbrutto) FILTER (WHERE dok_idtypudokumentu IN (1, 20)), 0) AS fiskalny
        FROM gotowka WHERE dok_datawystawienia >= data_od GROUP BY dok_datawystawienia
    )
    SELECT dzien, p.stan, wplywy, zwroty, p.stan + wplywy - zwroty, fiskalny, 0, NULL::varchar
    FROM dni, LATERAL (SELECT coalesce(sum(dok_wartoscbrutto), 0) AS stan FROM gotowka
                       WHERE dok_datawystawienia < dzien) p
    ORDER BY dzien
$$;

CREATE FUNCTION fr_kasowy_sposobyplatnosci(id_pracownika integer, id_stanowiska integer, data_od date, data_do date)
RETURNS TABLE (nazwa_formyplatnosci varchar, nazwa_typudokumentu varchar, wartosc numeric) LANGUAGE sql STABLE AS $$
    SELECT dof_nazwa, dot_nazwa, sum(dok_wartoscbrutto)
    FROM fr_kasowy_dokumenty(id_pracownika, id_stanowiska, data_od, data_do)
    JOIN t_dokumentyformyplatnosci ON dof_id = dok_idformyplatnosci
    JOIN t_dokumentytypy ON dot_id = dok_idtypudokumentu
    GROUP BY dof_nazwa, dot_nazwa ORDER BY dof_nazwa, dot_nazwa
$$;

-- Cash documents: deposits (7) and withdrawals (8).
CREATE FUNCTION fr_kasowy_dokumentykasowe(id_pracownika integer, id_stanowiska integer, data_od date, data_do date)
RETURNS TABLE (datadokumentu date, nazwadokumentu varchar, skrotdokumentu varchar, numerpelny varchar,
               kwota numeric, nazwakontrahenta varchar, uwagi varchar) LANGUAGE sql STABLE AS $$
    SELECT dok_datawystawienia, dot_nazwa, dot_skrot, dok_numerpelny, dok_wartoscbrutto, kod_nazwa, dok_uwagi
    FROM fr_kasowy_dokumenty(id_pracownika, id_stanowiska, data_od, data_do)
    JOIN t_dokumentytypy ON dot_id = dok_idtypudokumentu
    LEFT JOIN t_kontrahencidane ON kod_id = dok_iddanychkontrahenta
    WHERE dok_idtypudokumentu IN (7, 8) ORDER BY dok_id
$$;

-- The sections below read document lines, split payments, returns and vouchers, which this schema
-- does not hold: they return no rows (the report then prints its "none" text).
CREATE FUNCTION fr_kasowy_strukturasprzedazy(id_pracownika integer, id_stanowiska integer, data_od date, data_do date)
RETURNS TABLE (typdokumentu varchar,
               bilety_sprzedaz_ilosc numeric, bilety_sprzedaz_wartosc numeric, bilety_zwrot_ilosc numeric, bilety_zwrot_wartosc numeric,
               towary_sprzedaz_ilosc numeric, towary_sprzedaz_wartosc numeric, towary_zwrot_ilosc numeric, towary_zwrot_wartosc numeric,
               vouchery_sprzedaz_ilosc numeric, vouchery_sprzedaz_wartosc numeric, vouchery_zwrot_ilosc numeric, vouchery_zwrot_wartosc numeric,
               karnety_sprzedaz_ilosc numeric, karnety_sprzedaz_wartosc numeric, karnety_zwrot_ilosc numeric, karnety_zwrot_wartosc numeric,
               abonamenty_sprzedaz_ilosc numeric, abonamenty_sprzedaz_wartosc numeric, abonamenty_zwrot_ilosc numeric, abonamenty_zwrot_wartosc numeric)
LANGUAGE sql STABLE AS $$
    SELECT NULL::varchar, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 WHERE false
$$;

CREATE FUNCTION fr_kasowy_kpkw(id_pracownika integer, data_od date, data_do date)
RETURNS TABLE (data_dokumentu date, numer_dokumentu varchar, numer_splaty varchar, nazwa_formy_platnosci varchar, kwota numeric)
LANGUAGE sql STABLE AS $$
    SELECT NULL::date, NULL::varchar, NULL::varchar, NULL::varchar, 0::numeric WHERE false
$$;

CREATE FUNCTION fr_zwroty_paragony(data_od date, data_do date, pracownicy integer[], stanowiska integer[],
                                   formy_platnosci integer[], typ_zwrotu integer)
RETURNS TABLE (id_oryginalu integer, numer_oryginalu varchar, id_zwrotu integer, numer_zwrotu varchar, pracownik varchar,
               stanowisko varchar, datagodzina_zwrotu timestamp, forma_platnosci_zwrotu varchar, bilans numeric,
               wartosc numeric, ilosc_zwroconych numeric) LANGUAGE sql STABLE AS $$
    SELECT 0, NULL::varchar, 0, NULL::varchar, NULL::varchar, NULL::varchar, NULL::timestamp, NULL::varchar, 0::numeric, 0::numeric, 0::numeric WHERE false
$$;

CREATE FUNCTION fr_zwroty_faktury(data_od date, data_do date, pracownicy integer[], stanowiska integer[],
                                  formy_platnosci integer[], typy_zwrotow integer[])
RETURNS TABLE (id_korekty integer, numer_korekty varchar, datagodzina_zwrotu timestamp, id_faktury integer, numer_faktury varchar,
               faktura_datawystawienia date, pracownik varchar, stanowisko varchar, forma_platnosci_zwrotu varchar, bilans numeric,
               netto numeric, vat numeric, kontrahent varchar, ilosc_zwroconych numeric) LANGUAGE sql STABLE AS $$
    SELECT 0, NULL::varchar, NULL::timestamp, 0, NULL::varchar, NULL::date, NULL::varchar, NULL::varchar, NULL::varchar,
           0::numeric, 0::numeric, 0::numeric, NULL::varchar, 0::numeric WHERE false
$$;

CREATE FUNCTION fr_kasowy_vouchery(id_pracownika integer, id_stanowiska integer, data_od date, data_do date)
RETURNS TABLE (nazwa varchar, sprzedaz_ilosc numeric, sprzedaz_wartosc numeric, zwroty_ilosc numeric, zwroty_wartosc numeric,
               realizacja_ilosc numeric, realizacja_wartosc numeric, korekta_ilosc numeric, korekta_wartosc numeric)
LANGUAGE sql STABLE AS $$
    SELECT NULL::varchar, 0::numeric, 0::numeric, 0::numeric, 0::numeric, 0::numeric, 0::numeric, 0::numeric, 0::numeric WHERE false
$$;
