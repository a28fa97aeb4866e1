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

-- ===== reports: 12 (listings and goods) =====
-- Document types and payment forms as the program's enums number them, a default return type,
-- stock ageing bands, and the listings and goods reports in the report list.
INSERT INTO t_dokumentytypy (dot_id, dot_nazwa, dot_skrot) VALUES
    (1, 'Paragon', 'PA'), (2, 'Faktura VAT', 'FV'), (3, 'Faktura korygująca', 'FK'), (4, 'Zamówienie', 'ZAM'),
    (5, 'Wydanie biletów bezpłatnych', 'WBB'), (6, 'Korekta biletów bezpłatnych', 'KBB'), (7, 'Wpłata kasjera', 'KP'),
    (8, 'Wypłata kasjera', 'KW'), (9, 'Przyjęcie zewnętrzne', 'PZ'), (10, 'Wydanie zewnętrzne', 'WZ'), (11, 'Przesunięcie', 'MM'),
    (14, 'Zwrot bezpłatnych', 'ZB'), (15, 'Rozchód wewnętrzny', 'RW'), (16, 'Przychód wewnętrzny', 'PW'),
    (17, 'Faktura VAT zaliczka', 'FZ'), (18, 'Realizacja voucherów', 'RV'), (19, 'Korekta realizacji voucherów', 'KRV'),
    (20, 'Korekta paragonu', 'KPA'), (21, 'Korekta DW', 'KDW'), (22, 'Deklaracja darowizny', 'DD'),
    (23, 'Obrót środków pieniężnych', 'OSP'), (24, 'Rachunek', 'RA'), (25, 'Realizacja bonu SPV', 'RSPV'),
    (26, 'Korekta realizacji bonu SPV', 'KRSPV'), (27, 'Dowód wydania', 'DW'), (28, 'Nota księgowa', 'NK'),
    (29, 'Korekta noty księgowej', 'KNK')
    ON CONFLICT DO NOTHING;
SELECT setval(pg_get_serial_sequence('t_dokumentytypy', 'dot_id'), (SELECT MAX(dot_id) FROM t_dokumentytypy));
INSERT INTO t_dokumentyformyplatnosci (dof_id, dof_nazwa, dof_czygotowka) VALUES
    (1, 'Gotówka', true), (2, 'Karta', false), (3, 'Przelew', false), (4, 'Zapłacono przelewem', false), (5, 'Bezpłatne', false),
    (6, 'Przedpłata', false), (8, 'Dokument magazynowy', false), (10, 'Kredyt', false), (11, 'Karta przedpłacona', false),
    (12, 'Karta SPV', false)
    ON CONFLICT DO NOTHING;
SELECT setval(pg_get_serial_sequence('t_dokumentyformyplatnosci', 'dof_id'), (SELECT MAX(dof_id) FROM t_dokumentyformyplatnosci));
INSERT INTO t_zwrotytypy (zty_nazwa, zty_skrot, zty_domyslny)
    SELECT 'Zwrot', 'ZW', true WHERE NOT EXISTS (SELECT 1 FROM t_zwrotytypy);
INSERT INTO t_towarymagazynywiekowanie (tmw_nazwa, tmw_dni_od, tmw_dni_do)
    SELECT n, o, d FROM (VALUES ('do 30 dni', 0, 30), ('31-90 dni', 31, 90), ('91-180 dni', 91, 180), ('181-365 dni', 181, 365),
        ('ponad rok', 366, 100000)) w(n, o, d)
    WHERE NOT EXISTS (SELECT 1 FROM t_towarymagazynywiekowanie);

INSERT INTO t_raportygrupy (rag_nazwa, rag_kolejnosc)
    SELECT n, k FROM (VALUES ('Zestawienia', 50), ('Towary', 60)) g(n, k)
    WHERE NOT EXISTS (SELECT 1 FROM t_raportygrupy WHERE rag_nazwa = g.n);
INSERT INTO t_raporty (rap_idgrupy, rap_nazwa, rap_opis, rap_klasa, rap_wydruk, rap_kolejnosc)
    SELECT rag_id, r.nazwa, r.opis, r.klasa, r.wydruk, r.kolejnosc
    FROM (VALUES
        ('Zestawienia', 'Zestawienie biletów', 'Bilety terminów z miejscami, uczestnikami i rezerwacjami', 'Zestawienia.Biletow', 'Raport_KolumnyXR', 1),
        ('Zestawienia', 'Zestawienie dokumentów', 'Dokumenty z nabywcą, odbiorcą i klientem', 'Zestawienia.Dokumentow', 'Raport_KolumnyXR', 2),
        ('Zestawienia', 'KP/KW', 'Wpłaty i wypłaty gotówkowe z dokumentami', 'Zestawienia.KPKW', 'Raport_KolumnyXR', 3),
        ('Zestawienia', 'Zestawienie kontrahentów', 'Kontrahenci z danymi kontaktowymi', 'Zestawienia.Kontrahentow', 'Raport_KolumnyXR', 4),
        ('Zestawienia', 'Kontrahenci - rezerwacje', 'Kontrahenci z liczbą rezerwacji i zarezerwowanych biletów', 'Zestawienia.KontrahentowRezerwacje', 'Raport_KolumnyXR', 5),
        ('Zestawienia', 'Kontrahenci - sprzedaż biletów', 'Kontrahenci z liczbą i wartością kupionych biletów', 'Zestawienia.KontrahentowSprzedazBiletow', 'Raport_KolumnyXR', 6),
        ('Zestawienia', 'Kontrahenci - zamówienia biletów', 'Kontrahenci z liczbą i wartością zamówionych biletów', 'Zestawienia.KontrahentowZamowieniaBiletow', 'Raport_KolumnyXR', 7),
        ('Zestawienia', 'Zestawienie rezerwacji', 'Rezerwacje z terminem, odbiorcą i klientem', 'Zestawienia.Rezerwacji', 'Raport_KolumnyXR', 8),
        ('Zestawienia', 'Zestawienie zamówień', 'Zamówienia z nabywcą i adresem dostawy', 'Zestawienia.Zamowien', 'Raport_KolumnyXR', 9),
        ('Zestawienia', 'Zamówienia - transakcje', 'Opłacone zamówienia z transakcjami i dokumentami sprzedaży', 'Zestawienia.ZamowieniaTransakcje', 'Raport_KolumnyXR', 10),
        ('Zestawienia', 'Zestawienie zwrotów', 'Zwroty paragonów, faktur, biletów bezpłatnych, voucherów, WZ i not', 'Zestawienia.Zwrotow', NULL, 11),
        ('Towary', 'Ruch towarów ze stanami', 'Stan początkowy, przychody, rozchody i stan końcowy w okresie', 'Towary.RuchZeStanami', 'Raport_KolumnyXR', 1),
        ('Towary', 'Ruch towarów ze stanami (wg dokumentów)', 'Rozchody według towarów na dokumentach', 'Towary.RuchZeStanamiOld', 'Raport_KolumnyXR', 2),
        ('Towary', 'Sprzedaż z kosztami', 'Sprzedaż towarów z kosztem zakupu i marżą', 'Towary.SprzedazZKosztami', 'Raport_KolumnyXR', 3),
        ('Towary', 'Sprzedaż z kosztami (wg partii)', 'Sprzedaż towarów z kosztem partii i marżą', 'Towary.SprzedazZKosztami2', 'Raport_KolumnyXR', 4),
        ('Towary', 'Stan magazynowy', 'Aktualne stany towarów z wartością zakupu i sprzedaży', 'Towary.StanMagazynowy', 'Raport_KolumnyXR', 5),
        ('Towary', 'Stan magazynowy na dzień', 'Stany towarów na wybrany dzień (przychody - rozchody)', 'Towary.StanMagazynowyNaDzien', 'Raport_KolumnyXR', 6),
        ('Towary', 'Wiekowanie towarów', 'Stan na dzień według wieku partii', 'Towary.Wiekowanie', 'Raport_WlasnyXR', 7),
        ('Towary', 'Wskaźniki', 'Bilety, towary i dokumenty sprzedaży: liczby, wartości, koszyk średni', 'Towary.Wskazniki', NULL, 8)
    ) r(grupa, nazwa, opis, klasa, wydruk, kolejnosc)
    INNER JOIN t_raportygrupy ON rag_nazwa = r.grupa
    WHERE NOT EXISTS (SELECT 1 FROM t_raporty WHERE rap_klasa = r.klasa);
