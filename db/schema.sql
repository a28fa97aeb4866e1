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

-- ===== reports: issue 13 (own reports: sales, passes, reservations, statistics, vouchers, royalties) =====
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
CREATE TABLE IF NOT EXISTS t_bonyserie (bos_id serial PRIMARY KEY);
ALTER TABLE t_bonyserie ADD COLUMN IF NOT EXISTS bos_aktualnaliczbabonow integer,
    ADD COLUMN IF NOT EXISTS bos_aktywny boolean, ADD COLUMN IF NOT EXISTS bos_cenasprzedazybrutto numeric,
    ADD COLUMN IF NOT EXISTS bos_idstawkivat integer, ADD COLUMN IF NOT EXISTS bos_idtypu integer,
    ADD COLUMN IF NOT EXISTS bos_idwzorcawydruku integer, ADD COLUMN IF NOT EXISTS bos_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS bos_kolejnosc integer, ADD COLUMN IF NOT EXISTS bos_maksliczbabonow integer,
    ADD COLUMN IF NOT EXISTS bos_nazwa varchar, ADD COLUMN IF NOT EXISTS bos_nazwadlaklienta varchar,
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
CREATE TABLE IF NOT EXISTS t_cennikipozycje (cpo_id serial PRIMARY KEY);
ALTER TABLE t_cennikipozycje ADD COLUMN IF NOT EXISTS cpo_cenabrutto numeric,
    ADD COLUMN IF NOT EXISTS cpo_cenadystrybutor numeric, ADD COLUMN IF NOT EXISTS cpo_idcennika integer,
    ADD COLUMN IF NOT EXISTS cpo_idkategorii integer,
    ADD COLUMN IF NOT EXISTS cpo_idschematukodowaniatransponderowbiletu integer,
    ADD COLUMN IF NOT EXISTS cpo_idstawkivat integer, ADD COLUMN IF NOT EXISTS cpo_idwzorcabiletu integer,
    ADD COLUMN IF NOT EXISTS cpo_idwzorcabiletualternatywnego integer,
    ADD COLUMN IF NOT EXISTS cpo_idwzorcabiletuzbiorczego integer, ADD COLUMN IF NOT EXISTS cpo_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS cpo_jezyki integer[], ADD COLUMN IF NOT EXISTS cpo_kartapiu integer,
    ADD COLUMN IF NOT EXISTS cpo_kategoriezasilenspv integer[], ADD COLUMN IF NOT EXISTS cpo_kolejnosc integer,
    ADD COLUMN IF NOT EXISTS cpo_nazwa varchar, ADD COLUMN IF NOT EXISTS cpo_nazwanabilecie varchar,
    ADD COLUMN IF NOT EXISTS cpo_nazwanadokumencie varchar, ADD COLUMN IF NOT EXISTS cpo_opis varchar,
    ADD COLUMN IF NOT EXISTS cpo_pkwiu varchar, ADD COLUMN IF NOT EXISTS cpo_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS cpo_rabaty integer[], ADD COLUMN IF NOT EXISTS cpo_tematywydarzen integer[],
    ADD COLUMN IF NOT EXISTS cpo_typ integer[], ADD COLUMN IF NOT EXISTS cpo_uczestnicy integer,
    ADD COLUMN IF NOT EXISTS cpo_usunieta boolean, ADD COLUMN IF NOT EXISTS cpo_uwaginadokumencie varchar,
    ADD COLUMN IF NOT EXISTS cpo_voucheryopcja smallint, ADD COLUMN IF NOT EXISTS cpo_voucheryserie integer[],
    ADD COLUMN IF NOT EXISTS cpo_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_cennikipozycjegrupybiletow ();
ALTER TABLE t_cennikipozycjegrupybiletow ADD COLUMN IF NOT EXISTS cpb_idgrupybiletow integer,
    ADD COLUMN IF NOT EXISTS cpb_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS cpb_wartosc numeric;
CREATE TABLE IF NOT EXISTS t_cykle (cyk_id serial PRIMARY KEY);
ALTER TABLE t_cykle ADD COLUMN IF NOT EXISTS cyk_datawprowadzenia timestamp,
    ADD COLUMN IF NOT EXISTS cyk_depozyt numeric, ADD COLUMN IF NOT EXISTS cyk_idbiletu integer,
    ADD COLUMN IF NOT EXISTS cyk_iddokumentu integer, ADD COLUMN IF NOT EXISTS cyk_idschematu integer,
    ADD COLUMN IF NOT EXISTS cyk_idschematustref integer, ADD COLUMN IF NOT EXISTS cyk_idstanowiska integer,
    ADD COLUMN IF NOT EXISTS cyk_idtranspondera integer, ADD COLUMN IF NOT EXISTS cyk_limit numeric,
    ADD COLUMN IF NOT EXISTS cyk_pozostalo numeric, ADD COLUMN IF NOT EXISTS cyk_status integer;
CREATE TABLE IF NOT EXISTS t_dokumenty (dok_id serial PRIMARY KEY);
ALTER TABLE t_dokumenty ADD COLUMN IF NOT EXISTS dok_anulowany boolean,
    ADD COLUMN IF NOT EXISTS dok_biezacawartosc numeric, ADD COLUMN IF NOT EXISTS dok_bilans numeric,
    ADD COLUMN IF NOT EXISTS dok_datadostawy timestamp, ADD COLUMN IF NOT EXISTS dok_datamodyfikacji timestamp,
    ADD COLUMN IF NOT EXISTS dok_dataobowiazkupodatkowego timestamp,
    ADD COLUMN IF NOT EXISTS dok_datasprzedazy timestamp, ADD COLUMN IF NOT EXISTS dok_datautworzenia timestamp,
    ADD COLUMN IF NOT EXISTS dok_datawystawienia timestamp, ADD COLUMN IF NOT EXISTS dok_dokumentdowz boolean,
    ADD COLUMN IF NOT EXISTS dok_dozaplaty numeric, ADD COLUMN IF NOT EXISTS dok_faktura_idparagonow integer[],
    ADD COLUMN IF NOT EXISTS dok_faktura_idparagonowzerujacych integer[],
    ADD COLUMN IF NOT EXISTS dok_fakturadoparagonu boolean, ADD COLUMN IF NOT EXISTS dok_idadresudostawy integer,
    ADD COLUMN IF NOT EXISTS dok_idcyklu integer, ADD COLUMN IF NOT EXISTS dok_iddanychkontrahenta integer,
    ADD COLUMN IF NOT EXISTS dok_iddanychodbiorcy integer, ADD COLUMN IF NOT EXISTS dok_iddanychplatnika integer,
    ADD COLUMN IF NOT EXISTS dok_iddanychsprzedawcy integer, ADD COLUMN IF NOT EXISTS dok_iddanychwystawcy integer,
    ADD COLUMN IF NOT EXISTS dok_iddokumenturealizacjivoucherow integer,
    ADD COLUMN IF NOT EXISTS dok_iddokumentusprzedazy integer,
    ADD COLUMN IF NOT EXISTS dok_iddokumentynastepne integer[],
    ADD COLUMN IF NOT EXISTS dok_iddokumentypoprzednie integer[], ADD COLUMN IF NOT EXISTS dok_identyfikator varchar,
    ADD COLUMN IF NOT EXISTS dok_idformyplatnosci integer, ADD COLUMN IF NOT EXISTS dok_idkasy integer,
    ADD COLUMN IF NOT EXISTS dok_idkategorii integer, ADD COLUMN IF NOT EXISTS dok_idklienta integer,
    ADD COLUMN IF NOT EXISTS dok_idmagazynu integer, ADD COLUMN IF NOT EXISTS dok_idmagazynudo integer,
    ADD COLUMN IF NOT EXISTS dok_idnumeracji integer,
    ADD COLUMN IF NOT EXISTS dok_idostatniegodokumentusprzedazy integer,
    ADD COLUMN IF NOT EXISTS dok_idpodtypu integer, ADD COLUMN IF NOT EXISTS dok_idpracownika integer,
    ADD COLUMN IF NOT EXISTS dok_idsposobudostawy integer, ADD COLUMN IF NOT EXISTS dok_idstanowiska integer,
    ADD COLUMN IF NOT EXISTS dok_idtypudokumentu integer,
    ADD COLUMN IF NOT EXISTS dok_idtypunastepnegodokumentu integer, ADD COLUMN IF NOT EXISTS dok_idtypuzwrotu integer,
    ADD COLUMN IF NOT EXISTS dok_idwaluty integer, ADD COLUMN IF NOT EXISTS dok_idwzorcadokumentow integer,
    ADD COLUMN IF NOT EXISTS dok_jpk_kody integer[], ADD COLUMN IF NOT EXISTS dok_komentarz varchar,
    ADD COLUMN IF NOT EXISTS dok_liczodnetto boolean, ADD COLUMN IF NOT EXISTS dok_miejscewystawienia varchar,
    ADD COLUMN IF NOT EXISTS dok_miesiac integer, ADD COLUMN IF NOT EXISTS dok_numer integer,
    ADD COLUMN IF NOT EXISTS dok_numerpelny varchar, ADD COLUMN IF NOT EXISTS dok_paragon_idfaktur integer[],
    ADD COLUMN IF NOT EXISTS dok_paragon_nip_idkraju integer, ADD COLUMN IF NOT EXISTS dok_paragon_nip_wartosc varchar,
    ADD COLUMN IF NOT EXISTS dok_paragonzerujacyprzedfaktura boolean,
    ADD COLUMN IF NOT EXISTS dok_podzielonaplatnosc boolean, ADD COLUMN IF NOT EXISTS dok_prefix varchar,
    ADD COLUMN IF NOT EXISTS dok_rok integer, ADD COLUMN IF NOT EXISTS dok_splacone boolean,
    ADD COLUMN IF NOT EXISTS dok_status integer, ADD COLUMN IF NOT EXISTS dok_statystyka_1 varchar,
    ADD COLUMN IF NOT EXISTS dok_statystyka_idkraju integer,
    ADD COLUMN IF NOT EXISTS dok_statystyka_kodpocztowy varchar, ADD COLUMN IF NOT EXISTS dok_sufix varchar,
    ADD COLUMN IF NOT EXISTS dok_terminplatnosci timestamp, ADD COLUMN IF NOT EXISTS dok_typkorekty integer,
    ADD COLUMN IF NOT EXISTS dok_uwagi varchar, ADD COLUMN IF NOT EXISTS dok_wartoscbrutto numeric,
    ADD COLUMN IF NOT EXISTS dok_wartoscnetto numeric, ADD COLUMN IF NOT EXISTS dok_wartoscvat numeric,
    ADD COLUMN IF NOT EXISTS dok_wzorzec varchar, ADD COLUMN IF NOT EXISTS dok_wzorzecbiletow integer,
    ADD COLUMN IF NOT EXISTS dok_zaplacono timestamp, ADD COLUMN IF NOT EXISTS dok_zwrocony boolean;
CREATE TABLE IF NOT EXISTS t_dokumentyformyplatnosci (dof_id serial PRIMARY KEY);
ALTER TABLE t_dokumentyformyplatnosci ADD COLUMN IF NOT EXISTS dof_czygotowka boolean,
    ADD COLUMN IF NOT EXISTS dof_czykontobankowe boolean, ADD COLUMN IF NOT EXISTS dof_czyopistransakcji boolean,
    ADD COLUMN IF NOT EXISTS dof_czysplata boolean,
    ADD COLUMN IF NOT EXISTS dof_dokument_etykieta_dozaplaty_sprzedaz varchar,
    ADD COLUMN IF NOT EXISTS dof_dokument_etykieta_dozaplaty_zwrot varchar,
    ADD COLUMN IF NOT EXISTS dof_dostepneformyzwrotu integer[], ADD COLUMN IF NOT EXISTS dof_dostepnosci integer[],
    ADD COLUMN IF NOT EXISTS dof_edokumenty integer, ADD COLUMN IF NOT EXISTS dof_etykieta_w_kasie varchar,
    ADD COLUMN IF NOT EXISTS dof_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS dof_inneformyzwrotu boolean,
    ADD COLUMN IF NOT EXISTS dof_nazwa varchar, ADD COLUMN IF NOT EXISTS dof_nazwanadokumencie varchar,
    ADD COLUMN IF NOT EXISTS dof_nazwanaparagonie varchar, ADD COLUMN IF NOT EXISTS dof_otwieranieszuflady boolean,
    ADD COLUMN IF NOT EXISTS dof_systemowa boolean, ADD COLUMN IF NOT EXISTS dof_terminplatnosci integer,
    ADD COLUMN IF NOT EXISTS dof_terminplatnoscimaks integer, ADD COLUMN IF NOT EXISTS dof_typnaparagonie integer,
    ADD COLUMN IF NOT EXISTS dof_uwaginadokumencie varchar, ADD COLUMN IF NOT EXISTS dof_wybieralna boolean,
    ADD COLUMN IF NOT EXISTS dof_zmianadatysplaty integer;
CREATE TABLE IF NOT EXISTS t_dokumentypodtypy (dpt_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypodtypy ADD COLUMN IF NOT EXISTS dpt_idtypudokumentu integer,
    ADD COLUMN IF NOT EXISTS dpt_nazwa varchar, ADD COLUMN IF NOT EXISTS dpt_nazwanadokumencie varchar,
    ADD COLUMN IF NOT EXISTS dpt_skrot varchar;
CREATE TABLE IF NOT EXISTS t_dokumentypozycje (dop_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypozycje ADD COLUMN IF NOT EXISTS dop_aktilosc numeric,
    ADD COLUMN IF NOT EXISTS dop_cenabrutto numeric, ADD COLUMN IF NOT EXISTS dop_cenabruttoprzedrabatem numeric,
    ADD COLUMN IF NOT EXISTS dop_idbiletu integer, ADD COLUMN IF NOT EXISTS dop_idbonu integer,
    ADD COLUMN IF NOT EXISTS dop_iddokumentu integer, ADD COLUMN IF NOT EXISTS dop_idjm integer,
    ADD COLUMN IF NOT EXISTS dop_idkodowrabatowych integer, ADD COLUMN IF NOT EXISTS dop_idpozycjicennika integer,
    ADD COLUMN IF NOT EXISTS dop_idrabatu integer, ADD COLUMN IF NOT EXISTS dop_idrozliczeniaparkingu integer,
    ADD COLUMN IF NOT EXISTS dop_idseriibonu integer, ADD COLUMN IF NOT EXISTS dop_idstawkivat integer,
    ADD COLUMN IF NOT EXISTS dop_idterminu integer, ADD COLUMN IF NOT EXISTS dop_idtowaru integer,
    ADD COLUMN IF NOT EXISTS dop_ilosc numeric, ADD COLUMN IF NOT EXISTS dop_nazwa varchar,
    ADD COLUMN IF NOT EXISTS dop_numerpozycji varchar, ADD COLUMN IF NOT EXISTS dop_pkwiu varchar,
    ADD COLUMN IF NOT EXISTS dop_typ smallint, ADD COLUMN IF NOT EXISTS dop_uwaginadokumencie varchar,
    ADD COLUMN IF NOT EXISTS dop_wartoscbrutto numeric, ADD COLUMN IF NOT EXISTS dop_wartoscbruttoprzedrabatem numeric,
    ADD COLUMN IF NOT EXISTS dop_wartoscnetto numeric, ADD COLUMN IF NOT EXISTS dop_wartoscvat numeric,
    ADD COLUMN IF NOT EXISTS dop_zwrot numeric;
CREATE TABLE IF NOT EXISTS t_dokumentypozycjebilety (dpb_id serial PRIMARY KEY);
ALTER TABLE t_dokumentypozycjebilety ADD COLUMN IF NOT EXISTS dpb_biletyaktualne integer[],
    ADD COLUMN IF NOT EXISTS dpb_biletysprzedane integer[], ADD COLUMN IF NOT EXISTS dpb_biletyzwrocone integer[],
    ADD COLUMN IF NOT EXISTS dpb_idpozycjicennika integer, ADD COLUMN IF NOT EXISTS dpb_idpozycjidokumentu integer,
    ADD COLUMN IF NOT EXISTS dpb_idrezerwacji integer, ADD COLUMN IF NOT EXISTS dpb_idterminu integer,
    ADD COLUMN IF NOT EXISTS dpb_iloscsprzedanych integer, ADD COLUMN IF NOT EXISTS dpb_ilosczwroconych integer;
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
CREATE TABLE IF NOT EXISTS t_dokumentysplaty (dos_id serial PRIMARY KEY);
ALTER TABLE t_dokumentysplaty ADD COLUMN IF NOT EXISTS dos_iddokumentu integer,
    ADD COLUMN IF NOT EXISTS dos_idsplaty integer, ADD COLUMN IF NOT EXISTS dos_kwota numeric;
CREATE TABLE IF NOT EXISTS t_dokumentytypy (dot_id serial PRIMARY KEY);
ALTER TABLE t_dokumentytypy ADD COLUMN IF NOT EXISTS dot_edokumenty integer,
    ADD COLUMN IF NOT EXISTS dot_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS dot_nazwa varchar,
    ADD COLUMN IF NOT EXISTS dot_skrot varchar;
CREATE TABLE IF NOT EXISTS t_grupymiejsc (gmi_id serial PRIMARY KEY);
ALTER TABLE t_grupymiejsc ADD COLUMN IF NOT EXISTS gmi_idmiejscanienumerowanego integer,
    ADD COLUMN IF NOT EXISTS gmi_idobiektu integer, ADD COLUMN IF NOT EXISTS gmi_idwizualizacji integer,
    ADD COLUMN IF NOT EXISTS gmi_kolejnosc integer, ADD COLUMN IF NOT EXISTS gmi_nazwa varchar,
    ADD COLUMN IF NOT EXISTS gmi_nazwa_tlumaczenia varchar, ADD COLUMN IF NOT EXISTS gmi_opis varchar,
    ADD COLUMN IF NOT EXISTS gmi_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS gmi_wartoscislownikow jsonb,
    ADD COLUMN IF NOT EXISTS gmi_wylaczonado timestamp, ADD COLUMN IF NOT EXISTS gmi_wylaczonaod timestamp,
    ADD COLUMN IF NOT EXISTS gmi_wylaczonaopis varchar;
CREATE TABLE IF NOT EXISTS t_grupytowarow (gto_id serial PRIMARY KEY);
ALTER TABLE t_grupytowarow ADD COLUMN IF NOT EXISTS gto_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_jednostkimiary (jmi_id serial PRIMARY KEY);
ALTER TABLE t_jednostkimiary ADD COLUMN IF NOT EXISTS jmi_nazwa varchar,
    ADD COLUMN IF NOT EXISTS jmi_nazwanadokumencie varchar;
CREATE TABLE IF NOT EXISTS t_jezyki (jez_id serial PRIMARY KEY);
ALTER TABLE t_jezyki ADD COLUMN IF NOT EXISTS jez_aktywny boolean, ADD COLUMN IF NOT EXISTS jez_domyslny boolean,
    ADD COLUMN IF NOT EXISTS jez_kolor varchar, ADD COLUMN IF NOT EXISTS jez_kontrahenci boolean,
    ADD COLUMN IF NOT EXISTS jez_nazwa varchar, ADD COLUMN IF NOT EXISTS jez_nazwadlaklienta varchar,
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
CREATE TABLE IF NOT EXISTS t_kartyklienta (kkl_id serial PRIMARY KEY);
ALTER TABLE t_kartyklienta ADD COLUMN IF NOT EXISTS kkl_aktywna boolean,
    ADD COLUMN IF NOT EXISTS kkl_dataaktywacji timestamp, ADD COLUMN IF NOT EXISTS kkl_datawprowadzenia timestamp,
    ADD COLUMN IF NOT EXISTS kkl_identyfikator varchar, ADD COLUMN IF NOT EXISTS kkl_idkategorii integer,
    ADD COLUMN IF NOT EXISTS kkl_idkontrahenta integer, ADD COLUMN IF NOT EXISTS kkl_idstatusu integer,
    ADD COLUMN IF NOT EXISTS kkl_idtranspondera integer, ADD COLUMN IF NOT EXISTS kkl_numergrupykart varchar,
    ADD COLUMN IF NOT EXISTS kkl_numersearch varchar, ADD COLUMN IF NOT EXISTS kkl_numerzewnetrzny varchar,
    ADD COLUMN IF NOT EXISTS kkl_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS kkl_salda varchar,
    ADD COLUMN IF NOT EXISTS kkl_saldo numeric, ADD COLUMN IF NOT EXISTS kkl_stanpunktow integer,
    ADD COLUMN IF NOT EXISTS kkl_wartoscislownikow jsonb, ADD COLUMN IF NOT EXISTS kkl_waznado timestamp,
    ADD COLUMN IF NOT EXISTS kkl_waznaod timestamp;
CREATE TABLE IF NOT EXISTS t_kartyklientakategorie (kkk_id serial PRIMARY KEY);
ALTER TABLE t_kartyklientakategorie ADD COLUMN IF NOT EXISTS kkk_aktywna boolean,
    ADD COLUMN IF NOT EXISTS kkk_datamodyfikacji timestamp, ADD COLUMN IF NOT EXISTS kkk_datawprowadzenia timestamp,
    ADD COLUMN IF NOT EXISTS kkk_idschematukodowaniatransponderow integer,
    ADD COLUMN IF NOT EXISTS kkk_idstatusudomyslnego integer, ADD COLUMN IF NOT EXISTS kkk_iduslugipiu integer,
    ADD COLUMN IF NOT EXISTS kkk_idwzorcawydruku integer, ADD COLUMN IF NOT EXISTS kkk_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS kkk_kategoriezasilen integer[],
    ADD COLUMN IF NOT EXISTS kkk_maskanumeruzewnetrznego varchar, ADD COLUMN IF NOT EXISTS kkk_nazwa varchar,
    ADD COLUMN IF NOT EXISTS kkk_nazwadlaklienta varchar, ADD COLUMN IF NOT EXISTS kkk_nazwanadokumencie varchar,
    ADD COLUMN IF NOT EXISTS kkk_obslugakontrahenta integer,
    ADD COLUMN IF NOT EXISTS kkk_piu_idkategoriikart integer[], ADD COLUMN IF NOT EXISTS kkk_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS kkk_portmonetka boolean, ADD COLUMN IF NOT EXISTS kkk_przedplaconampv boolean,
    ADD COLUMN IF NOT EXISTS kkk_przedplaconaspv boolean, ADD COLUMN IF NOT EXISTS kkk_punktowa boolean,
    ADD COLUMN IF NOT EXISTS kkk_punktynastart integer, ADD COLUMN IF NOT EXISTS kkk_rabatowa boolean,
    ADD COLUMN IF NOT EXISTS kkk_typ integer, ADD COLUMN IF NOT EXISTS kkk_waznosc integer,
    ADD COLUMN IF NOT EXISTS kkk_waznoscliczbadni integer;
CREATE TABLE IF NOT EXISTS t_kartyklientastatusy (kks_id serial PRIMARY KEY);
ALTER TABLE t_kartyklientastatusy ADD COLUMN IF NOT EXISTS kks_aktywny boolean,
    ADD COLUMN IF NOT EXISTS kks_kartaaktywna boolean, ADD COLUMN IF NOT EXISTS kks_kartadoladowania boolean,
    ADD COLUMN IF NOT EXISTS kks_kolejnosc integer, ADD COLUMN IF NOT EXISTS kks_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_kasy (kas_id serial PRIMARY KEY);
ALTER TABLE t_kasy ADD COLUMN IF NOT EXISTS kas_stankoncowy numeric;
CREATE TABLE IF NOT EXISTS t_kodypocztowe ();
ALTER TABLE t_kodypocztowe ADD COLUMN IF NOT EXISTS kpo_gmina varchar, ADD COLUMN IF NOT EXISTS kpo_idkraju integer,
    ADD COLUMN IF NOT EXISTS kpo_kod varchar, ADD COLUMN IF NOT EXISTS kpo_miejscowosc varchar,
    ADD COLUMN IF NOT EXISTS kpo_powiat varchar, ADD COLUMN IF NOT EXISTS kpo_ulica varchar,
    ADD COLUMN IF NOT EXISTS kpo_wojewodztwo varchar;
CREATE TABLE IF NOT EXISTS t_kontrahenci (kon_id serial PRIMARY KEY);
ALTER TABLE t_kontrahenci ADD COLUMN IF NOT EXISTS kon_datamodyfikacji timestamp,
    ADD COLUMN IF NOT EXISTS kon_datautworzenia timestamp, ADD COLUMN IF NOT EXISTS kon_edokumenty boolean,
    ADD COLUMN IF NOT EXISTS kon_email varchar, ADD COLUMN IF NOT EXISTS kon_iddanych integer,
    ADD COLUMN IF NOT EXISTS kon_idjezykakontaktu integer, ADD COLUMN IF NOT EXISTS kon_idkategorii integer,
    ADD COLUMN IF NOT EXISTS kon_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS kon_login varchar,
    ADD COLUMN IF NOT EXISTS kon_ograniczenieprzetwarzania timestamp,
    ADD COLUMN IF NOT EXISTS kon_osobakontaktowa varchar, ADD COLUMN IF NOT EXISTS kon_rodzaj integer,
    ADD COLUMN IF NOT EXISTS kon_sposobdodania integer, ADD COLUMN IF NOT EXISTS kon_symbol varchar,
    ADD COLUMN IF NOT EXISTS kon_telefon varchar, ADD COLUMN IF NOT EXISTS kon_telefonkomorkowy varchar,
    ADD COLUMN IF NOT EXISTS kon_typ integer[], ADD COLUMN IF NOT EXISTS kon_usuniety boolean;
CREATE TABLE IF NOT EXISTS t_kontrahencidane (kod_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencidane ADD COLUMN IF NOT EXISTS kod_adres varchar,
    ADD COLUMN IF NOT EXISTS kod_adreskorespondencyjny boolean, ADD COLUMN IF NOT EXISTS kod_idkontrahenta integer,
    ADD COLUMN IF NOT EXISTS kod_idkraju integer, ADD COLUMN IF NOT EXISTS kod_imie varchar,
    ADD COLUMN IF NOT EXISTS kod_kadres varchar, ADD COLUMN IF NOT EXISTS kod_kidkraju integer,
    ADD COLUMN IF NOT EXISTS kod_kkod varchar, ADD COLUMN IF NOT EXISTS kod_kmiejscowosc varchar,
    ADD COLUMN IF NOT EXISTS kod_knazwa varchar, ADD COLUMN IF NOT EXISTS kod_kod varchar,
    ADD COLUMN IF NOT EXISTS kod_miejscowosc varchar, ADD COLUMN IF NOT EXISTS kod_nazwa varchar,
    ADD COLUMN IF NOT EXISTS kod_nazwisko varchar, ADD COLUMN IF NOT EXISTS kod_nip varchar,
    ADD COLUMN IF NOT EXISTS kod_nipsearch varchar, ADD COLUMN IF NOT EXISTS kod_numerdokumentu varchar,
    ADD COLUMN IF NOT EXISTS kod_pesel varchar, ADD COLUMN IF NOT EXISTS kod_pocztowy varchar;
CREATE TABLE IF NOT EXISTS t_kontrahencikategorie (kok_id serial PRIMARY KEY);
ALTER TABLE t_kontrahencikategorie ADD COLUMN IF NOT EXISTS kok_datamodyfikacji timestamp,
    ADD COLUMN IF NOT EXISTS kok_datautworzenia timestamp, ADD COLUMN IF NOT EXISTS kok_domyslna boolean,
    ADD COLUMN IF NOT EXISTS kok_nazwa varchar, ADD COLUMN IF NOT EXISTS kok_symbol varchar;
CREATE TABLE IF NOT EXISTS t_kraje (kra_id serial PRIMARY KEY);
ALTER TABLE t_kraje ADD COLUMN IF NOT EXISTS kra_aktywny boolean, ADD COLUMN IF NOT EXISTS kra_domyslny boolean,
    ADD COLUMN IF NOT EXISTS kra_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS kra_maskakodupocztowego varchar,
    ADD COLUMN IF NOT EXISTS kra_nazwa varchar, ADD COLUMN IF NOT EXISTS kra_nip_regex varchar[];
CREATE TABLE IF NOT EXISTS t_lokalizacje (lok_id serial PRIMARY KEY);
ALTER TABLE t_lokalizacje ADD COLUMN IF NOT EXISTS lok_adres varchar, ADD COLUMN IF NOT EXISTS lok_aktywna boolean,
    ADD COLUMN IF NOT EXISTS lok_kolejnosc integer, ADD COLUMN IF NOT EXISTS lok_miejscowosc varchar,
    ADD COLUMN IF NOT EXISTS lok_nazwa varchar, ADD COLUMN IF NOT EXISTS lok_nazwadlaklienta varchar,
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
CREATE TABLE IF NOT EXISTS t_obiekty (obi_id serial PRIMARY KEY);
ALTER TABLE t_obiekty ADD COLUMN IF NOT EXISTS obi_archiwum boolean,
    ADD COLUMN IF NOT EXISTS obi_idwizualizacji integer, ADD COLUMN IF NOT EXISTS obi_iloscwizualizacji integer,
    ADD COLUMN IF NOT EXISTS obi_nazwa varchar, ADD COLUMN IF NOT EXISTS obi_opis varchar,
    ADD COLUMN IF NOT EXISTS obi_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS obi_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_pracownicyzlecenia ();
ALTER TABLE t_pracownicyzlecenia ADD COLUMN IF NOT EXISTS pzl_idpracownika integer,
    ADD COLUMN IF NOT EXISTS pzl_idterminu integer, ADD COLUMN IF NOT EXISTS pzl_usuniety boolean;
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
CREATE TABLE IF NOT EXISTS t_rabaty (rab_id serial PRIMARY KEY);
ALTER TABLE t_rabaty ADD COLUMN IF NOT EXISTS rab_aktywny boolean, ADD COLUMN IF NOT EXISTS rab_archiwum boolean,
    ADD COLUMN IF NOT EXISTS rab_dnitygodnia integer[], ADD COLUMN IF NOT EXISTS rab_do timestamp,
    ADD COLUMN IF NOT EXISTS rab_dostepnosci integer[], ADD COLUMN IF NOT EXISTS rab_godzina_do timestamp,
    ADD COLUMN IF NOT EXISTS rab_godzina_od timestamp, ADD COLUMN IF NOT EXISTS rab_idkategoriikartklienta integer[],
    ADD COLUMN IF NOT EXISTS rab_idwzorcawydruku integer, ADD COLUMN IF NOT EXISTS rab_kodrabatowyliczbaminut integer,
    ADD COLUMN IF NOT EXISTS rab_kodrabatowywaznoscdata timestamp, ADD COLUMN IF NOT EXISTS rab_kwota numeric,
    ADD COLUMN IF NOT EXISTS rab_nazwa varchar, ADD COLUMN IF NOT EXISTS rab_od timestamp,
    ADD COLUMN IF NOT EXISTS rab_opis varchar, ADD COLUMN IF NOT EXISTS rab_piu_idznizki integer,
    ADD COLUMN IF NOT EXISTS rab_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS rab_procent integer,
    ADD COLUMN IF NOT EXISTS rab_rabatowanaliczba integer, ADD COLUMN IF NOT EXISTS rab_typ smallint,
    ADD COLUMN IF NOT EXISTS rab_typypozycji integer[], ADD COLUMN IF NOT EXISTS rab_zawszedostepny boolean,
    ADD COLUMN IF NOT EXISTS rab_zezwalajnanowekody boolean;
CREATE TABLE IF NOT EXISTS t_rezerwacje (rez_id serial PRIMARY KEY);
ALTER TABLE t_rezerwacje ADD COLUMN IF NOT EXISTS rez_anulowana timestamp,
    ADD COLUMN IF NOT EXISTS rez_blokadabiletow boolean, ADD COLUMN IF NOT EXISTS rez_datamodyfikacji timestamp,
    ADD COLUMN IF NOT EXISTS rez_datawprowadzenia timestamp, ADD COLUMN IF NOT EXISTS rez_fakturavat boolean,
    ADD COLUMN IF NOT EXISTS rez_identyfikator varchar, ADD COLUMN IF NOT EXISTS rez_idjezykakontaktu integer,
    ADD COLUMN IF NOT EXISTS rez_idkategorii integer, ADD COLUMN IF NOT EXISTS rez_idklientarezerwujacego integer,
    ADD COLUMN IF NOT EXISTS rez_idnabywcy integer, ADD COLUMN IF NOT EXISTS rez_idodbiorcy integer,
    ADD COLUMN IF NOT EXISTS rez_idplatnika integer, ADD COLUMN IF NOT EXISTS rez_idpracownika integer,
    ADD COLUMN IF NOT EXISTS rez_idsesji varchar, ADD COLUMN IF NOT EXISTS rez_idterminu integer,
    ADD COLUMN IF NOT EXISTS rez_niewykupiono integer, ADD COLUMN IF NOT EXISTS rez_osobakontaktowa varchar,
    ADD COLUMN IF NOT EXISTS rez_osobakontaktowaemail varchar, ADD COLUMN IF NOT EXISTS rez_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS rez_potwierdzicdo timestamp, ADD COLUMN IF NOT EXISTS rez_potwierdzona timestamp,
    ADD COLUMN IF NOT EXISTS rez_sprawdzono integer, ADD COLUMN IF NOT EXISTS rez_sprzedano integer,
    ADD COLUMN IF NOT EXISTS rez_uwagi varchar, ADD COLUMN IF NOT EXISTS rez_wartoscislownikow jsonb,
    ADD COLUMN IF NOT EXISTS rez_wykupicdo timestamp, ADD COLUMN IF NOT EXISTS rez_wykupiona timestamp,
    ADD COLUMN IF NOT EXISTS rez_zamowiono integer, ADD COLUMN IF NOT EXISTS rez_zarezerwowano integer,
    ADD COLUMN IF NOT EXISTS rez_zwrocono_kasa integer, ADD COLUMN IF NOT EXISTS rez_zwrocono_rezerwacja integer;
CREATE TABLE IF NOT EXISTS t_rezerwacjekategorie (rek_id serial PRIMARY KEY);
ALTER TABLE t_rezerwacjekategorie ADD COLUMN IF NOT EXISTS rek_nadmiarowemiejsca smallint,
    ADD COLUMN IF NOT EXISTS rek_nazwa varchar, ADD COLUMN IF NOT EXISTS rek_slownikirezerwacji integer[],
    ADD COLUMN IF NOT EXISTS rek_slownikirezerwacjiwymagane integer[];
CREATE TABLE IF NOT EXISTS t_sektory (sek_id serial PRIMARY KEY);
ALTER TABLE t_sektory ADD COLUMN IF NOT EXISTS sek_kolejnosc integer, ADD COLUMN IF NOT EXISTS sek_nazwa varchar,
    ADD COLUMN IF NOT EXISTS sek_poladodatkowe jsonb;
CREATE TABLE IF NOT EXISTS t_slowniki (slo_id serial PRIMARY KEY);
ALTER TABLE t_slowniki ADD COLUMN IF NOT EXISTS slo_kartoteki integer[], ADD COLUMN IF NOT EXISTS slo_multiple boolean,
    ADD COLUMN IF NOT EXISTS slo_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_slownikiwartosci (slw_id serial PRIMARY KEY);
ALTER TABLE t_slownikiwartosci ADD COLUMN IF NOT EXISTS slw_idslownika integer,
    ADD COLUMN IF NOT EXISTS slw_kolejnosc integer, ADD COLUMN IF NOT EXISTS slw_wartosc varchar,
    ADD COLUMN IF NOT EXISTS slw_wartoscdlaklienta varchar,
    ADD COLUMN IF NOT EXISTS slw_wartoscdlaklienta_tlumaczenia varchar;
CREATE TABLE IF NOT EXISTS t_splaty (spl_id serial PRIMARY KEY);
ALTER TABLE t_splaty ADD COLUMN IF NOT EXISTS spl_anulowana boolean, ADD COLUMN IF NOT EXISTS spl_data timestamp,
    ADD COLUMN IF NOT EXISTS spl_datautworzenia timestamp, ADD COLUMN IF NOT EXISTS spl_iddanychkontrahenta integer,
    ADD COLUMN IF NOT EXISTS spl_iddanychsprzedawcy integer, ADD COLUMN IF NOT EXISTS spl_idformyplatnosci integer,
    ADD COLUMN IF NOT EXISTS spl_idkartyprzedplaconej integer, ADD COLUMN IF NOT EXISTS spl_idkasy integer,
    ADD COLUMN IF NOT EXISTS spl_idkontabankowego integer, ADD COLUMN IF NOT EXISTS spl_idkursu integer,
    ADD COLUMN IF NOT EXISTS spl_idpracownika integer, ADD COLUMN IF NOT EXISTS spl_idstanowiska integer,
    ADD COLUMN IF NOT EXISTS spl_idtypudokumentu integer, ADD COLUMN IF NOT EXISTS spl_idwaluty integer,
    ADD COLUMN IF NOT EXISTS spl_idwzorcadokumentow integer, ADD COLUMN IF NOT EXISTS spl_kwota numeric,
    ADD COLUMN IF NOT EXISTS spl_kwotawaluta numeric, ADD COLUMN IF NOT EXISTS spl_miejscewystawienia varchar,
    ADD COLUMN IF NOT EXISTS spl_numerpelny varchar, ADD COLUMN IF NOT EXISTS spl_numerzewnetrzny varchar,
    ADD COLUMN IF NOT EXISTS spl_uwagi varchar;
CREATE TABLE IF NOT EXISTS t_sposobydostawy (sdo_id serial PRIMARY KEY);
ALTER TABLE t_sposobydostawy ADD COLUMN IF NOT EXISTS sdo_aktywny boolean,
    ADD COLUMN IF NOT EXISTS sdo_idtowaru integer, ADD COLUMN IF NOT EXISTS sdo_kolejnosc integer,
    ADD COLUMN IF NOT EXISTS sdo_nazwa varchar, ADD COLUMN IF NOT EXISTS sdo_opis varchar;
CREATE TABLE IF NOT EXISTS t_statusyterminow (ste_id serial PRIMARY KEY);
ALTER TABLE t_statusyterminow ADD COLUMN IF NOT EXISTS ste_aktywny boolean,
    ADD COLUMN IF NOT EXISTS ste_kolejnosc integer, ADD COLUMN IF NOT EXISTS ste_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_stawkivat (sta_id serial PRIMARY KEY);
ALTER TABLE t_stawkivat ADD COLUMN IF NOT EXISTS sta_idzewnetrzne varchar, ADD COLUMN IF NOT EXISTS sta_nazwa varchar,
    ADD COLUMN IF NOT EXISTS sta_ptu varchar, ADD COLUMN IF NOT EXISTS sta_wartosc integer,
    ADD COLUMN IF NOT EXISTS sta_zwolniona boolean;
CREATE TABLE IF NOT EXISTS t_strefy (str_id serial PRIMARY KEY);
ALTER TABLE t_strefy ADD COLUMN IF NOT EXISTS str_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_tantiemy (tan_id serial PRIMARY KEY);
ALTER TABLE t_tantiemy ADD COLUMN IF NOT EXISTS tan_nazwa varchar, ADD COLUMN IF NOT EXISTS tan_umowa varchar;
CREATE TABLE IF NOT EXISTS t_tematywydarzen (twd_id serial PRIMARY KEY);
ALTER TABLE t_tematywydarzen ADD COLUMN IF NOT EXISTS twd_archiwum boolean,
    ADD COLUMN IF NOT EXISTS twd_idkategorii integer, ADD COLUMN IF NOT EXISTS twd_kolejnosc integer,
    ADD COLUMN IF NOT EXISTS twd_nazwa varchar, ADD COLUMN IF NOT EXISTS twd_opis varchar,
    ADD COLUMN IF NOT EXISTS twd_poladodatkowe jsonb, ADD COLUMN IF NOT EXISTS twd_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_tematywydarzenkategorie (ktw_id serial PRIMARY KEY);
ALTER TABLE t_tematywydarzenkategorie ADD COLUMN IF NOT EXISTS ktw_kolejnosc integer,
    ADD COLUMN IF NOT EXISTS ktw_nazwa varchar, ADD COLUMN IF NOT EXISTS ktw_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS ktw_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_terminy (ter_id serial PRIMARY KEY);
ALTER TABLE t_terminy ADD COLUMN IF NOT EXISTS ter_do timestamp, ADD COLUMN IF NOT EXISTS ter_idcennika integer,
    ADD COLUMN IF NOT EXISTS ter_idgrupywydarzen integer, ADD COLUMN IF NOT EXISTS ter_idjezyka integer,
    ADD COLUMN IF NOT EXISTS ter_idlokalizacji integer, ADD COLUMN IF NOT EXISTS ter_idobiektu integer,
    ADD COLUMN IF NOT EXISTS ter_idschematukontroli integer, ADD COLUMN IF NOT EXISTS ter_idstatusu integer,
    ADD COLUMN IF NOT EXISTS ter_idtematuwydarzenia integer, ADD COLUMN IF NOT EXISTS ter_idwydarzenia integer,
    ADD COLUMN IF NOT EXISTS ter_od timestamp, ADD COLUMN IF NOT EXISTS ter_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS ter_status smallint, ADD COLUMN IF NOT EXISTS ter_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_terminyiloscibiletow ();
ALTER TABLE t_terminyiloscibiletow ADD COLUMN IF NOT EXISTS til_bilety_niewykupiono bigint,
    ADD COLUMN IF NOT EXISTS til_bilety_sprawdzono bigint, ADD COLUMN IF NOT EXISTS til_bilety_sprzedano bigint,
    ADD COLUMN IF NOT EXISTS til_bilety_zamowiono bigint, ADD COLUMN IF NOT EXISTS til_bilety_zarezerwowano bigint,
    ADD COLUMN IF NOT EXISTS til_idterminu integer, ADD COLUMN IF NOT EXISTS til_karnety_niewykupiono bigint,
    ADD COLUMN IF NOT EXISTS til_karnety_sprawdzono bigint, ADD COLUMN IF NOT EXISTS til_karnety_sprzedano bigint,
    ADD COLUMN IF NOT EXISTS til_karnety_zamowiono bigint, ADD COLUMN IF NOT EXISTS til_karnety_zarezerwowano bigint;
CREATE TABLE IF NOT EXISTS t_terminymiejsca ();
ALTER TABLE t_terminymiejsca ADD COLUMN IF NOT EXISTS tmi_idmiejsca integer,
    ADD COLUMN IF NOT EXISTS tmi_idterminu integer, ADD COLUMN IF NOT EXISTS tmi_ilosc integer,
    ADD COLUMN IF NOT EXISTS tmi_wylaczone boolean;
CREATE TABLE IF NOT EXISTS t_terminyorganizatorzy ();
ALTER TABLE t_terminyorganizatorzy ADD COLUMN IF NOT EXISTS tor_idorganizatora integer,
    ADD COLUMN IF NOT EXISTS tor_idterminu integer;
CREATE TABLE IF NOT EXISTS t_towary (tow_id serial PRIMARY KEY);
ALTER TABLE t_towary ADD COLUMN IF NOT EXISTS tow_aktywny integer, ADD COLUMN IF NOT EXISTS tow_cenabrutto numeric,
    ADD COLUMN IF NOT EXISTS tow_cenasztywna boolean, ADD COLUMN IF NOT EXISTS tow_idjm integer,
    ADD COLUMN IF NOT EXISTS tow_idkategorii integer,
    ADD COLUMN IF NOT EXISTS tow_idkategoriizleceniaprzygotowania integer,
    ADD COLUMN IF NOT EXISTS tow_idrabatow integer[], ADD COLUMN IF NOT EXISTS tow_idstawkivat integer,
    ADD COLUMN IF NOT EXISTS tow_idtypu integer, ADD COLUMN IF NOT EXISTS tow_idzewnetrzne varchar,
    ADD COLUMN IF NOT EXISTS tow_jm varchar, ADD COLUMN IF NOT EXISTS tow_kategoriezasilenspv integer[],
    ADD COLUMN IF NOT EXISTS tow_kodkreskowy varchar, ADD COLUMN IF NOT EXISTS tow_kodykreskowe varchar[],
    ADD COLUMN IF NOT EXISTS tow_nawage boolean, ADD COLUMN IF NOT EXISTS tow_nazwa varchar,
    ADD COLUMN IF NOT EXISTS tow_opis varchar, ADD COLUMN IF NOT EXISTS tow_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS tow_precyzja smallint, ADD COLUMN IF NOT EXISTS tow_pytajoilosc boolean,
    ADD COLUMN IF NOT EXISTS tow_usuniety boolean, ADD COLUMN IF NOT EXISTS tow_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_towarygrupy (tgr_id serial PRIMARY KEY);
ALTER TABLE t_towarygrupy ADD COLUMN IF NOT EXISTS tgr_idgrupytowarow integer,
    ADD COLUMN IF NOT EXISTS tgr_idtowaru integer;
CREATE TABLE IF NOT EXISTS t_towarykategorie (tok_id serial PRIMARY KEY);
ALTER TABLE t_towarykategorie ADD COLUMN IF NOT EXISTS tok_nazwa varchar;
CREATE TABLE IF NOT EXISTS t_towarymagazyny ();
ALTER TABLE t_towarymagazyny ADD COLUMN IF NOT EXISTS tom_dostepne numeric,
    ADD COLUMN IF NOT EXISTS tom_idmagazynu integer, ADD COLUMN IF NOT EXISTS tom_idtowaru integer,
    ADD COLUMN IF NOT EXISTS tom_stan numeric, ADD COLUMN IF NOT EXISTS tom_zamowione numeric;
CREATE TABLE IF NOT EXISTS t_wydarzenia (wyd_id serial PRIMARY KEY);
ALTER TABLE t_wydarzenia ADD COLUMN IF NOT EXISTS wyd_archiwum boolean,
    ADD COLUMN IF NOT EXISTS wyd_idsprzedawcy integer, ADD COLUMN IF NOT EXISTS wyd_kolejnosc integer,
    ADD COLUMN IF NOT EXISTS wyd_kolor varchar, ADD COLUMN IF NOT EXISTS wyd_maxiloscrezerwacji integer,
    ADD COLUMN IF NOT EXISTS wyd_nazwa varchar, ADD COLUMN IF NOT EXISTS wyd_nazwa_tlumaczenia varchar,
    ADD COLUMN IF NOT EXISTS wyd_obslugajezykow smallint, ADD COLUMN IF NOT EXISTS wyd_obslugajezykowwymagana boolean,
    ADD COLUMN IF NOT EXISTS wyd_obslugatematow smallint, ADD COLUMN IF NOT EXISTS wyd_obslugatematowwymagana boolean,
    ADD COLUMN IF NOT EXISTS wyd_opis varchar, ADD COLUMN IF NOT EXISTS wyd_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS wyd_typwyswietlaniaczasuterminu integer, ADD COLUMN IF NOT EXISTS wyd_uczestnicy smallint,
    ADD COLUMN IF NOT EXISTS wyd_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_wydarzeniagrupy (wyg_id serial PRIMARY KEY);
ALTER TABLE t_wydarzeniagrupy ADD COLUMN IF NOT EXISTS wyg_archiwum boolean,
    ADD COLUMN IF NOT EXISTS wyg_kolejnosc integer, ADD COLUMN IF NOT EXISTS wyg_nazwa varchar,
    ADD COLUMN IF NOT EXISTS wyg_opis varchar, ADD COLUMN IF NOT EXISTS wyg_poladodatkowe jsonb,
    ADD COLUMN IF NOT EXISTS wyg_wartoscislownikow jsonb;
CREATE TABLE IF NOT EXISTS t_wydarzeniatantiemy ();
ALTER TABLE t_wydarzeniatantiemy ADD COLUMN IF NOT EXISTS wta_idtantiemy integer,
    ADD COLUMN IF NOT EXISTS wta_idwydarzenia integer, ADD COLUMN IF NOT EXISTS wta_umowa varchar,
    ADD COLUMN IF NOT EXISTS wta_wartosc numeric;

-- Customers with their current data row (kon_iddanych).
CREATE OR REPLACE VIEW v_kontrahenci AS
    SELECT kon_id, kon_idkategorii, kon_email, kon_telefon, kon_usuniety, kod_id, kod_nazwa, kod_imie, kod_nazwisko, kod_adres, kod_kod,
           kod_miejscowosc, kod_idkraju, kod_nip
    FROM t_kontrahenci LEFT JOIN t_kontrahencidane ON kon_iddanych = kod_id;

-- Prices: cena * ilosc at VAT rate stawka (percent); p_odnetto tells whether the price is net or gross.
-- VAT is rounded to grosze; net = gross - VAT, gross = net + VAT.
CREATE OR REPLACE FUNCTION f_cena_wylicz_vat(p_cena numeric, p_ilosc numeric, p_stawka numeric, p_odnetto boolean)
RETURNS numeric AS $$
    SELECT CASE WHEN p_odnetto THEN ROUND(p_cena * p_ilosc * COALESCE(p_stawka, 0) / 100, 2)
                ELSE ROUND(p_cena * p_ilosc * COALESCE(p_stawka, 0) / (100 + COALESCE(p_stawka, 0)), 2) END;
$$ LANGUAGE sql IMMUTABLE;

CREATE OR REPLACE FUNCTION f_cena_wylicz_netto(p_cena numeric, p_ilosc numeric, p_stawka numeric, p_odnetto boolean)
RETURNS numeric AS $$
    SELECT CASE WHEN p_odnetto THEN ROUND(p_cena * p_ilosc, 2)
                ELSE ROUND(p_cena * p_ilosc, 2) - f_cena_wylicz_vat(p_cena, p_ilosc, p_stawka, false) END;
$$ LANGUAGE sql IMMUTABLE;

CREATE OR REPLACE FUNCTION f_cena_wylicz_brutto(p_cena numeric, p_ilosc numeric, p_stawka numeric, p_odnetto boolean)
RETURNS numeric AS $$
    SELECT CASE WHEN p_odnetto THEN ROUND(p_cena * p_ilosc, 2) + f_cena_wylicz_vat(p_cena, p_ilosc, p_stawka, true)
                ELSE ROUND(p_cena * p_ilosc, 2) END;
$$ LANGUAGE sql IMMUTABLE;

-- Barcode of a ticket (1), pass (2), voucher (4, 12), pass card (7)...: the record's own identifier
-- when it has one, else the type and the id padded with zeros.
CREATE OR REPLACE FUNCTION f_kodkreskowy(typ integer, id integer, identyfikator varchar)
RETURNS varchar AS $$
    SELECT CASE WHEN COALESCE(identyfikator, '') <> '' THEN identyfikator
                ELSE lpad(typ::text, 2, '0') || lpad(id::text, 10, '0') END;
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
