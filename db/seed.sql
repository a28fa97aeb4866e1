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

-- reports: the groups (the reports in them: the report blocks below)
INSERT INTO t_raportygrupy (rag_nazwa, rag_kolejnosc) VALUES
    ('Inne', 1),
    ('Karty klienta', 2),
    ('Kasa', 3),
    ('Kina', 4),
    ('Towary', 5),
    ('Rezerwacje', 6),
    ('Sprzedaż', 7),
    ('Statystyczne', 8),
    ('Vouchery', 9),
    ('Zestawienia', 10);

-- ===== reports: cash, cinema, other and customer-card reports =====
-- Document types (fixed ids the program and the report functions use).
INSERT INTO t_dokumentytypy (dot_id, dot_nazwa, dot_skrot) VALUES
    (1, 'Paragon', 'PA'), (2, 'Faktura VAT', 'FV'), (3, 'Faktura korygująca', 'FK'), (4, 'Zamówienie', 'ZAM'),
    (5, 'Wydanie biletów bezpłatnych', 'WBB'), (6, 'Korekta biletów bezpłatnych', 'KBB'), (7, 'Wpłata kasjera', 'KP'),
    (8, 'Wypłata kasjera', 'KW'), (9, 'Przyjęcie zewnętrzne', 'PZ'), (10, 'Wydanie zewnętrzne', 'WZ'), (11, 'Przesunięcie międzymagazynowe', 'MM'),
    (14, 'Zwrot bezpłatnych', 'ZB'), (15, 'Rozchód wewnętrzny', 'RW'), (16, 'Przychód wewnętrzny', 'PW'),
    (17, 'Faktura VAT zaliczka', 'FZ'), (18, 'Realizacja voucherów', 'RV'), (19, 'Korekta realizacji voucherów', 'KRV'),
    (20, 'Korekta paragonu', 'KPA'), (21, 'Korekta DW', 'KDW'), (22, 'Deklaracja darowizny', 'DD'),
    (23, 'Obrót środków pieniężnych', 'OSP'), (24, 'Rachunek', 'RA'), (25, 'Realizacja bonu SPV', 'RSPV'),
    (26, 'Korekta realizacji bonu SPV', 'KRSPV'), (27, 'Dowód wydania', 'DW'), (28, 'Nota księgowa', 'NK'),
    (29, 'Korekta noty księgowej', 'KNK')
    ON CONFLICT (dot_id) DO NOTHING;

-- The reports of these groups (class relative to AlraRel.iKSORIS.Raporty.Raporty.Klasy.,
-- printout relative to AlraRel.iKSORIS.Raporty.Raporty.Wydruki.; none where the class builds its own),
-- each unless the list has it already.
INSERT INTO t_raporty (rap_idgrupy, rap_nazwa, rap_opis, rap_klasa, rap_wydruk, rap_domyslnefiltry, rap_kolejnosc)
    SELECT rag_id, r.nazwa, r.opis, r.klasa, r.wydruk, r.filtry::text[], r.kolejnosc
    FROM (VALUES
        ('Kasa', 'Raport kasowy', 'Rozliczenie gotówki, struktura sprzedaży, sposoby płatności i dokumenty kasowe kasjerów w okresie', 'Kasa.Kasowy', NULL, '{okres,dokument_kasjerzy,dolacz_liste_dokumentow}', 1),
        ('Kasa', 'Raport automatu', 'Raport kasowy jednego automatu w okresie', 'Kasa.Automat', NULL, '{okres,automat,dolacz_liste_dokumentow}', 2),
        ('Kasa', 'Raport fiskalny', 'Brutto, netto i VAT paragonów i faktur wg dni, stanowisk, kasjerów i stawek', 'Kasa.Fiskalny', 'Kasa.FiskalnyXR', '{dokument_okres_wystawienia,dokument_kasjerzy,dokument_stanowisko}', 3),
        ('Kina', 'Raport dla dystrybutorów', 'Sprzedaż i zwroty biletów na seanse netto, VAT i brutto', 'Kina.Dystrybutorzy', NULL, '{dystrybutorzy_grupowanie,termin_okres,organizatorzy,dystrybutorzy_cena,pozycje_grupowanie}', 1),
        ('Kina', 'Raport PISF', 'Rozliczenie dystrybutorów z należnością dla PISF', 'Kina.PISF', NULL, '{dystrybutorzy_grupowanie,termin_okres,organizatorzy,dystrybutorzy_cena,pozycje_grupowanie}', 2),
        ('Kina', 'Raport ZAIKS / SFP / STOART', 'Filmy wyświetlone w okresie z wpływami i należnością dla organizacji', 'Kina.ZAIKS', NULL, '{termin_okres,zaiks,dystrybutorzy_cena}', 3),
        ('Karty klienta', 'Salda kart przedpłaconych', 'Salda początkowe i końcowe, wpłaty, wypłaty, płatności, zwroty i operacje ręczne kart w okresie', 'KartyKlienta.KartyPrzedplaconeSalda', 'Raport_WlasnyXR', '{okres,kartaklienta_przedplacona_niezerowa,kartaklienta_przedplacona_uzyta}', 1),
        ('Karty klienta', 'Zestawienie kart klienta', 'Lista kart klienta z klientami, saldami i punktami', 'KartyKlienta.Zestawienie', 'Raport_KolumnyXR', '{kartaklienta_kategoria,kartaklienta_status}', 2),
        ('Inne', 'Prowizje', 'Prowizje pracownika od rezerwacji na terminach, do których był przydzielony', 'Inne.Prowizje', 'Raport_KolumnyXR', '{okres,pracownik}', 1),
        ('Inne', 'Rejestr VAT', 'Rejestr sprzedaży VAT: faktury, zwroty paragonów i sprzedaż detaliczna wg stawek', 'Inne.RejestrVAT', 'RejestrVAT.RejestrVATXR', '{rejestrvat_typdaty,okres}', 2),
        ('Inne', 'Rejestr VAT (wg funkcji bazy)', 'Rejestr sprzedaży VAT wyliczany przez bazę danych', 'Inne.RejestrVAT2', 'RejestrVAT.RejestrVATXR', '{rejestrvat_typdaty,okres}', 3)
    ) r (grupa, nazwa, opis, klasa, wydruk, filtry, kolejnosc)
    INNER JOIN t_raportygrupy ON rag_nazwa = r.grupa
    WHERE NOT EXISTS (SELECT 1 FROM t_raporty WHERE rap_klasa = r.klasa);

-- ===== reports: 12 (listings and goods) =====
-- The document types' sequence past the fixed ids (block above), payment forms as the program's enums
-- number them, a default return type, stock ageing bands, and the listings and goods reports in the report list.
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

-- ===== reports: own reports (sales, passes, reservations, statistics, vouchers, royalties) =====
-- Groups are found by name (made at the top); rap_klasa is relative to
-- AlraRel.iKSORIS.Raporty.Raporty.Klasy., rap_wydruk to AlraRel.iKSORIS.Raporty.Raporty.Wydruki.
-- A report already in the list (same class, in any letter case) gets these names and printout.
WITH r (grupa, nazwa, opis, klasa, wydruk, kolejnosc) AS (VALUES
        ('Sprzedaż', 'Sprzedaż biletów', 'Sprzedaż, zwroty i różnica biletów wg wybranych pól', 'Wlasne.Sprzedaz.SprzedazBiletyWlasny', 'Raport_WlasnyXR', 1),
        ('Sprzedaż', 'Sprzedaż całkowita', 'Wszystkie pozycje dokumentów sprzedaży', 'Wlasne.Sprzedaz.SprzedazCalkowitaWlasny', 'Raport_WlasnyXR', 2),
        ('Sprzedaż', 'Sprzedaż towarów', 'Pozycje towarowe dokumentów sprzedaży', 'Wlasne.Sprzedaz.SprzedazTowaryWlasny', 'Raport_WlasnyXR', 3),
        ('Sprzedaż', 'Sprzedaż karnetów', 'Sprzedaż i zwroty karnetów', 'Wlasne.Sprzedaz.Karnety', 'Raport_WlasnyXR', 4),
        ('Sprzedaż', 'Karnety - terminy', 'Wartość karnetów rozłożona na terminy', 'Wlasne.Sprzedaz.KarnetyTerminy', 'Raport_WlasnyXR', 5),
        ('Sprzedaż', 'Abonamenty', 'Sprzedaż biletów abonamentowych', 'Wlasne.Sprzedaz.Abonamenty', 'Raport_WlasnyXR', 6),
        ('Sprzedaż', 'Rachunki', 'Rachunki (cykle)', 'Wlasne.Sprzedaz.Rachunek', 'Raport_WlasnyXR', 7),
        ('Sprzedaż', 'Sprzedaż biletów - liczba terminów', 'Sprzedaż biletów i liczba terminów', 'Wlasne.Sprzedaz.SprzedazBiletowIlosciTerminowWlasny', 'Raport_WlasnyXR', 8),
        ('Sprzedaż', 'Sprzedaż biletów - ceny dystrybutora', 'Sprzedaż biletów w cenach sprzedaży i dystrybutora', 'Wlasne.Sprzedaz.SprzedazBiletyPorownawczyDystrybutor', 'Raport_WlasnyXR', 9),
        ('Sprzedaż', 'Sprzedaż biletów - porównanie okresów', 'Sprzedaż biletów w dwóch okresach', 'Wlasne.Sprzedaz.SprzedazBiletyWlasnyPorownawczyTerminy', 'Raport_WlasnyXR', 10),
        ('Sprzedaż', 'Sprzedaż rezerwacji', 'Sprzedaż biletów z rezerwacji', 'Wlasne.Sprzedaz.SprzedazRezerwacjeWlasny', 'Raport_WlasnyXR', 11),
        ('Sprzedaż', 'WZ - bilety', 'Bilety wydane na dokumentach WZ', 'Wlasne.Sprzedaz.WZBiletyWlasny', 'Raport_WlasnyXR', 12),
        ('Rezerwacje', 'Rezerwacje - ilości', 'Liczba rezerwacji i biletów w rezerwacjach', 'Wlasne.Rezerwacje.RezerwacjeIlosciWlasny', 'Raport_WlasnyXR', 1),
        ('Statystyczne', 'Frekwencja', 'Bilety wg statusów', 'Wlasne.Statystyczne.Frekwencja', 'Raport_WlasnyXR', 1),
        ('Statystyczne', 'Frekwencja procentowa', 'Sprzedane bilety wobec liczby miejsc', 'Wlasne.Statystyczne.FrekwencjaProcentowa', 'Wlasne.Statystyczne.FrekwencjaProcentowaXR', 2),
        ('Statystyczne', 'Kontrola biletów', 'Wejścia i wyjścia na bilety', 'Wlasne.Statystyczne.KontrolaBiletow', 'Raport_WlasnyXR', 3),
        ('Statystyczne', 'Kontrola przepustek', 'Wejścia i wyjścia na przepustki', 'Wlasne.Statystyczne.KontrolaPrzepustek', 'Raport_WlasnyXR', 4),
        ('Statystyczne', 'Karnety - zestawienie', 'Liczba karnetów', 'Wlasne.Karnety.Karnety', 'Raport_GrupowanieXR', 5),
        ('Vouchery', 'Vouchery niewykorzystane', 'Vouchery sprzedane i niezrealizowane na dzień', 'Wlasne.Vouchery.Niewykorzystane', 'Raport_GrupowanieXR', 1),
        ('Vouchery', 'Realizacja voucherów - bilety', 'Bilety opłacone voucherami', 'Wlasne.Vouchery.RealizacjaBilety', 'Raport_GrupowanieXR', 2),
        ('Vouchery', 'Sprzedaż pakietów voucherów', 'Sprzedaż i zwroty pakietów voucherów', 'Wlasne.Vouchery.SprzedazPakietow', 'Raport_WlasnyXR', 3),
        ('Vouchery', 'Sprzedaż voucherów', 'Sprzedaż i zwroty voucherów', 'Wlasne.Vouchery.SprzedazVoucheryWlasny', 'Raport_WlasnyXR', 4),
        ('Vouchery', 'Zestawienie sprzedaży voucherów', 'Sprzedane i zwrócone vouchery', 'Wlasne.Vouchery.SprzedazZestawienie', 'Raport_GrupowanieXR', 5),
        ('Inne', 'Tantiemy', 'Tantiemy od sprzedaży biletów wg wydarzeń', 'Wlasne.Inne.Tantiemy', 'Raport_WlasnyXR', 1)
), zmienione AS (
    UPDATE t_raporty SET rap_idgrupy = (SELECT rag_id FROM t_raportygrupy WHERE rag_nazwa = r.grupa ORDER BY rag_id LIMIT 1),
        rap_nazwa = r.nazwa, rap_opis = r.opis, rap_klasa = r.klasa, rap_wydruk = r.wydruk, rap_kolejnosc = r.kolejnosc
    FROM r WHERE lower(rap_klasa) = lower(r.klasa)
    RETURNING r.klasa)
INSERT INTO t_raporty (rap_idgrupy, rap_nazwa, rap_opis, rap_klasa, rap_wydruk, rap_kolejnosc)
    SELECT (SELECT rag_id FROM t_raportygrupy WHERE rag_nazwa = r.grupa ORDER BY rag_id LIMIT 1), r.nazwa, r.opis, r.klasa, r.wydruk, r.kolejnosc
    FROM r WHERE r.klasa NOT IN (SELECT klasa FROM zmienione);

-- Texts of the main window's built-in menu (MainForm reads them as translations of this program, module 10).
INSERT INTO t_tlumaczenia (tlu_etykieta, tlu_tlumaczenia, tlu_moduly) VALUES
    ('program', '{"pl": "Program"}', '{10}'), ('zmiana_hasla', '{"pl": "Zmiana hasła"}', '{10}'),
    ('komunikaty', '{"pl": "Komunikaty"}', '{10}'), ('wyloguj', '{"pl": "Wyloguj"}', '{10}'),
    ('wyjdz', '{"pl": "Wyjdź"}', '{10}'), ('dokumenty', '{"pl": "Dokumenty"}', '{10}'),
    ('pomoc', '{"pl": "Pomoc"}', '{10}'), ('pomoc_zdalna', '{"pl": "Pomoc zdalna"}', '{10}'),
    ('o_programie', '{"pl": "O programie"}', '{10}'), ('ustawienia', '{"pl": "Ustawienia"}', '{10}')
    ON CONFLICT (tlu_etykieta) DO NOTHING;

-- ===== outside services joined to the stand-ins of stubs/WebServices =====
-- The iKSORIS web service (JSON, REST API; also asked by the updater) at the stand-in's default
-- address; the LDAP and Microsoft sign-in methods pointing at the stand-ins (an employee uses one
-- when pra_idautoryzacji names it; the seed's admin stays on the local sign-in).
-- The server addresses (the first that answers is used): this stand-in, then the update-server stand-in
-- that start.sh runs (stubs/UpdateServer), which the updater (iKsorisUpdater) asks at start.
INSERT INTO t_ustawieniaparametry (usp_symbol, usp_wartosc) VALUES ('adresy_serwera', '["http://127.0.0.1:8018", "127.0.0.1:18016"]')
    ON CONFLICT (usp_symbol) DO NOTHING;
INSERT INTO t_pracownicyautoryzacje (pau_nazwa, pau_idtypu, pau_ustawienia) VALUES
    ('LDAP', 2, '{"serwer": "127.0.0.1:3890", "domena": "FIRMA", "dn": "dc=firma,dc=local", "grupa": "CN=iksoris,CN=Users,DC=firma,DC=local"}'),
    ('Microsoft', 3, '{"client_id": "iksoris-raporty", "tenant": "firma.local", "desktop_prompt": "login"}');
UPDATE t_pracownicyautoryzacjetypy SET pat_ustawienia = '{"scope": "user.read", "desktop_redirect_url": "http://127.0.0.1:8018/oauth2/nativeclient"}'
    WHERE pat_id = 3;

-- ===== message categories (the update server's address: in the outside services block) =====
-- Categories of internal messages (the program files the messages it sends under 2).
INSERT INTO t_wiadomosciwewnetrznekategorie (wwk_id, wwk_nazwa) VALUES (1, 'Komunikat'), (2, 'Wiadomość')
    ON CONFLICT (wwk_id) DO NOTHING;
SELECT setval(pg_get_serial_sequence('t_wiadomosciwewnetrznekategorie', 'wwk_id'), 2);
-- English texts of the main window's menu (language "en" chosen in Ustawienia takes effect at the next start).
UPDATE t_tlumaczenia SET tlu_tlumaczenia = tlu_tlumaczenia || jsonb_build_object('en', e.tekst)
    FROM (VALUES ('program', 'Program'), ('zmiana_hasla', 'Change password'), ('komunikaty', 'Messages'),
        ('wyloguj', 'Log out'), ('wyjdz', 'Exit'), ('dokumenty', 'Documents'), ('pomoc', 'Help'),
        ('pomoc_zdalna', 'Remote help'), ('o_programie', 'About'), ('ustawienia', 'Settings')) AS e(etykieta, tekst)
    WHERE tlu_etykieta = e.etykieta;

-- ===== documents browse, details and print =====
-- Three receipts (two of today, one of three days ago) and an invoice of today to a school, with their lines,
-- payments and printout templates, so the documents window (Dokumenty) has something to show and print.
-- Every row has its id, from 1501 on, clear of the rows tests insert (with their own ids or the sequences').
INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (1501, '23%', 23), (1502, '8%', 8) ON CONFLICT DO NOTHING;
INSERT INTO t_dokumentypodtypy (dpt_id, dpt_idtypudokumentu, dpt_nazwa, dpt_skrot, dpt_nazwanadokumencie) VALUES
    (1501, 1, 'Paragon', 'PA', 'Paragon'), (1502, 2, 'Faktura VAT', 'FV', 'Faktura VAT') ON CONFLICT DO NOTHING;
INSERT INTO t_kontrahenci (kon_id, kon_symbol) VALUES (1501, 'SP5');
INSERT INTO t_kontrahencidane (kod_id, kod_idkontrahenta, kod_nazwa, kod_adres, kod_kod, kod_miejscowosc, kod_nip)
    VALUES (1501, 1501, 'Szkoła Podstawowa nr 5', 'ul. Szkolna 5', '00-950', 'Warszawa', '5260001122');
UPDATE t_kontrahenci SET kon_iddanych = 1501 WHERE kon_id = 1501;

INSERT INTO t_wzorcedokumentow (wzd_id, wzd_nazwa, wzd_idtypowdokumentow, wzd_wzorzec) VALUES
    (1501, 'Paragon', '{1}', '<wzorzec><sekcja name="naglowek"><pozycja name="nazwanumer"><widoczna>1</widoczna></pozycja><pozycja name="oryginalkopia"><widoczna>1</widoczna></pozycja><pozycja name="datawystawienia"><widoczna>1</widoczna></pozycja></sekcja><sekcja name="pozycjevat"/><sekcja name="dozaplaty"><pozycja name="etykieta"><widoczna>1</widoczna></pozycja><pozycja name="dozaplaty"><widoczna>1</widoczna></pozycja></sekcja><sekcja name="platnosc"/></wzorzec>'),
    (1502, 'Faktura VAT', '{2}', '<wzorzec><sekcja name="naglowek"><pozycja name="nazwanumer"><widoczna>1</widoczna></pozycja><pozycja name="oryginalkopia"><widoczna>1</widoczna></pozycja><pozycja name="datawystawienia"><widoczna>1</widoczna></pozycja><pozycja name="datasprzedazy"><widoczna>1</widoczna></pozycja><pozycja name="miejscewystawienia"><widoczna>1</widoczna></pozycja></sekcja><sekcja name="pozycjevat"/><sekcja name="dozaplaty"><pozycja name="etykieta"><widoczna>1</widoczna></pozycja><pozycja name="dozaplaty"><widoczna>1</widoczna></pozycja><pozycja name="slownie"><widoczna>1</widoczna></pozycja></sekcja><sekcja name="platnosc"/><sekcja name="podpisy"><pozycja name="wystawca"><widoczna>1</widoczna></pozycja><pozycja name="odbiorca"><widoczna>1</widoczna></pozycja></sekcja></wzorzec>');

INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idpodtypu, dok_numer, dok_miesiac, dok_rok, dok_numerpelny, dok_idformyplatnosci,
        dok_idpracownika, dok_iddanychsprzedawcy, dok_iddanychkontrahenta, dok_datawystawienia, dok_datasprzedazy, dok_datautworzenia,
        dok_wartoscbrutto, dok_wartoscnetto, dok_wartoscvat, dok_dozaplaty, dok_bilans, dok_splacone, dok_idwzorcadokumentow)
    SELECT d.id, d.typ, 1500 + d.typ, d.nr, extract(month FROM d.dzien)::int, extract(year FROM d.dzien)::int,
           d.skrot || '/' || d.nr || '/' || to_char(d.dzien, 'MM/YYYY'), d.forma, 1, 1, d.kontrahent, d.dzien, d.dzien, d.dzien + time '10:00' + d.nr * interval '5 minutes',
           d.brutto, d.netto, d.brutto - d.netto, d.brutto, d.brutto, true, d.wzorzec
    FROM (VALUES (1501, 1, 'PA', 1, current_date - 3, 1, NULL::integer, 18.00, 14.63, 1501),
                 (1502, 1, 'PA', 2, current_date, 1, NULL, 60.00, 54.43, 1501),
                 (1503, 1, 'PA', 3, current_date, 2, NULL, 54.00, 50.00, 1501),
                 (1504, 2, 'FV', 1, current_date, 3, 1501, 600.00, 555.56, 1502))
        d (id, typ, skrot, nr, dzien, forma, kontrahent, brutto, netto, wzorzec);

INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_numerpozycji, dop_typ, dop_nazwa, dop_ilosc, dop_cenabrutto, dop_idstawkivat,
        dop_wartoscbrutto, dop_wartoscnetto, dop_wartoscvat) VALUES
    (1501, 1501, 1, 2, 'Kawa', 2, 9.00, 1501, 18.00, 14.63, 3.37),
    (1502, 1502, 1, 2, 'Program teatralny', 2, 25.00, 1502, 50.00, 46.30, 3.70),
    (1503, 1502, 2, 2, 'Plakat', 1, 10.00, 1501, 10.00, 8.13, 1.87),
    (1504, 1503, 1, 2, 'Program teatralny', 2, 27.00, 1502, 54.00, 50.00, 4.00),
    (1505, 1504, 1, 2, 'Warsztaty teatralne dla grupy', 30, 20.00, 1502, 600.00, 555.56, 44.44);

INSERT INTO t_splaty (spl_id, spl_data, spl_datautworzenia, spl_idformyplatnosci, spl_idpracownika, spl_kwota)
    SELECT dok_id, dok_datawystawienia, dok_datawystawienia, dok_idformyplatnosci, 1, dok_wartoscbrutto
    FROM t_dokumenty WHERE dok_id BETWEEN 1501 AND 1504;
INSERT INTO t_dokumentysplaty (dos_id, dos_iddokumentu, dos_idsplaty, dos_kwota)
    SELECT dok_id, dok_id, dok_id, dok_wartoscbrutto FROM t_dokumenty WHERE dok_id BETWEEN 1501 AND 1504;

-- ===== report functions =====
-- Ticket sales as a pivot printout: the grouping fields go to its rows and columns, the chosen values are summed.
-- The class by its full name: the ticket sales report (Raport_WlasnyXR) keeps the short one.
INSERT INTO t_raporty (rap_idgrupy, rap_nazwa, rap_opis, rap_klasa, rap_wydruk, rap_kolejnosc)
    SELECT rag_id, 'Sprzedaż biletów - tabela przestawna', 'Sprzedaż, zwroty i różnica biletów w wierszach i kolumnach wybranych pól',
        'AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz.SprzedazBiletyWlasny', 'Raport_WlasnyPivotXR', 13
    FROM t_raportygrupy WHERE rag_nazwa = 'Sprzedaż' ORDER BY rag_id LIMIT 1;
