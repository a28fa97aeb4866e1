-- Rows of the cash, cinema, other and customer-card report tests: two documents of different VAT rates on two cash desks, a
-- distributor's screenings with a reservation, a guide's assignment, a prepaid card's history.
INSERT INTO t_stawkivat (sta_id, sta_nazwa, sta_wartosc) VALUES (101, '23%', 23), (102, '8%', 8);
INSERT INTO t_stanowiska (stn_id, stn_nazwa, stn_idmodulu) VALUES (101, 'Kasa 1', 1), (102, 'Kasa 2', 4);
INSERT INTO t_kasy (kas_id, kas_idstanowiska, kas_idpracownika, kas_dataotwarcia, kas_stanpoczatkowy) VALUES
    (101, 101, 1, '2026-03-02 08:00', 100), (102, 102, 1, '2026-03-02 08:00', 50);
INSERT INTO t_kontrahenci (kon_id, kon_typ) VALUES (501, '{5}');
INSERT INTO t_kontrahencidane (kod_id, kod_idkontrahenta, kod_nazwa) VALUES (501, 501, 'Dystrybutor SA');
UPDATE t_kontrahenci SET kon_iddanych = 501 WHERE kon_id = 501;
INSERT INTO t_cennikipozycje (cpo_id, cpo_nazwa, cpo_cenadystrybutor) VALUES (401, 'Normalny', 40);
INSERT INTO t_dokumenty (dok_id, dok_numerpelny, dok_idtypudokumentu, dok_idformyplatnosci, dok_idpracownika, dok_idstanowiska,
        dok_idkasy, dok_iddanychsprzedawcy, dok_datawystawienia, dok_datasprzedazy, dok_dataobowiazkupodatkowego,
        dok_wartoscbrutto, dok_bilans) VALUES
    (201, 'FV/1/03/2026', 2, 1, 1, 101, 101, 1, '2026-03-02', '2026-03-02', '2026-03-02', 123, 123),
    (202, 'PA/1/03/2026', 1, 2, 1, 102, 102, 1, '2026-03-02', '2026-03-02', '2026-03-02', 108, 108);
INSERT INTO t_dokumentypozycje (dop_id, dop_iddokumentu, dop_typ, dop_nazwa, dop_ilosc, dop_cenabrutto, dop_wartoscbrutto,
        dop_wartoscnetto, dop_wartoscvat, dop_idstawkivat, dop_idpozycjicennika) VALUES
    (301, 201, 2, 'Popcorn', 1, 123, 123, 100, 23, 101, NULL),
    (302, 202, 1, 'Bilet normalny', 2, 54, 108, 100, 8, 102, 401);
INSERT INTO t_wydarzenia (wyd_id, wyd_nazwa, wyd_tytuloryginalny, wyd_rokprodukcji) VALUES (601, 'Film', 'The Film', 2020);
INSERT INTO t_obiekty (obi_id, obi_nazwa) VALUES (701, 'Sala 1');
INSERT INTO t_terminy (ter_id, ter_idwydarzenia, ter_idobiektu, ter_od) VALUES
    (801, 601, 701, '2026-03-02 18:00'), (802, 601, 701, '2026-03-03 18:00');
INSERT INTO t_terminyorganizatorzy (tor_idterminu, tor_idorganizatora) VALUES (801, 501), (802, 501);
INSERT INTO t_rezerwacje (rez_id, rez_idklientarezerwujacego) VALUES (901, 501);
INSERT INTO t_dokumentypozycjebilety (dpb_idpozycjidokumentu, dpb_idterminu, dpb_idrezerwacji, dpb_iloscsprzedanych)
    VALUES (302, 801, 901, 2);
INSERT INTO t_pracownicyzlecenia (pzl_idterminu, pzl_idpracownika, pzl_prowizjaprocent) VALUES (801, 1, 10);
INSERT INTO t_kartyklientakategorie (kkk_id, kkk_nazwa) VALUES (1001, 'Przedpłacona');
INSERT INTO t_kartyklientastatusy (kks_id, kks_nazwa) VALUES (1001, 'Aktywna');
INSERT INTO t_kartyklienta (kkl_id, kkl_numersearch, kkl_idkategorii, kkl_idstatusu, kkl_idkontrahenta, kkl_saldo, kkl_stanpunktow)
    VALUES (1101, '1001', 1001, 1001, 501, 120, 7);
INSERT INTO t_kartyklientahistoria (kkh_idkarty, kkh_operacja, kkh_kwota, kkh_datawprowadzenia) VALUES
    (1101, 8, 100, '2026-02-10'), (1101, 8, 50, '2026-03-05'), (1101, 10, -30, '2026-03-06');
