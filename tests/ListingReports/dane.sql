-- Rows for the listings and goods report tests: goods received on two days and sold on two days,
-- tickets booked, sold and returned, an invoice and its correction, an order paid online, payments.
-- The listings read every document and contractor, so the seed's sample documents and their customer go first.
DELETE FROM t_dokumentysplaty; DELETE FROM t_splaty; DELETE FROM t_dokumentypozycje; DELETE FROM t_dokumenty;
DELETE FROM t_kontrahencidane; DELETE FROM t_kontrahenci;
INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (1, '23%', 23), (2, '8%', 8);
INSERT INTO t_magazyny (mag_id, mag_nazwa) VALUES (1, 'Bufet');
INSERT INTO t_towary (tow_id, tow_nazwa, tow_idstawkivat, tow_cenabrutto, tow_cenanettozakupu) VALUES
    (1, 'Cola', 1, 6.15, 2.00), (2, 'Chipsy', 2, 5.40, 3.00);
INSERT INTO t_kraje (kra_id, kra_nazwa) VALUES (1, 'Polska');
INSERT INTO t_kontrahenci (kon_id, kon_iddanych, kon_email, kon_telefon) VALUES (1, 1, 'jan@example.com', '500100100'), (2, 2, 'biuro@abc.pl', '221002000');
INSERT INTO t_kontrahencidane (kod_id, kod_idkontrahenta, kod_nazwa, kod_imie, kod_nazwisko, kod_adres, kod_kod, kod_miejscowosc, kod_idkraju, kod_nip) VALUES
    (1, 1, 'Jan Kowalski', 'Jan', 'Kowalski', 'Polna 1', '00-950', 'Warszawa', 1, NULL),
    (2, 2, 'Firma ABC', NULL, NULL, 'Długa 5', '30-001', 'Kraków', 1, '6761000000');
INSERT INTO t_kontrahencisposobydodania (ksd_id, ksd_nazwa) VALUES (1, 'Kasa');
UPDATE t_kontrahenci SET kon_sposobdodania = 1;
INSERT INTO t_stanowiska (stn_id, stn_nazwa, stn_idmagazynu) VALUES (1, 'Kasa 1', 1);
INSERT INTO t_sposobydostawy (sdo_id, sdo_nazwa) VALUES (1, 'Odbiór osobisty');

-- an event date with a price list item
INSERT INTO t_wydarzenia (wyd_id, wyd_nazwa) VALUES (1, 'Koncert noworoczny');
INSERT INTO t_obiekty (obi_id, obi_nazwa) VALUES (1, 'Duża sala');
INSERT INTO t_statusyterminow (ste_id, ste_nazwa) VALUES (1, 'Aktywny');
INSERT INTO t_terminy (ter_id, ter_idwydarzenia, ter_idobiektu, ter_idstatusu, ter_od, ter_do) VALUES (1, 1, 1, 1, '2026-02-01 19:00', '2026-02-01 21:00');
INSERT INTO t_cenniki (cen_id, cen_nazwa) VALUES (1, 'Cennik 2026');
INSERT INTO t_biletykategorie (bka_id, bka_nazwa) VALUES (1, 'Normalne');
INSERT INTO t_cennikipozycje (cpo_id, cpo_idcennika, cpo_idkategorii, cpo_nazwa, cpo_cenabrutto, cpo_idstawkivat) VALUES (1, 1, 1, 'Normalny', 50.00, 2);

-- documents (dok_idformyplatnosci 1: cash); 9 PZ, 1 receipt, 20 receipt correction, 2 invoice, 3 correcting invoice, 4 order
INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
        dok_wartoscbrutto, dok_wartoscnetto, dok_wartoscvat, dok_bilans, dok_idpracownika, dok_idstanowiska, dok_iddanychkontrahenta,
        dok_iddokumentypoprzednie, dok_idtypuzwrotu, dok_iddokumentusprzedazy, dok_idsposobudostawy, dok_status) VALUES
    (1, 9, 1, 'PZ/1/2025', '2025-12-01 10:00', '2025-12-01', 36.90, 35.00, 1.90, 0, 1, 1, NULL, NULL, NULL, NULL, NULL, 1),
    (2, 9, 1, 'PZ/1/2026', '2026-01-12 10:00', '2026-01-12', 30.75, 25.00, 5.75, 0, 1, 1, NULL, NULL, NULL, NULL, NULL, 1),
    (3, 1, 1, 'PA/1/2026', '2026-01-10 12:00', '2026-01-10', 35.40, 30.00, 5.40, 35.40, 1, 1, NULL, NULL, NULL, NULL, NULL, 1),
    (4, 1, 1, 'PA/2/2026', '2026-01-15 12:00', '2026-01-15', 49.20, 40.00, 9.20, 49.20, 1, 1, NULL, NULL, NULL, NULL, NULL, 1),
    (5, 1, 1, 'PA/3/2026', '2026-01-20 18:00', '2026-01-20', 100.00, 92.59, 7.41, 100.00, 1, 1, 2, NULL, NULL, NULL, NULL, 1),
    (6, 20, 1, 'KPA/1/2026', '2026-01-21 09:30', '2026-01-21', -50.00, -46.30, -3.70, -50.00, 1, 1, 2, '{5}', 1, NULL, NULL, 1),
    (7, 2, 1, 'FV/1/2026', '2026-01-20 11:00', '2026-01-20', 50.00, 46.30, 3.70, 50.00, 1, 1, 2, NULL, NULL, NULL, NULL, 1),
    (8, 3, 1, 'FK/1/2026', '2026-01-21 11:00', '2026-01-21', -50.00, -46.30, -3.70, -50.00, 1, 1, 2, '{7}', 1, NULL, NULL, 1),
    (9, 4, 1, 'ZAM/1/2026', '2026-01-18 08:00', '2026-01-18', 100.00, 92.59, 7.41, 0, 1, 1, 1, NULL, NULL, 10, 1, 1),
    (10, 1, 1, 'PA/4/2026', '2026-01-18 08:05', '2026-01-18', 100.00, 92.59, 7.41, 100.00, 1, 1, 1, NULL, NULL, NULL, NULL, 1);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_cenabrutto, dop_wartoscbrutto, dop_wartoscnetto,
        dop_wartoscvat, dop_idstawkivat, dop_idtowaru, dop_idmagazynu, dop_idpozycjicennika) VALUES
    (1, 1, 2, 'Cola', 10, 2.46, 24.60, 20.00, 4.60, 1, 1, 1, NULL),
    (2, 1, 2, 'Chipsy', 5, 3.24, 16.20, 15.00, 1.20, 2, 2, 1, NULL),
    (3, 2, 2, 'Cola', 10, 3.08, 30.75, 25.00, 5.75, 1, 1, 1, NULL),
    (4, 3, 2, 'Cola', 4, 6.15, 24.60, 20.00, 4.60, 1, 1, 1, NULL),
    (5, 3, 2, 'Chipsy', 2, 5.40, 10.80, 10.00, 0.80, 2, 2, 1, NULL),
    (6, 4, 2, 'Cola', 8, 6.15, 49.20, 40.00, 9.20, 1, 1, 1, NULL),
    (7, 5, 1, 'Normalny', 2, 50.00, 100.00, 92.59, 7.41, 2, NULL, NULL, 1),
    (8, 6, 1, 'Normalny', -1, 50.00, -50.00, -46.30, -3.70, 2, NULL, NULL, 1),
    (9, 7, 1, 'Normalny', 1, 50.00, 50.00, 46.30, 3.70, 2, NULL, NULL, 1),
    (10, 8, 1, 'Normalny', -1, 50.00, -50.00, -46.30, -3.70, 2, NULL, NULL, 1),
    (11, 9, 1, 'Normalny', 2, 50.00, 100.00, 92.59, 7.41, 2, NULL, NULL, 1),
    (12, 10, 1, 'Normalny', 2, 50.00, 100.00, 92.59, 7.41, 2, NULL, NULL, 1);
UPDATE t_dokumentypozycje SET dop_zwrot = 1 WHERE dop_id = 7;

-- stock: batches from the PZ lines, issues for the receipt lines (stock per warehouse follows by trigger)
INSERT INTO t_towarymagazynypartie (top_id, top_idtowaru, top_idmagazynu, top_ilosc, top_cenanetto, top_datadokumentu, top_iddokumentu, top_idpozycjidokumentu) VALUES
    (1, 1, 1, 10, 2.00, '2025-12-01 10:00', 1, 1), (2, 2, 1, 5, 3.00, '2025-12-01 10:00', 1, 2), (3, 1, 1, 10, 2.50, '2026-01-12 10:00', 2, 3);
INSERT INTO t_towarymagazynyrozchody (tor_idtowaru, tor_idmagazynu, tor_idpartii, tor_ilosc, tor_cenanetto, tor_datadokumentu, tor_iddokumentu,
        tor_idpozycjidokumentu, tor_idpozycjidokumentusprzedazy) VALUES
    (1, 1, 1, 4, 2.00, '2026-01-10 12:00', 3, 4, 4), (2, 1, 2, 2, 3.00, '2026-01-10 12:00', 3, 5, 5),
    (1, 1, 1, 6, 2.00, '2026-01-15 12:00', 4, 6, 6), (1, 1, 3, 2, 2.50, '2026-01-15 12:00', 4, 6, 6);

-- a booking of 3 tickets, a cancelled booking, 2 tickets sold (1 returned), an order of 2
INSERT INTO t_rezerwacjekategorie (rek_id, rek_nazwa) VALUES (1, 'Grupowa');
INSERT INTO t_rezerwacje (rez_id, rez_idterminu, rez_idkategorii, rez_idpracownika, rez_idodbiorcy, rez_idklientarezerwujacego, rez_datawprowadzenia, rez_anulowana) VALUES
    (1, 1, 1, 1, 1, 1, '2026-01-16 10:00', NULL), (2, 1, 1, 1, 1, 1, '2026-01-17 10:00', '2026-01-17 12:00');
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idpozycjicennika, dpb_iloscsprzedanych, dpb_ilosczwroconych) VALUES
    (7, 1, 1, 2, 1), (11, 1, 1, 2, 0);
INSERT INTO t_bilety (bil_id, bil_identyfikator, bil_status, bil_idterminu, bil_idrezerwacji, bil_idpozycjicennika, bil_idpozycjidokumentu) VALUES
    (1, 11, 0, 1, 1, 1, NULL), (2, 12, 0, 1, 1, 1, NULL), (3, 13, 0, 1, 1, 1, NULL),
    (4, 14, 1, 1, NULL, 1, 7), (5, 15, 3, 1, NULL, 1, 7), (6, 16, 6, 1, NULL, 1, 11), (7, 17, 6, 1, NULL, 1, 11);
INSERT INTO t_transakcje (tra_iddokumentu, tra_status, tra_kwota, tra_datazakonczenia, tra_identyfikatoroperatora, tra_kanalplatnosci)
    VALUES (9, 6, 100.00, '2026-01-18 08:04', 'TX-1001', 'BLIK');

-- cash payments: in for the ticket sale, out for its return, and a cash-out linked to no document
INSERT INTO t_splaty (spl_id, spl_numerpelny, spl_datautworzenia, spl_kwota, spl_idformyplatnosci, spl_iddanychkontrahenta, spl_idpracownika, spl_idstanowiska) VALUES
    (1, 'KP/1/2026', '2026-01-20 18:00', 100.00, 1, 2, 1, 1), (2, 'KW/1/2026', '2026-01-21 09:30', -50.00, 1, 2, 1, 1),
    (3, 'KW/2/2026', '2026-01-22 09:30', -20.00, 1, NULL, 1, 1);
INSERT INTO t_dokumentysplaty (dos_idsplaty, dos_iddokumentu, dos_kwota) VALUES (1, 5, 100.00), (2, 6, -50.00);
