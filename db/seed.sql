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

-- ===== reports: issue 13 (own reports: sales, passes, reservations, statistics, vouchers, royalties) =====
-- Groups are found by name (another block may hold the same group); rap_klasa is relative to
-- AlraRel.iKSORIS.Raporty.Raporty.Klasy., rap_wydruk to AlraRel.iKSORIS.Raporty.Raporty.Wydruki.
INSERT INTO t_raportygrupy (rag_nazwa, rag_opis, rag_kolejnosc)
    SELECT g.nazwa, g.opis, g.kolejnosc FROM (VALUES
        ('Sprzedaż', 'Sprzedaż biletów, karnetów, towarów i rachunki', 10),
        ('Rezerwacje', 'Rezerwacje biletów', 20),
        ('Statystyczne', 'Frekwencja i kontrola wejść', 30),
        ('Vouchery', 'Sprzedaż i realizacja voucherów', 40),
        ('Inne', 'Pozostałe raporty', 90)) AS g (nazwa, opis, kolejnosc)
    WHERE NOT EXISTS (SELECT 1 FROM t_raportygrupy WHERE rag_nazwa = g.nazwa);

INSERT INTO t_raporty (rap_idgrupy, rap_nazwa, rap_opis, rap_klasa, rap_wydruk, rap_kolejnosc)
    SELECT (SELECT rag_id FROM t_raportygrupy WHERE rag_nazwa = r.grupa ORDER BY rag_id LIMIT 1),
        r.nazwa, r.opis, r.klasa, r.wydruk, r.kolejnosc
    FROM (VALUES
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
        ('Vouchery', 'Vouchery niewykorzystane', 'Vouchery sprzedane i niezrealizowane na dzień', 'Wlasne.Vouchery.Niewykorzystane', 'Raport_WlasnyXR', 1),
        ('Vouchery', 'Realizacja voucherów - bilety', 'Bilety opłacone voucherami', 'Wlasne.Vouchery.RealizacjaBilety', 'Raport_WlasnyXR', 2),
        ('Vouchery', 'Sprzedaż pakietów voucherów', 'Sprzedaż i zwroty pakietów voucherów', 'Wlasne.Vouchery.SprzedazPakietow', 'Raport_WlasnyXR', 3),
        ('Vouchery', 'Sprzedaż voucherów', 'Sprzedaż i zwroty voucherów', 'Wlasne.Vouchery.SprzedazVoucheryWlasny', 'Raport_WlasnyXR', 4),
        ('Vouchery', 'Zestawienie sprzedaży voucherów', 'Sprzedane i zwrócone vouchery', 'Wlasne.Vouchery.SprzedazZestawienie', 'Raport_WlasnyXR', 5),
        ('Inne', 'Tantiemy', 'Tantiemy od sprzedaży biletów wg wydarzeń', 'Wlasne.Inne.Tantiemy', 'Raport_WlasnyXR', 1)
    ) AS r (grupa, nazwa, opis, klasa, wydruk, kolejnosc);
