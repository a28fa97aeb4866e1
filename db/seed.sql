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

-- reports: groups and the report list (rap_klasa under AlraRel.iKSORIS.Raporty.Raporty.Klasy., rap_wydruk under ...Raporty.Wydruki.)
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
INSERT INTO t_raporty (rap_idgrupy, rap_nazwa, rap_klasa, rap_wydruk, rap_kolejnosc)
    SELECT rag_id, r.nazwa, r.klasa, r.wydruk, r.kolejnosc FROM (VALUES
    ('Inne', 'Prowizje', 'Inne.Prowizje', 'Raport_KolumnyXR', 1),
    ('Inne', 'Rejestr VAT', 'Inne.RejestrVAT', 'RejestrVAT.RejestrVATXR', 2),
    ('Inne', 'Rejestr VAT2', 'Inne.RejestrVAT2', 'RejestrVAT.RejestrVATXR', 3),
    ('Karty klienta', 'Karty Przedplacone Salda', 'KartyKlienta.KartyPrzedplaconeSalda', 'Raport_WlasnyXR', 4),
    ('Karty klienta', 'Zestawienie', 'KartyKlienta.Zestawienie', 'Raport_KolumnyXR', 5),
    ('Kasa', 'Automat', 'Kasa.Automat', NULL, 6),
    ('Kasa', 'Fiskalny', 'Kasa.Fiskalny', 'Kasa.FiskalnyXR', 7),
    ('Kasa', 'Kasowy', 'Kasa.Kasowy', NULL, 8),
    ('Kina', 'Dystrybutorzy', 'Kina.Dystrybutorzy', NULL, 9),
    ('Kina', 'PISF', 'Kina.PISF', NULL, 10),
    ('Kina', 'ZAIKS', 'Kina.ZAIKS', NULL, 11),
    ('Towary', 'Ruch Ze Stanami', 'Towary.RuchZeStanami', 'Raport_KolumnyXR', 12),
    ('Towary', 'Ruch Ze Stanami Old', 'Towary.RuchZeStanamiOld', 'Raport_KolumnyXR', 13),
    ('Towary', 'Sprzedaz ZKosztami', 'Towary.SprzedazZKosztami', 'Raport_KolumnyXR', 14),
    ('Towary', 'Sprzedaz ZKosztami2', 'Towary.SprzedazZKosztami2', 'Raport_KolumnyXR', 15),
    ('Towary', 'Stan Magazynowy', 'Towary.StanMagazynowy', 'Raport_KolumnyXR', 16),
    ('Towary', 'Stan Magazynowy Na Dzien', 'Towary.StanMagazynowyNaDzien', 'Raport_KolumnyXR', 17),
    ('Towary', 'Wiekowanie', 'Towary.Wiekowanie', 'Raport_WlasnyXR', 18),
    ('Towary', 'Wskazniki', 'Towary.Wskazniki', 'Raport_WlasnyXR', 19),
    ('Inne', 'Tantiemy', 'Wlasne.Inne.Tantiemy', 'Raport_WlasnyXR', 20),
    ('Rezerwacje', 'Rezerwacje Ilosci', 'Wlasne.Rezerwacje.RezerwacjeIlosciWlasny', 'Raport_WlasnyXR', 21),
    ('Sprzedaż', 'Karnety', 'Wlasne.Sprzedaz.Karnety', 'Raport_WlasnyXR', 22),
    ('Sprzedaż', 'Karnety Terminy', 'Wlasne.Sprzedaz.KarnetyTerminy', 'Raport_WlasnyXR', 23),
    ('Sprzedaż', 'Rachunek', 'Wlasne.Sprzedaz.Rachunek', 'Raport_WlasnyXR', 24),
    ('Sprzedaż', 'Sprzedaz Biletow Ilosci Terminow', 'Wlasne.Sprzedaz.SprzedazBiletowIlosciTerminowWlasny', 'Raport_WlasnyXR', 25),
    ('Sprzedaż', 'Sprzedaz Bilety Porownawczy Dystrybutor', 'Wlasne.Sprzedaz.SprzedazBiletyPorownawczyDystrybutor', 'Raport_WlasnyXR', 26),
    ('Sprzedaż', 'Sprzedaz Bilety Porownawczy Terminy', 'Wlasne.Sprzedaz.SprzedazBiletyWlasnyPorownawczyTerminy', 'Raport_WlasnyXR', 27),
    ('Sprzedaż', 'Sprzedaz Calkowita', 'Wlasne.Sprzedaz.SprzedazCalkowitaWlasny', 'Raport_WlasnyXR', 28),
    ('Sprzedaż', 'Sprzedaz Rezerwacje', 'Wlasne.Sprzedaz.SprzedazRezerwacjeWlasny', 'Raport_WlasnyXR', 29),
    ('Sprzedaż', 'Sprzedaz Towary', 'Wlasne.Sprzedaz.SprzedazTowaryWlasny', 'Raport_WlasnyXR', 30),
    ('Sprzedaż', 'Sprzedaz', 'Wlasne.Sprzedaz.SprzedazWlasny', 'Raport_WlasnyXR', 31),
    ('Sprzedaż', 'WZBilety', 'Wlasne.Sprzedaz.WZBiletyWlasny', 'Raport_WlasnyXR', 32),
    ('Sprzedaż', 'Abonamenty', 'Wlasne.Sprzedaz.abonamenty', 'Raport_WlasnyXR', 33),
    ('Statystyczne', 'Frekwencja', 'Wlasne.Statystyczne.Frekwencja', 'Raport_WlasnyXR', 34),
    ('Statystyczne', 'Frekwencja Procentowa', 'Wlasne.Statystyczne.FrekwencjaProcentowa', 'Wlasne.Statystyczne.FrekwencjaProcentowaXR', 35),
    ('Statystyczne', 'Kontrola Biletow', 'Wlasne.Statystyczne.KontrolaBiletow', 'Raport_WlasnyXR', 36),
    ('Statystyczne', 'Kontrola Przepustek', 'Wlasne.Statystyczne.KontrolaPrzepustek', 'Raport_WlasnyXR', 37),
    ('Vouchery', 'Niewykorzystane', 'Wlasne.Vouchery.Niewykorzystane', 'Raport_WlasnyXR', 38),
    ('Vouchery', 'Realizacja Bilety', 'Wlasne.Vouchery.RealizacjaBilety', 'Raport_WlasnyXR', 39),
    ('Vouchery', 'Sprzedaz Pakietow', 'Wlasne.Vouchery.SprzedazPakietow', 'Raport_WlasnyXR', 40),
    ('Vouchery', 'Sprzedaz Vouchery', 'Wlasne.Vouchery.SprzedazVoucheryWlasny', 'Raport_WlasnyXR', 41),
    ('Vouchery', 'Sprzedaz Zestawienie', 'Wlasne.Vouchery.SprzedazZestawienie', 'Raport_WlasnyXR', 42),
    ('Zestawienia', 'Biletow', 'Zestawienia.Biletow', 'Raport_KolumnyXR', 43),
    ('Zestawienia', 'Dokumentow', 'Zestawienia.Dokumentow', 'Raport_KolumnyXR', 44),
    ('Zestawienia', 'KPKW', 'Zestawienia.KPKW', 'Raport_KolumnyXR', 45),
    ('Zestawienia', 'Kontrahentow', 'Zestawienia.Kontrahentow', 'Raport_KolumnyXR', 46),
    ('Zestawienia', 'Kontrahentow Rezerwacje', 'Zestawienia.KontrahentowRezerwacje', 'Raport_KolumnyXR', 47),
    ('Zestawienia', 'Kontrahentow Sprzedaz Biletow', 'Zestawienia.KontrahentowSprzedazBiletow', 'Raport_KolumnyXR', 48),
    ('Zestawienia', 'Kontrahentow Zamowienia Biletow', 'Zestawienia.KontrahentowZamowieniaBiletow', 'Raport_KolumnyXR', 49),
    ('Zestawienia', 'Rezerwacji', 'Zestawienia.Rezerwacji', 'Raport_KolumnyXR', 50),
    ('Zestawienia', 'Zamowien', 'Zestawienia.Zamowien', 'Raport_KolumnyXR', 51),
    ('Zestawienia', 'Zamowienia Transakcje', 'Zestawienia.ZamowieniaTransakcje', 'Raport_KolumnyXR', 52),
    ('Zestawienia', 'Zwrotow', 'Zestawienia.Zwrotow', NULL, 53),
    ('Sprzedaż', 'Karnety - liczba', 'Wlasne.Karnety.Karnety', 'Raport_WlasnyXR', 54),
    ('Sprzedaż', 'Sprzedaz Bilety', 'Wlasne.Sprzedaz.SprzedazBiletyWlasny', 'Raport_WlasnyXR', 55)
    ) AS r(grupa, nazwa, klasa, wydruk, kolejnosc) JOIN t_raportygrupy ON rag_nazwa = r.grupa;
