-- Starting data: one company, one employee (login admin, password admin, stored as the program
-- hashes it: md5 hex), the sign-in method, the actions of the reports program and the version row.

INSERT INTO t_wersje (wer_major, wer_minor) VALUES (76, 0);

INSERT INTO t_firmy (fir_nazwa, fir_licencjadla, fir_licencjobiorca, fir_typ, fir_aktywna)
    VALUES ('Firma', 'Firma', true, 1, true);
INSERT INTO t_firmydane (daf_idfirmy, daf_nazwa, daf_adres, daf_kodpocztowy, daf_miejscowosc, daf_nip)
    VALUES (1, 'Firma', 'ul. Główna 1', '00-001', 'Warszawa', '0000000000');
UPDATE t_firmy SET fir_iddanych = 1 WHERE fir_id = 1;

INSERT INTO t_pracownicyautoryzacjetypy (pat_id, pat_nazwa, pat_opis, pat_politykahasel) VALUES
    (1, 'Lokalna', 'Hasło w bazie programu', true),
    (2, 'LDAP', 'Katalog LDAP / Active Directory', false),
    (3, 'Microsoft', 'Konto Microsoft (OAuth)', false);
INSERT INTO t_pracownicyautoryzacje (pau_nazwa, pau_idtypu) VALUES ('Lokalna', 1);

INSERT INTO t_pracownicy (pra_symbol, pra_imie, pra_nazwisko, pra_login, pra_haslo,
        pra_ostatniazmianahasla, pra_aktywny, pra_idautoryzacji)
    VALUES ('ADM', 'Administrator', 'Systemu', 'admin', md5('admin'), now(), 1, 1);

INSERT INTO t_akcje (akc_modul, akc_kontroler, akc_akcja, akc_opis, akc_uprawnienie) VALUES
    ('raporty', 'index', 'index', 'Program', 1),
    ('raporty', 'index', 'logowanie', 'Logowanie', 1),
    ('raporty', 'index', 'wylogowanie', 'Wylogowanie', 1),
    ('raporty', 'index', 'zapis_domyslnych_filtrow', 'Zapis domyślnych filtrów', 2),
    ('raporty', 'opcje', 'zmiana-hasla', 'Zmiana hasła', 2),
    ('raporty', 'dokumenty', 'index', 'Przegląd dokumentów', 2);
INSERT INTO t_akcjeuprawnienia (aup_idakcji, aup_idpracownika, aup_uprawnienie)
    SELECT akc_id, 1, 1 FROM t_akcje WHERE akc_modul = 'raporty' AND akc_uprawnienie = 2;
