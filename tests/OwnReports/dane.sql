-- Rows for the own reports' tests: two events (Koncert, Spektakl) on two dates with 8 seats each, tickets
-- sold at two prices on two days and one returned, a pass used on both dates, a subscription, bookings,
-- checked tickets and staff passes, vouchers and a voucher package sold, one voucher redeemed for a ticket,
-- goods, royalties. VAT 8%. Ticket status: 0 booked, 1 sold, 2 checked, 3 returned.
-- The reports read every document, so the seed's sample documents go first.
DELETE FROM t_dokumentysplaty; DELETE FROM t_splaty; DELETE FROM t_dokumentypozycje; DELETE FROM t_dokumenty;
INSERT INTO t_dokumentytypy (dot_id, dot_nazwa) VALUES (1, 'Paragon'), (18, 'Realizacja voucherów'), (20, 'Korekta paragonu')
    ON CONFLICT DO NOTHING;
INSERT INTO t_dokumentyformyplatnosci (dof_id, dof_nazwa) VALUES (1, 'Gotówka') ON CONFLICT DO NOTHING;
INSERT INTO t_stanowiska (stn_id, stn_nazwa) VALUES (101, 'Kasa');
INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (8, '8%', 8);
INSERT INTO t_obiekty (obi_id, obi_nazwa) VALUES (1, 'Sala');
INSERT INTO t_statusyterminow (ste_id, ste_nazwa) VALUES (1, 'Aktywny');
INSERT INTO t_wydarzenia (wyd_id, wyd_nazwa) VALUES (1, 'Koncert'), (2, 'Spektakl');
INSERT INTO t_terminy (ter_id, ter_idwydarzenia, ter_idobiektu, ter_idstatusu, ter_status, ter_od, ter_do) VALUES
    (1, 1, 1, 1, 1, '2026-03-01 19:00', '2026-03-01 21:00'), (2, 2, 1, 1, 1, '2026-03-02 19:00', '2026-03-02 21:00');
INSERT INTO t_sektory (sek_id, sek_nazwa) VALUES (1, 'Parter');
INSERT INTO t_grupymiejsc (gmi_id, gmi_nazwa, gmi_idobiektu) VALUES (1, 'Parter', 1);
INSERT INTO t_miejsca (mie_id, mie_idgrupymiejsc, mie_idsektora, mie_rzad, mie_miejsce) SELECT g, 1, 1, 1, g FROM generate_series(1, 16) g;
INSERT INTO t_terminymiejsca (tmi_idterminu, tmi_idmiejsca, tmi_ilosc, tmi_wylaczone)
    SELECT CASE WHEN g <= 8 THEN 1 ELSE 2 END, g, 1, false FROM generate_series(1, 16) g;
INSERT INTO t_cenniki (cen_id, cen_nazwa) VALUES (1, 'Cennik');
INSERT INTO t_biletykategorie (bka_id, bka_nazwa) VALUES (1, 'Bilety');
INSERT INTO t_cennikipozycje (cpo_id, cpo_idcennika, cpo_idkategorii, cpo_nazwa, cpo_cenabrutto, cpo_cenadystrybutor, cpo_idstawkivat) VALUES
    (1, 1, 1, 'Normalny', 50, 40, 8), (2, 1, 1, 'Ulgowy', 30, 25, 8), (3, 1, 1, 'Karnet', 80, NULL, 8), (4, 1, 1, 'Abonament', 35, NULL, 8);
INSERT INTO t_karnetydefinicje (kdf_id, kdf_nazwa, kdf_rodzajkarnetu) VALUES (1, 'Karnet 2 wejścia', 1), (2, 'Abonament sezonowy', 5);
INSERT INTO t_towary (tow_id, tow_nazwa, tow_idstawkivat, tow_cenabrutto) VALUES (1, 'Napój', 8, 5);
INSERT INTO t_bonyserie (bos_id, bos_nazwa, bos_idtypu, bos_wartoscbrutto) VALUES (1, 'Voucher 100', 2, 100), (2, 'Pakiet 2x50', 3, 50);
INSERT INTO t_tantiemy (tan_id, tan_nazwa) VALUES (1, 'ZAiKS');
INSERT INTO t_wydarzeniatantiemy (wta_idwydarzenia, wta_idtantiemy, wta_wartosc) VALUES (1, 1, 10), (2, 1, 5);

-- documents: receipts on 10 and 11 February, a receipt correction (return) on the 12th, a voucher redemption
INSERT INTO t_dokumenty (dok_id, dok_idtypudokumentu, dok_idformyplatnosci, dok_numerpelny, dok_datautworzenia, dok_datawystawienia,
        dok_datasprzedazy, dok_anulowany, dok_idpracownika, dok_idstanowiska) VALUES
    (1, 1, 1, 'PA/1/2026', '2026-02-10 10:00', '2026-02-10', '2026-02-10', false, 1, 101),
    (2, 1, 1, 'PA/2/2026', '2026-02-11 12:00', '2026-02-11', '2026-02-11', false, 1, 101),
    (3, 20, 1, 'KPA/1/2026', '2026-02-12 09:00', '2026-02-12', '2026-02-12', false, 1, 101),
    (4, 1, 1, 'PA/3/2026', '2026-02-11 13:00', '2026-02-11', '2026-02-11', false, 1, 101),
    (5, 1, 1, 'PA/4/2026', '2026-02-10 11:00', '2026-02-10', '2026-02-10', false, 1, 101),
    (6, 1, 1, 'PA/5/2026', '2026-02-10 12:00', '2026-02-10', '2026-02-10', false, 1, 101),
    (7, 18, 1, 'RV/1/2026', '2026-02-11 14:00', '2026-02-11', '2026-02-11', false, 1, 101),
    (8, 1, 1, 'PA/6/2026', '2026-02-11 15:00', '2026-02-11', '2026-02-11', false, 1, 101);
-- lines (dop_typ 1 ticket, 2 goods, 4 pass, 5 voucher, 7 voucher package, 9 subscription ticket)
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_zwrot, dop_cenabrutto, dop_idstawkivat,
        dop_idpozycjicennika, dop_idtowaru, dop_idseriibonu, dop_idbonu) VALUES
    (1, 1, 1, 'Normalny', 2, 0, 50, 8, 1, NULL, NULL, NULL),
    (2, 1, 1, 'Ulgowy', 1, 0, 30, 8, 2, NULL, NULL, NULL),
    (3, 2, 1, 'Normalny', 1, 0, 50, 8, 1, NULL, NULL, NULL),
    (4, 2, 1, 'Ulgowy', 2, 0, 30, 8, 2, NULL, NULL, NULL),
    (5, 3, 1, 'Ulgowy', 0, 1, 30, 8, 2, NULL, NULL, NULL),
    (6, 4, 4, 'Karnet', 1, 0, 80, 8, 3, NULL, NULL, NULL),
    (7, 5, 9, 'Abonament', 2, 0, 35, 8, 4, NULL, NULL, NULL),
    (8, 6, 5, 'Voucher 100', 2, 0, 100, 8, NULL, NULL, 1, NULL),
    (9, 7, 1, 'Normalny', 1, 0, 50, 8, 1, NULL, NULL, 1),
    (10, 8, 7, 'Pakiet 2x50', 1, 0, 90, 8, NULL, NULL, 2, NULL),
    (11, 2, 2, 'Napój', 3, 0, 5, 8, NULL, 1, NULL, NULL);

-- bookings (category 2 group): one open on Koncert, one cancelled and one bought on Spektakl
INSERT INTO t_rezerwacjekategorie (rek_id, rek_nazwa) VALUES (1, 'Indywidualna'), (2, 'Grupowa');
INSERT INTO t_rezerwacje (rez_id, rez_idterminu, rez_idkategorii, rez_datawprowadzenia, rez_anulowana, rez_zarezerwowano, rez_sprzedano,
        rez_sprawdzono, rez_zwrocono_kasa, rez_zwrocono_rezerwacja, rez_niewykupiono, rez_zamowiono) VALUES
    (1, 1, 2, '2026-02-01 10:00', NULL, 2, 0, 0, 0, 0, 0, 0),
    (2, 2, 2, '2026-02-02 10:00', '2026-02-05 10:00', 1, 0, 0, 0, 0, 0, 0),
    (3, 2, 2, '2026-02-03 10:00', NULL, 0, 0, 1, 0, 0, 0, 0);

-- ticket lines: sold and returned tickets per date and price list item
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idpozycjicennika, dpb_idrezerwacji,
        dpb_iloscsprzedanych, dpb_ilosczwroconych, dpb_biletysprzedane, dpb_biletyzwrocone) VALUES
    (1, 1, 1, NULL, 2, 0, '{1,2}', '{}'), (2, 1, 2, NULL, 1, 0, '{3}', '{}'),
    (3, 2, 1, 3, 1, 0, '{4}', '{}'), (4, 2, 2, NULL, 2, 0, '{5,6}', '{}'),
    (5, 2, 2, NULL, 0, 1, '{}', '{6}'),
    (7, 1, 4, NULL, 1, 0, '{9}', '{}'), (7, 2, 4, NULL, 1, 0, '{10}', '{}'),
    (9, 1, 1, NULL, 1, 0, '{14}', '{}');
INSERT INTO t_dokumentypozycjekarnety (dpk_idpozycjidokumentu, dpk_iddefinicjikarnetu, dpk_iloscsprzedanych, dpk_ilosczwroconych,
        dpk_karnetysprzedane, dpk_karnetyzwrocone) VALUES (6, 1, 1, 0, '{1}', '{}');
INSERT INTO t_karnety (kar_id, kar_iddefinicji, kar_idpozycjidokumentu, kar_idpozycjicennika, kar_status) VALUES (1, 1, 6, 3, 1), (2, 2, 7, 4, 1);
INSERT INTO t_bilety (bil_id, bil_idterminu, bil_idpozycjicennika, bil_idpozycjidokumentu, bil_idrezerwacji, bil_idkarnetu, bil_status,
        bil_idmiejsca, bil_idgrupymiejsc) VALUES
    (1, 1, 1, 1, NULL, NULL, 2, 1, 1), (2, 1, 1, 1, NULL, NULL, 1, 2, 1), (3, 1, 2, 2, NULL, NULL, 1, 3, 1),
    (4, 2, 1, 3, 3, NULL, 2, 9, 1), (5, 2, 2, 4, NULL, NULL, 1, 10, 1), (6, 2, 2, 4, NULL, NULL, 3, 11, 1),
    (7, 1, 3, NULL, NULL, 1, 1, 4, 1), (8, 2, 3, NULL, NULL, 1, 1, 12, 1),
    (9, 1, 4, 7, NULL, 2, 1, 5, 1), (10, 2, 4, 7, NULL, 2, 1, 13, 1),
    (11, 1, 1, NULL, 1, NULL, 0, 6, 1), (12, 1, 2, NULL, 1, NULL, 0, 7, 1),
    (14, 1, 1, 9, NULL, NULL, 1, 8, 1);

-- vouchers: two sold singly (one redeemed for ticket 14), a package of two
INSERT INTO t_bony (bon_id, bon_idserii, bon_wartoscbrutto, bon_status, bon_terminwaznoscido, bon_idpakietuvoucherow) VALUES
    (1, 1, 100, 1, '2026-12-31', NULL), (2, 1, 100, 1, '2026-12-31', NULL), (3, 2, 50, 1, '2026-12-31', 1), (4, 2, 50, 1, '2026-12-31', 1);
INSERT INTO t_dokumentypozycjebony (dpo_idpozycjidokumentu, dpo_idseriibonu, dpo_iloscsprzedanych, dpo_ilosczwroconych, dpo_bonysprzedane,
        dpo_bonyzwrocone) VALUES (8, 1, 2, 0, '{1,2}', '{}');
INSERT INTO t_dokumentypozycjepakietyvoucherow (dpv_idpozycjidokumentu, dpv_idseriibonu, dpv_iloscsprzedanych, dpv_ilosczwroconych,
        dpv_pakietysprzedane, dpv_pakietyzwrocone) VALUES (10, 2, 1, 0, '{1}', '{}');

-- control: entry and exit on ticket 1, entry on ticket 4 (and a refused one), staff passes
INSERT INTO t_strefy (str_id, str_nazwa) VALUES (1, 'Widownia');
INSERT INTO t_punktykontroli (pko_id, pko_nazwa, pko_idstrefy) VALUES (1, 'Bramka 1', 1);
INSERT INTO t_przepustkikategorie (prk_id, prk_nazwa) VALUES (1, 'Obsługa'), (2, 'Media');
INSERT INTO t_przepustki (prz_id, prz_idkategorii, prz_imie, prz_nazwisko) VALUES (1, 1, 'Jan', 'Nowak'), (2, 2, 'Anna', 'Lis');
INSERT INTO t_biletykontrola (bik_idbiletu, bik_idprzepustki, bik_idpunktukontroli, bik_idstrefy, bik_idstanowiska, bik_typwejscia,
        bik_poprawny, bik_datautworzenia) VALUES
    (1, NULL, 1, 1, 101, 1, true, '2026-03-01 18:40'), (1, NULL, 1, 1, 101, 2, true, '2026-03-01 21:05'),
    (4, NULL, 1, 1, 101, 1, true, '2026-03-02 18:45'), (4, NULL, 1, 1, 101, 1, false, '2026-03-02 18:46'),
    (NULL, 1, 1, 1, 101, 1, true, '2026-03-01 17:00'), (NULL, 1, 1, 1, 101, 2, true, '2026-03-01 22:00'),
    (NULL, 2, 1, 1, 101, 1, true, '2026-03-01 18:00');
