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
CREATE TABLE t_bilety (
    bil_id serial PRIMARY KEY,
    bil_datamodyfikacji timestamp,
    bil_datautworzenia timestamp,
    bil_idbiletuzbiorczego integer,
    bil_idcyklu integer,
    bil_iddanychuczestnika integer,
    bil_identyfikator varchar,
    bil_idgrupymiejsc integer,
    bil_idkarnetu integer,
    bil_idkartyklienta integer,
    bil_idkartyrabatowej integer,
    bil_idkodurabatowego integer,
    bil_idmiejsca integer,
    bil_idpozycjicennika integer,
    bil_idpozycjidokumentu integer,
    bil_idrezerwacji integer,
    bil_idterminu integer,
    bil_status smallint
);
CREATE TABLE t_biletygrupy (
    bgr_id serial PRIMARY KEY,
    bgr_nazwa varchar
);
CREATE TABLE t_biletykategorie (
    bka_id serial PRIMARY KEY,
    bka_nazwa varchar
);
CREATE TABLE t_biletykontrola (
    bik_id serial PRIMARY KEY,
    bik_datasprawdzenia timestamp,
    bik_datautworzenia timestamp,
    bik_idbiletu integer,
    bik_idkarnetu integer,
    bik_idpracownika integer,
    bik_idprzepustki integer,
    bik_idpunktukontroli integer,
    bik_idstanowiska integer,
    bik_idstrefy integer,
    bik_kodkreskowy varchar,
    bik_komunikat varchar,
    bik_offline boolean,
    bik_poprawny boolean,
    bik_punkty integer,
    bik_typwejscia smallint,
    bik_uuid varchar
);
CREATE TABLE t_bony (
    bon_id serial PRIMARY KEY,
    bon_datawprowadzenia timestamp,
    bon_idbiletu integer,
    bon_identyfikator varchar,
    bon_idpakietuvoucherow integer,
    bon_idpozycjidokumentu integer,
    bon_idserii integer,
    bon_idstawkivat integer,
    bon_idtypu integer,
    bon_status integer,
    bon_terminwaznoscido timestamp,
    bon_terminwaznosciod timestamp,
    bon_wartoscbrutto numeric,
    bon_wartoscdowykorzystania numeric
);
CREATE TABLE t_bonyserie (
    bos_id serial PRIMARY KEY,
    bos_aktualnaliczbabonow integer,
    bos_aktywny boolean,
    bos_cenasprzedazybrutto numeric,
    bos_idstawkivat integer,
    bos_idtypu integer,
    bos_idwzorcawydruku integer,
    bos_idzewnetrzne varchar,
    bos_kolejnosc integer,
    bos_maksliczbabonow integer,
    bos_nazwa varchar,
    bos_nazwadlaklienta varchar,
    bos_nazwanadokumencie varchar,
    bos_obliczaniewaznoscido integer,
    bos_pakiet_typsprzedazy integer,
    bos_pakiet_typwydruku integer,
    bos_pakiet_wykorzystaniejednorazowe boolean,
    bos_poladodatkowe jsonb,
    bos_typydokumentowsprzedazy integer[],
    bos_usunieta boolean,
    bos_wartoscbrutto numeric,
    bos_wartoscislownikow jsonb,
    bos_wartoscsprzedazybrutto numeric,
    bos_waznoscdodata timestamp,
    bos_waznoscdoliczbaminut integer,
    bos_waznoscoddata timestamp
);
CREATE TABLE t_cenniki (
    cen_id serial PRIMARY KEY,
    cen_nazwa varchar,
    cen_poladodatkowe jsonb,
    cen_usuniety boolean,
    cen_wartoscislownikow jsonb
);
CREATE TABLE t_cennikipozycje (
    cpo_id serial PRIMARY KEY,
    cpo_cenabrutto numeric,
    cpo_cenadystrybutor numeric,
    cpo_idcennika integer,
    cpo_idkategorii integer,
    cpo_idschematukodowaniatransponderowbiletu integer,
    cpo_idstawkivat integer,
    cpo_idwzorcabiletu integer,
    cpo_idwzorcabiletualternatywnego integer,
    cpo_idwzorcabiletuzbiorczego integer,
    cpo_idzewnetrzne varchar,
    cpo_jezyki integer[],
    cpo_kartapiu integer,
    cpo_kategoriezasilenspv integer[],
    cpo_kolejnosc integer,
    cpo_nazwa varchar,
    cpo_nazwanabilecie varchar,
    cpo_nazwanadokumencie varchar,
    cpo_opis varchar,
    cpo_pkwiu varchar,
    cpo_poladodatkowe jsonb,
    cpo_rabaty integer[],
    cpo_tematywydarzen integer[],
    cpo_typ integer[],
    cpo_uczestnicy integer,
    cpo_usunieta boolean,
    cpo_uwaginadokumencie varchar,
    cpo_voucheryopcja smallint,
    cpo_voucheryserie integer[],
    cpo_wartoscislownikow jsonb
);
CREATE TABLE t_cennikipozycjegrupybiletow (
    cpb_idgrupybiletow integer,
    cpb_idpozycjicennika integer,
    cpb_wartosc numeric
);
CREATE TABLE t_cykle (
    cyk_id serial PRIMARY KEY,
    cyk_datawprowadzenia timestamp,
    cyk_depozyt numeric,
    cyk_idbiletu integer,
    cyk_iddokumentu integer,
    cyk_idschematu integer,
    cyk_idschematustref integer,
    cyk_idstanowiska integer,
    cyk_idtranspondera integer,
    cyk_limit numeric,
    cyk_pozostalo numeric,
    cyk_status integer
);
CREATE TABLE t_dokumenty (
    dok_id serial PRIMARY KEY,
    dok_anulowany boolean,
    dok_biezacawartosc numeric,
    dok_bilans numeric,
    dok_datadostawy timestamp,
    dok_datamodyfikacji timestamp,
    dok_dataobowiazkupodatkowego timestamp,
    dok_datasprzedazy timestamp,
    dok_datautworzenia timestamp,
    dok_datawystawienia timestamp,
    dok_dokumentdowz boolean,
    dok_dozaplaty numeric,
    dok_faktura_idparagonow integer[],
    dok_faktura_idparagonowzerujacych integer[],
    dok_fakturadoparagonu boolean,
    dok_idadresudostawy integer,
    dok_idcyklu integer,
    dok_iddanychkontrahenta integer,
    dok_iddanychodbiorcy integer,
    dok_iddanychplatnika integer,
    dok_iddanychsprzedawcy integer,
    dok_iddanychwystawcy integer,
    dok_iddokumenturealizacjivoucherow integer,
    dok_iddokumentusprzedazy integer,
    dok_iddokumentynastepne integer[],
    dok_iddokumentypoprzednie integer[],
    dok_identyfikator varchar,
    dok_idformyplatnosci integer,
    dok_idkasy integer,
    dok_idkategorii integer,
    dok_idklienta integer,
    dok_idmagazynu integer,
    dok_idmagazynudo integer,
    dok_idnumeracji integer,
    dok_idostatniegodokumentusprzedazy integer,
    dok_idpodtypu integer,
    dok_idpracownika integer,
    dok_idsposobudostawy integer,
    dok_idstanowiska integer,
    dok_idtypudokumentu integer,
    dok_idtypunastepnegodokumentu integer,
    dok_idtypuzwrotu integer,
    dok_idwaluty integer,
    dok_idwzorcadokumentow integer,
    dok_jpk_kody integer[],
    dok_komentarz varchar,
    dok_liczodnetto boolean,
    dok_miejscewystawienia varchar,
    dok_miesiac integer,
    dok_numer integer,
    dok_numerpelny varchar,
    dok_paragon_idfaktur integer[],
    dok_paragon_nip_idkraju integer,
    dok_paragon_nip_wartosc varchar,
    dok_paragonzerujacyprzedfaktura boolean,
    dok_podzielonaplatnosc boolean,
    dok_prefix varchar,
    dok_rok integer,
    dok_splacone boolean,
    dok_status integer,
    dok_statystyka_1 varchar,
    dok_statystyka_idkraju integer,
    dok_statystyka_kodpocztowy varchar,
    dok_sufix varchar,
    dok_terminplatnosci timestamp,
    dok_typkorekty integer,
    dok_uwagi varchar,
    dok_wartoscbrutto numeric,
    dok_wartoscnetto numeric,
    dok_wartoscvat numeric,
    dok_wzorzec varchar,
    dok_wzorzecbiletow integer,
    dok_zaplacono timestamp,
    dok_zwrocony boolean
);
CREATE TABLE t_dokumentyformyplatnosci (
    dof_id serial PRIMARY KEY,
    dof_czygotowka boolean,
    dof_czykontobankowe boolean,
    dof_czyopistransakcji boolean,
    dof_czysplata boolean,
    dof_dokument_etykieta_dozaplaty_sprzedaz varchar,
    dof_dokument_etykieta_dozaplaty_zwrot varchar,
    dof_dostepneformyzwrotu integer[],
    dof_dostepnosci integer[],
    dof_edokumenty integer,
    dof_etykieta_w_kasie varchar,
    dof_idzewnetrzne varchar,
    dof_inneformyzwrotu boolean,
    dof_nazwa varchar,
    dof_nazwanadokumencie varchar,
    dof_nazwanaparagonie varchar,
    dof_otwieranieszuflady boolean,
    dof_systemowa boolean,
    dof_terminplatnosci integer,
    dof_terminplatnoscimaks integer,
    dof_typnaparagonie integer,
    dof_uwaginadokumencie varchar,
    dof_wybieralna boolean,
    dof_zmianadatysplaty integer
);
CREATE TABLE t_dokumentypodtypy (
    dpt_id serial PRIMARY KEY,
    dpt_idtypudokumentu integer,
    dpt_nazwa varchar,
    dpt_nazwanadokumencie varchar,
    dpt_skrot varchar
);
CREATE TABLE t_dokumentypozycje (
    dop_id serial PRIMARY KEY,
    dop_aktilosc numeric,
    dop_cenabrutto numeric,
    dop_cenabruttoprzedrabatem numeric,
    dop_idbiletu integer,
    dop_idbonu integer,
    dop_iddokumentu integer,
    dop_idjm integer,
    dop_idkodowrabatowych integer,
    dop_idpozycjicennika integer,
    dop_idrabatu integer,
    dop_idrozliczeniaparkingu integer,
    dop_idseriibonu integer,
    dop_idstawkivat integer,
    dop_idterminu integer,
    dop_idtowaru integer,
    dop_ilosc numeric,
    dop_nazwa varchar,
    dop_numerpozycji varchar,
    dop_pkwiu varchar,
    dop_typ smallint,
    dop_uwaginadokumencie varchar,
    dop_wartoscbrutto numeric,
    dop_wartoscbruttoprzedrabatem numeric,
    dop_wartoscnetto numeric,
    dop_wartoscvat numeric,
    dop_zwrot numeric
);
CREATE TABLE t_dokumentypozycjebilety (
    dpb_id serial PRIMARY KEY,
    dpb_biletyaktualne integer[],
    dpb_biletysprzedane integer[],
    dpb_biletyzwrocone integer[],
    dpb_idpozycjicennika integer,
    dpb_idpozycjidokumentu integer,
    dpb_idrezerwacji integer,
    dpb_idterminu integer,
    dpb_iloscsprzedanych integer,
    dpb_ilosczwroconych integer
);
CREATE TABLE t_dokumentypozycjebony (
    dpo_bonyaktualne integer[],
    dpo_bonysprzedane integer[],
    dpo_bonyzwrocone integer[],
    dpo_idpozycjidokumentu integer,
    dpo_idseriibonu integer,
    dpo_iloscsprzedanych integer,
    dpo_ilosczwroconych integer
);
CREATE TABLE t_dokumentypozycjekarnety (
    dpk_id serial PRIMARY KEY,
    dpk_iddefinicjikarnetu integer,
    dpk_idpozycjidokumentu integer,
    dpk_iloscsprzedanych integer,
    dpk_ilosczwroconych integer,
    dpk_karnetyaktualne integer[],
    dpk_karnetysprzedane integer[],
    dpk_karnetyzwrocone integer[]
);
CREATE TABLE t_dokumentypozycjepakietyvoucherow (
    dpv_idpozycjidokumentu integer,
    dpv_idseriibonu integer,
    dpv_iloscsprzedanych integer,
    dpv_ilosczwroconych integer,
    dpv_pakietyaktualne integer[],
    dpv_pakietysprzedane integer[],
    dpv_pakietyzwrocone integer[]
);
CREATE TABLE t_dokumentysplaty (
    dos_id serial PRIMARY KEY,
    dos_iddokumentu integer,
    dos_idsplaty integer,
    dos_kwota numeric
);
CREATE TABLE t_dokumentytypy (
    dot_id serial PRIMARY KEY,
    dot_edokumenty integer,
    dot_idzewnetrzne varchar,
    dot_nazwa varchar,
    dot_skrot varchar
);
CREATE TABLE t_grupymiejsc (
    gmi_id serial PRIMARY KEY,
    gmi_idmiejscanienumerowanego integer,
    gmi_idobiektu integer,
    gmi_idwizualizacji integer,
    gmi_kolejnosc integer,
    gmi_nazwa varchar,
    gmi_nazwa_tlumaczenia varchar,
    gmi_opis varchar,
    gmi_poladodatkowe jsonb,
    gmi_wartoscislownikow jsonb,
    gmi_wylaczonado timestamp,
    gmi_wylaczonaod timestamp,
    gmi_wylaczonaopis varchar
);
CREATE TABLE t_grupytowarow (
    gto_id serial PRIMARY KEY,
    gto_nazwa varchar
);
CREATE TABLE t_jednostkimiary (
    jmi_id serial PRIMARY KEY,
    jmi_nazwa varchar,
    jmi_nazwanadokumencie varchar
);
CREATE TABLE t_jezyki (
    jez_id serial PRIMARY KEY,
    jez_aktywny boolean,
    jez_domyslny boolean,
    jez_kolor varchar,
    jez_kontrahenci boolean,
    jez_nazwa varchar,
    jez_nazwadlaklienta varchar,
    jez_rezerwacje boolean,
    jez_symbol varchar,
    jez_tlumaczenia jsonb,
    jez_ui boolean,
    jez_uidomyslny boolean
);
CREATE TABLE t_karnety (
    kar_id serial PRIMARY KEY,
    kar_cenabrutto numeric,
    kar_datasprzedazy timestamp,
    kar_datautworzenia timestamp,
    kar_iddanychuczestnika integer,
    kar_iddefinicji integer,
    kar_identyfikator varchar,
    kar_idkartyklienta integer,
    kar_idkartyrabatowej integer,
    kar_idklientarezerwujacego integer,
    kar_idkodurabatowego integer,
    kar_idmiejscanienumerowanego integer,
    kar_idmiejscanumerowanego integer,
    kar_idnabywcy integer,
    kar_idodbiorcy integer,
    kar_idplatnika integer,
    kar_idpozycjicennika integer,
    kar_idpozycjidokumentu integer,
    kar_idstanowiska integer,
    kar_idstawkivat integer,
    kar_imie varchar,
    kar_liczba_wejsc integer,
    kar_liczba_wejsc_wykorzystanych integer,
    kar_nazwisko varchar,
    kar_numersearch varchar,
    kar_status smallint,
    kar_uwagi varchar,
    kar_waznydo timestamp,
    kar_waznyod timestamp
);
CREATE TABLE t_karnetydefinicje (
    kdf_id serial PRIMARY KEY,
    kdf_abonament_maksliczbaterminow integer,
    kdf_abonament_maksliczbaterminowwgrupie integer,
    kdf_abonament_minliczbaterminow integer,
    kdf_abonament_minliczbaterminowwgrupie integer,
    kdf_abonament_typgrupowania integer,
    kdf_aktywny boolean,
    kdf_do timestamp,
    kdf_godzinado timestamp,
    kdf_godzinaod timestamp,
    kdf_idcennika integer,
    kdf_idkategorii integer,
    kdf_idmiejsca integer,
    kdf_idwzorcabiletu integer,
    kdf_maksliczbawejsc integer,
    kdf_maksliczbawejscnatermin integer,
    kdf_metodawyborumiejsc integer,
    kdf_nazwa varchar,
    kdf_od timestamp,
    kdf_okres integer,
    kdf_opis varchar,
    kdf_poladodatkowe jsonb,
    kdf_rodzajkarnetu smallint,
    kdf_rodzajokresu smallint,
    kdf_rodzajwydruku smallint,
    kdf_terminy_grupywydarzen integer[],
    kdf_terminy_lokalizacje integer[],
    kdf_terminy_obiekty integer[],
    kdf_terminy_wydarzenia integer[],
    kdf_uczestnicy integer,
    kdf_usunieta boolean,
    kdf_wartoscislownikow jsonb
);
CREATE TABLE t_kartotekipoladodatkowe (
    kpd_id serial PRIMARY KEY,
    kpd_etykieta varchar,
    kpd_idkartoteki integer,
    kpd_nazwa varchar,
    kpd_typ varchar,
    kpd_ukryte boolean,
    kpd_wymagane boolean
);
CREATE TABLE t_kartyklienta (
    kkl_id serial PRIMARY KEY,
    kkl_aktywna boolean,
    kkl_dataaktywacji timestamp,
    kkl_datawprowadzenia timestamp,
    kkl_identyfikator varchar,
    kkl_idkategorii integer,
    kkl_idkontrahenta integer,
    kkl_idstatusu integer,
    kkl_idtranspondera integer,
    kkl_numergrupykart varchar,
    kkl_numersearch varchar,
    kkl_numerzewnetrzny varchar,
    kkl_poladodatkowe jsonb,
    kkl_salda varchar,
    kkl_saldo numeric,
    kkl_stanpunktow integer,
    kkl_wartoscislownikow jsonb,
    kkl_waznado timestamp,
    kkl_waznaod timestamp
);
CREATE TABLE t_kartyklientakategorie (
    kkk_id serial PRIMARY KEY,
    kkk_aktywna boolean,
    kkk_datamodyfikacji timestamp,
    kkk_datawprowadzenia timestamp,
    kkk_idschematukodowaniatransponderow integer,
    kkk_idstatusudomyslnego integer,
    kkk_iduslugipiu integer,
    kkk_idwzorcawydruku integer,
    kkk_idzewnetrzne varchar,
    kkk_kategoriezasilen integer[],
    kkk_maskanumeruzewnetrznego varchar,
    kkk_nazwa varchar,
    kkk_nazwadlaklienta varchar,
    kkk_nazwanadokumencie varchar,
    kkk_obslugakontrahenta integer,
    kkk_piu_idkategoriikart integer[],
    kkk_poladodatkowe jsonb,
    kkk_portmonetka boolean,
    kkk_przedplaconampv boolean,
    kkk_przedplaconaspv boolean,
    kkk_punktowa boolean,
    kkk_punktynastart integer,
    kkk_rabatowa boolean,
    kkk_typ integer,
    kkk_waznosc integer,
    kkk_waznoscliczbadni integer
);
CREATE TABLE t_kartyklientastatusy (
    kks_id serial PRIMARY KEY,
    kks_aktywny boolean,
    kks_kartaaktywna boolean,
    kks_kartadoladowania boolean,
    kks_kolejnosc integer,
    kks_nazwa varchar
);
CREATE TABLE t_kasy (
    kas_id serial PRIMARY KEY,
    kas_stankoncowy numeric
);
CREATE TABLE t_kodypocztowe (
    kpo_gmina varchar,
    kpo_idkraju integer,
    kpo_kod varchar,
    kpo_miejscowosc varchar,
    kpo_powiat varchar,
    kpo_ulica varchar,
    kpo_wojewodztwo varchar
);
CREATE TABLE t_kontrahenci (
    kon_id serial PRIMARY KEY,
    kon_datamodyfikacji timestamp,
    kon_datautworzenia timestamp,
    kon_edokumenty boolean,
    kon_email varchar,
    kon_iddanych integer,
    kon_idjezykakontaktu integer,
    kon_idkategorii integer,
    kon_idzewnetrzne varchar,
    kon_login varchar,
    kon_ograniczenieprzetwarzania timestamp,
    kon_osobakontaktowa varchar,
    kon_rodzaj integer,
    kon_sposobdodania integer,
    kon_symbol varchar,
    kon_telefon varchar,
    kon_telefonkomorkowy varchar,
    kon_typ integer[],
    kon_usuniety boolean
);
CREATE TABLE t_kontrahencidane (
    kod_id serial PRIMARY KEY,
    kod_adres varchar,
    kod_adreskorespondencyjny boolean,
    kod_idkontrahenta integer,
    kod_idkraju integer,
    kod_imie varchar,
    kod_kadres varchar,
    kod_kidkraju integer,
    kod_kkod varchar,
    kod_kmiejscowosc varchar,
    kod_knazwa varchar,
    kod_kod varchar,
    kod_miejscowosc varchar,
    kod_nazwa varchar,
    kod_nazwisko varchar,
    kod_nip varchar,
    kod_nipsearch varchar,
    kod_numerdokumentu varchar,
    kod_pesel varchar,
    kod_pocztowy varchar
);
CREATE TABLE t_kontrahencikategorie (
    kok_id serial PRIMARY KEY,
    kok_datamodyfikacji timestamp,
    kok_datautworzenia timestamp,
    kok_domyslna boolean,
    kok_nazwa varchar,
    kok_symbol varchar
);
CREATE TABLE t_kraje (
    kra_id serial PRIMARY KEY,
    kra_aktywny boolean,
    kra_domyslny boolean,
    kra_idzewnetrzne varchar,
    kra_maskakodupocztowego varchar,
    kra_nazwa varchar,
    kra_nip_regex varchar[]
);
CREATE TABLE t_lokalizacje (
    lok_id serial PRIMARY KEY,
    lok_adres varchar,
    lok_aktywna boolean,
    lok_kolejnosc integer,
    lok_miejscowosc varchar,
    lok_nazwa varchar,
    lok_nazwadlaklienta varchar,
    lok_opis varchar,
    lok_poladodatkowe jsonb,
    lok_wartoscislownikow jsonb
);
CREATE TABLE t_miejsca (
    mie_id serial PRIMARY KEY,
    mie_etykieta varchar,
    mie_idgrupymiejsc integer,
    mie_idkategorii integer,
    mie_idsektora integer,
    mie_idwizualizacji integer,
    mie_miejsce integer,
    mie_poladodatkowe jsonb,
    mie_rzad integer,
    mie_rzadetykieta varchar
);
CREATE TABLE t_moduly (
    mod_id serial PRIMARY KEY,
    mod_nazwa varchar
);
CREATE TABLE t_numeracje (
    num_id serial PRIMARY KEY,
    num_nazwa varchar
);
CREATE TABLE t_obiekty (
    obi_id serial PRIMARY KEY,
    obi_archiwum boolean,
    obi_idwizualizacji integer,
    obi_iloscwizualizacji integer,
    obi_nazwa varchar,
    obi_opis varchar,
    obi_poladodatkowe jsonb,
    obi_wartoscislownikow jsonb
);
CREATE TABLE t_pracownicyzlecenia (
    pzl_idpracownika integer,
    pzl_idterminu integer,
    pzl_usuniety boolean
);
CREATE TABLE t_przepustki (
    prz_id serial PRIMARY KEY,
    prz_aktywna boolean,
    prz_datawprowadzenia timestamp,
    prz_firma varchar,
    prz_iddanychkontrahenta integer,
    prz_identyfikator varchar,
    prz_idkategorii integer,
    prz_idpracownika integer,
    prz_idtranspondera integer,
    prz_imie varchar,
    prz_nazwisko varchar,
    prz_powod varchar,
    prz_uuid varchar,
    prz_waznado timestamp,
    prz_waznaod timestamp
);
CREATE TABLE t_przepustkikategorie (
    prk_id serial PRIMARY KEY,
    prk_idwzorcawydruku integer,
    prk_nazwa varchar
);
CREATE TABLE t_punktykontroli (
    pko_id serial PRIMARY KEY,
    pko_czestoscodswiezania integer,
    pko_idpunktupowiazanego integer,
    pko_idstrefy integer,
    pko_nazwa varchar,
    pko_wyjscie boolean
);
CREATE TABLE t_rabaty (
    rab_id serial PRIMARY KEY,
    rab_aktywny boolean,
    rab_archiwum boolean,
    rab_dnitygodnia integer[],
    rab_do timestamp,
    rab_dostepnosci integer[],
    rab_godzina_do timestamp,
    rab_godzina_od timestamp,
    rab_idkategoriikartklienta integer[],
    rab_idwzorcawydruku integer,
    rab_kodrabatowyliczbaminut integer,
    rab_kodrabatowywaznoscdata timestamp,
    rab_kwota numeric,
    rab_nazwa varchar,
    rab_od timestamp,
    rab_opis varchar,
    rab_piu_idznizki integer,
    rab_poladodatkowe jsonb,
    rab_procent integer,
    rab_rabatowanaliczba integer,
    rab_typ smallint,
    rab_typypozycji integer[],
    rab_zawszedostepny boolean,
    rab_zezwalajnanowekody boolean
);
CREATE TABLE t_rezerwacje (
    rez_id serial PRIMARY KEY,
    rez_anulowana timestamp,
    rez_blokadabiletow boolean,
    rez_datamodyfikacji timestamp,
    rez_datawprowadzenia timestamp,
    rez_fakturavat boolean,
    rez_identyfikator varchar,
    rez_idjezykakontaktu integer,
    rez_idkategorii integer,
    rez_idklientarezerwujacego integer,
    rez_idnabywcy integer,
    rez_idodbiorcy integer,
    rez_idplatnika integer,
    rez_idpracownika integer,
    rez_idsesji varchar,
    rez_idterminu integer,
    rez_niewykupiono integer,
    rez_osobakontaktowa varchar,
    rez_osobakontaktowaemail varchar,
    rez_poladodatkowe jsonb,
    rez_potwierdzicdo timestamp,
    rez_potwierdzona timestamp,
    rez_sprawdzono integer,
    rez_sprzedano integer,
    rez_uwagi varchar,
    rez_wartoscislownikow jsonb,
    rez_wykupicdo timestamp,
    rez_wykupiona timestamp,
    rez_zamowiono integer,
    rez_zarezerwowano integer,
    rez_zwrocono_kasa integer,
    rez_zwrocono_rezerwacja integer
);
CREATE TABLE t_rezerwacjekategorie (
    rek_id serial PRIMARY KEY,
    rek_nadmiarowemiejsca smallint,
    rek_nazwa varchar,
    rek_slownikirezerwacji integer[],
    rek_slownikirezerwacjiwymagane integer[]
);
CREATE TABLE t_sektory (
    sek_id serial PRIMARY KEY,
    sek_kolejnosc integer,
    sek_nazwa varchar,
    sek_poladodatkowe jsonb
);
CREATE TABLE t_slowniki (
    slo_id serial PRIMARY KEY,
    slo_kartoteki integer[],
    slo_multiple boolean,
    slo_nazwa varchar
);
CREATE TABLE t_slownikiwartosci (
    slw_id serial PRIMARY KEY,
    slw_idslownika integer,
    slw_kolejnosc integer,
    slw_wartosc varchar,
    slw_wartoscdlaklienta varchar,
    slw_wartoscdlaklienta_tlumaczenia varchar
);
CREATE TABLE t_splaty (
    spl_id serial PRIMARY KEY,
    spl_anulowana boolean,
    spl_data timestamp,
    spl_datautworzenia timestamp,
    spl_iddanychkontrahenta integer,
    spl_iddanychsprzedawcy integer,
    spl_idformyplatnosci integer,
    spl_idkartyprzedplaconej integer,
    spl_idkasy integer,
    spl_idkontabankowego integer,
    spl_idkursu integer,
    spl_idpracownika integer,
    spl_idstanowiska integer,
    spl_idtypudokumentu integer,
    spl_idwaluty integer,
    spl_idwzorcadokumentow integer,
    spl_kwota numeric,
    spl_kwotawaluta numeric,
    spl_miejscewystawienia varchar,
    spl_numerpelny varchar,
    spl_numerzewnetrzny varchar,
    spl_uwagi varchar
);
CREATE TABLE t_sposobydostawy (
    sdo_id serial PRIMARY KEY,
    sdo_aktywny boolean,
    sdo_idtowaru integer,
    sdo_kolejnosc integer,
    sdo_nazwa varchar,
    sdo_opis varchar
);
CREATE TABLE t_statusyterminow (
    ste_id serial PRIMARY KEY,
    ste_aktywny boolean,
    ste_kolejnosc integer,
    ste_nazwa varchar
);
CREATE TABLE t_stawkivat (
    sta_id serial PRIMARY KEY,
    sta_idzewnetrzne varchar,
    sta_nazwa varchar,
    sta_ptu varchar,
    sta_wartosc integer,
    sta_zwolniona boolean
);
CREATE TABLE t_strefy (
    str_id serial PRIMARY KEY,
    str_nazwa varchar
);
CREATE TABLE t_tantiemy (
    tan_id serial PRIMARY KEY,
    tan_nazwa varchar,
    tan_umowa varchar
);
CREATE TABLE t_tematywydarzen (
    twd_id serial PRIMARY KEY,
    twd_archiwum boolean,
    twd_idkategorii integer,
    twd_kolejnosc integer,
    twd_nazwa varchar,
    twd_opis varchar,
    twd_poladodatkowe jsonb,
    twd_wartoscislownikow jsonb
);
CREATE TABLE t_tematywydarzenkategorie (
    ktw_id serial PRIMARY KEY,
    ktw_kolejnosc integer,
    ktw_nazwa varchar,
    ktw_poladodatkowe jsonb,
    ktw_wartoscislownikow jsonb
);
CREATE TABLE t_terminy (
    ter_id serial PRIMARY KEY,
    ter_do timestamp,
    ter_idcennika integer,
    ter_idgrupywydarzen integer,
    ter_idjezyka integer,
    ter_idlokalizacji integer,
    ter_idobiektu integer,
    ter_idschematukontroli integer,
    ter_idstatusu integer,
    ter_idtematuwydarzenia integer,
    ter_idwydarzenia integer,
    ter_od timestamp,
    ter_poladodatkowe jsonb,
    ter_status smallint,
    ter_wartoscislownikow jsonb
);
CREATE TABLE t_terminyiloscibiletow (
    til_bilety_niewykupiono bigint,
    til_bilety_sprawdzono bigint,
    til_bilety_sprzedano bigint,
    til_bilety_zamowiono bigint,
    til_bilety_zarezerwowano bigint,
    til_idterminu integer,
    til_karnety_niewykupiono bigint,
    til_karnety_sprawdzono bigint,
    til_karnety_sprzedano bigint,
    til_karnety_zamowiono bigint,
    til_karnety_zarezerwowano bigint
);
CREATE TABLE t_terminymiejsca (
    tmi_idmiejsca integer,
    tmi_idterminu integer,
    tmi_ilosc integer,
    tmi_wylaczone boolean
);
CREATE TABLE t_terminyorganizatorzy (
    tor_idorganizatora integer,
    tor_idterminu integer
);
CREATE TABLE t_towary (
    tow_id serial PRIMARY KEY,
    tow_aktywny boolean,
    tow_cenabrutto numeric,
    tow_cenasztywna boolean,
    tow_idjm integer,
    tow_idkategorii integer,
    tow_idkategoriizleceniaprzygotowania integer,
    tow_idrabatow integer[],
    tow_idstawkivat integer,
    tow_idtypu integer,
    tow_idzewnetrzne varchar,
    tow_jm varchar,
    tow_kategoriezasilenspv integer[],
    tow_kodkreskowy varchar,
    tow_kodykreskowe varchar[],
    tow_nawage boolean,
    tow_nazwa varchar,
    tow_opis varchar,
    tow_poladodatkowe jsonb,
    tow_precyzja smallint,
    tow_pytajoilosc boolean,
    tow_usuniety boolean,
    tow_wartoscislownikow jsonb
);
CREATE TABLE t_towarygrupy (
    tgr_id serial PRIMARY KEY,
    tgr_idgrupytowarow integer,
    tgr_idtowaru integer
);
CREATE TABLE t_towarykategorie (
    tok_id serial PRIMARY KEY,
    tok_nazwa varchar
);
CREATE TABLE t_towarymagazyny (
    tom_dostepne numeric,
    tom_idmagazynu integer,
    tom_idtowaru integer,
    tom_stan numeric,
    tom_zamowione numeric
);
CREATE TABLE t_wydarzenia (
    wyd_id serial PRIMARY KEY,
    wyd_archiwum boolean,
    wyd_idsprzedawcy integer,
    wyd_kolejnosc integer,
    wyd_kolor varchar,
    wyd_maxiloscrezerwacji integer,
    wyd_nazwa varchar,
    wyd_nazwa_tlumaczenia varchar,
    wyd_obslugajezykow smallint,
    wyd_obslugajezykowwymagana boolean,
    wyd_obslugatematow smallint,
    wyd_obslugatematowwymagana boolean,
    wyd_opis varchar,
    wyd_poladodatkowe jsonb,
    wyd_typwyswietlaniaczasuterminu integer,
    wyd_uczestnicy smallint,
    wyd_wartoscislownikow jsonb
);
CREATE TABLE t_wydarzeniagrupy (
    wyg_id serial PRIMARY KEY,
    wyg_archiwum boolean,
    wyg_kolejnosc integer,
    wyg_nazwa varchar,
    wyg_opis varchar,
    wyg_poladodatkowe jsonb,
    wyg_wartoscislownikow jsonb
);
CREATE TABLE t_wydarzeniatantiemy (
    wta_idtantiemy integer,
    wta_idwydarzenia integer,
    wta_umowa varchar,
    wta_wartosc numeric
);

-- Customers with their current data row (kon_iddanych).
CREATE VIEW v_kontrahenci AS
    SELECT t_kontrahenci.*, t_kontrahencidane.*
    FROM t_kontrahenci LEFT JOIN t_kontrahencidane ON kon_iddanych = kod_id;

-- Prices: cena * ilosc at VAT rate stawka (percent); cena_netto tells whether cena is net or gross.
-- VAT is rounded to grosze; net = gross - VAT, gross = net + VAT.
CREATE FUNCTION f_cena_wylicz_vat(cena numeric, ilosc numeric, stawka numeric, cena_netto boolean)
RETURNS numeric AS $$
    SELECT CASE WHEN cena_netto THEN ROUND(cena * ilosc * COALESCE(stawka, 0) / 100, 2)
                ELSE ROUND(cena * ilosc * COALESCE(stawka, 0) / (100 + COALESCE(stawka, 0)), 2) END;
$$ LANGUAGE sql IMMUTABLE;

CREATE FUNCTION f_cena_wylicz_netto(cena numeric, ilosc numeric, stawka numeric, cena_netto boolean)
RETURNS numeric AS $$
    SELECT CASE WHEN cena_netto THEN ROUND(cena * ilosc, 2)
                ELSE ROUND(cena * ilosc, 2) - f_cena_wylicz_vat(cena, ilosc, stawka, false) END;
$$ LANGUAGE sql IMMUTABLE;

CREATE FUNCTION f_cena_wylicz_brutto(cena numeric, ilosc numeric, stawka numeric, cena_netto boolean)
RETURNS numeric AS $$
    SELECT CASE WHEN cena_netto THEN ROUND(cena * ilosc, 2) + f_cena_wylicz_vat(cena, ilosc, stawka, true)
                ELSE ROUND(cena * ilosc, 2) END;
$$ LANGUAGE sql IMMUTABLE;

-- Barcode of a ticket (1), pass (2), voucher (4, 12), pass card (7)...: the record's own identifier
-- when it has one, else the type and the id padded with zeros.
CREATE FUNCTION f_kodkreskowy(typ integer, id integer, identyfikator varchar)
RETURNS varchar AS $$
    SELECT CASE WHEN COALESCE(identyfikator, '') <> '' THEN identyfikator
                ELSE lpad(typ::text, 2, '0') || lpad(id::text, 10, '0') END;
$$ LANGUAGE sql IMMUTABLE;

-- Day of the week (extract(dow): 0 = Sunday) and month (1-12) names.
CREATE FUNCTION f_getstring_dzientygodnia(dzien integer) RETURNS varchar AS $$
    SELECT (ARRAY['niedziela','poniedziałek','wtorek','środa','czwartek','piątek','sobota'])[dzien + 1];
$$ LANGUAGE sql IMMUTABLE;

CREATE FUNCTION f_getstring_miesiac(miesiac integer) RETURNS varchar AS $$
    SELECT (ARRAY['styczeń','luty','marzec','kwiecień','maj','czerwiec','lipiec','sierpień','wrzesień',
        'październik','listopad','grudzień'])[miesiac];
$$ LANGUAGE sql IMMUTABLE;

-- Kind of a document line (dop_typ), as TypPozycjiDokumentu numbers them.
CREATE FUNCTION f_getstring_typpozycjidokumentu(typ integer) RETURNS varchar AS $$
    SELECT CASE typ WHEN 1 THEN 'bilet' WHEN 2 THEN 'towar' WHEN 3 THEN 'pozycja dokumentu kasowego'
        WHEN 4 THEN 'karnet' WHEN 5 THEN 'voucher' WHEN 6 THEN 'minuty' WHEN 7 THEN 'pakiet voucherów'
        WHEN 8 THEN 'darowizna' WHEN 9 THEN 'bilet abonamentowy' WHEN 10 THEN 'depozyt'
        WHEN 11 THEN 'zasilenie' WHEN 13 THEN 'rozliczenie parkingu' END;
$$ LANGUAGE sql IMMUTABLE;

-- Voivodeship of a postal code, from the postal code register.
CREATE FUNCTION f_admin_kod_na_wojewodztwo(kod varchar) RETURNS varchar AS $$
    SELECT string_agg(DISTINCT kpo_wojewodztwo, ',') FROM t_kodypocztowe WHERE kpo_kod = kod;
$$ LANGUAGE sql STABLE;
