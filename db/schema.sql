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
