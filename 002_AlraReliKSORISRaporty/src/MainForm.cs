/*
 * Main window of the reports program. It runs the login and logout cycle, builds the top menu from
 * XML, lists report groups in the left accordion, and shows either the templates grid or the
 * filter panel of the chosen report. Selecting a report goes through WczytajRaport and the
 * AktualnyRaport setter. The setter first saves the previous report's last-used filters and may
 * offer to save changed template settings, then enables the options panel and rebuilds the
 * template menu. Templates (SzablonRaportu) are applied through the AktualnySzablon setter, which
 * pushes their enabled filters and JSON values into FilterManager, the shared filter state that
 * preview, print, export and template saves all read. Reports, templates and permissions are
 * loaded only after Login, because they read Pracownik.Zalogowany.
 */
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraNavBar;
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.WiadomosciWewnetrzne;
using AlraRel.iKSORIS.CommonForms;
using AlraRel.iKSORIS.CommonForms.Pracownicy;
using AlraRel.iKSORIS.CommonForms.WiadmosciWewnetrzne;
using AlraRel.iKSORIS.Raporty.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using AlraRel.iKSORIS.Raporty.Raporty;
using AlraRel.iKSORIS.Raporty.Wykresy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AlraRel.iKSORIS.Raporty
{
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, ISelfTranslated
    {
        #region Powtarzalne
        /// <summary>
        /// Menu definition read by LoadFromXML: a root Menu element whose Pozycja children carry
        /// Etykieta and optional Operacja, Ikona, Opis and NowaGrupa attributes, each becoming a
        /// bar item. LoadSetting fills it either with the built-in default or with XML stored in
        /// the database.
        /// </summary>
        protected XElement _MenuSettings;

        /// <summary>
        /// Backing field for AktualnyRaport; null while the templates tab is shown and before
        /// anyone logs in.
        /// </summary>
        private Raport _AktualnyRaport;
        /// <summary>
        /// Backing field for AktualnySzablon. Several places clear this field before assigning the
        /// property, so the property setter finds no current template and skips its save prompt.
        /// </summary>
        private SzablonRaportu _AktualneUstawienia;

        /// <summary>
        /// Default captions for the built-in menu, keyed by translation key. TranslateFirstTime
        /// replaces each value with its translated, XML-escaped text before LoadSetting splices
        /// these values into the menu XML.
        /// </summary>
        private Dictionary<string, string> _TranslationDictionary = new Dictionary<string, string>
        {
            ["{program}"] = "Program",
            ["{zmiana_hasla}"] = "Zmiana hasła",
            ["{komunikaty}"] = "Komunikaty",
            ["{wyloguj}"] = "Wyloguj",
            ["{wyjdz}"] = "Wyjdź",
            ["{dokumenty}"] = "Dokumenty",
            ["{pomoc}"] = "Pomoc",
            ["{pomoc_zdalna}"] = "Pomoc zdalna",
            ["{o_programie}"] = "O programie",
            ["{ustawienia}"] = "Ustawienia",
        };

        /// <summary>
        /// Builds the default menu from the translated captions, then tries to replace it with the
        /// Menu element of the XML stored for the index/index action. Any failure in that lookup,
        /// including malformed stored XML, is swallowed, so the built-in menu stays in use.
        /// </summary>
        private void LoadSetting()
        {
            // The captions are concatenated straight into attribute values, which is why they must
            // already be escaped. A raw apostrophe or ampersand would make XElement.Parse throw
            // here, outside the try block.
            _MenuSettings = XElement.Parse(
                @"<Menu RozmiarIkon='1'>
                <Pozycja Etykieta='" + _TranslationDictionary["{program}"] + @"' Ikona='IKSORIS'>
                    <Pozycja Operacja='ZmianaHasla' Etykieta='" + _TranslationDictionary["{zmiana_hasla}"] + @"' Ikona='Access_key'/>                    
                    <Pozycja Operacja='Komunikaty' Etykieta='" + _TranslationDictionary["{komunikaty}"] + @"' Ikona='Mailing'/>		
                    <Pozycja Operacja='Wyloguj' Etykieta='" + _TranslationDictionary["{wyloguj}"] + @"' Ikona='User_logout' NowaGrupa='1'/>
                    <Pozycja Operacja='Wyjdz' Etykieta='" + _TranslationDictionary["{wyjdz}"] + @"' Ikona='Exit'/>
                </Pozycja>
                <Pozycja Operacja='DokumentyPrzeglad'  Etykieta='" + _TranslationDictionary["{dokumenty}"] + @"' Ikona='Documents'/>                
                <Pozycja Etykieta='" + _TranslationDictionary["{pomoc}"] + @"' Ikona='Help'>
                    <Pozycja Operacja='Pomoc'  Etykieta='" + _TranslationDictionary["{pomoc_zdalna}"] + @"' Ikona='pomoc'/>
                    <Pozycja Operacja='OProgramie'  Etykieta='" + _TranslationDictionary["{o_programie}"] + @"'/>                    
                </Pozycja>  
                <Pozycja Operacja='Ustawienia' Etykieta='" + _TranslationDictionary["{ustawienia}"] + @"' Ikona='Gear'/>
            </Menu>            
                ");
            // Only the database lookup is guarded; the default menu parsed above stays in
            // _MenuSettings unless a valid replacement is found.
            try
            {
                // A missing action leaves the default menu. A stored document whose root is not
                // named Menu is ignored as well, because Element("Menu") on the document then
                // returns null.
                Common.Akcja akcja = Common.Akcja.GetByName("index", "index");
                if (akcja == null) return;
                XDocument document = XDocument.Parse(akcja.XML);
                if (document.Element("Menu") != null) _MenuSettings = document.Element("Menu");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// InitializeComponent must come first so the controls exist to be translated.
        /// TranslateFirstTime must precede LoadSetting, because LoadSetting reads the already
        /// translated and escaped dictionary.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            TranslateFirstTime();
            LoadSetting();

            // Changes the content margins of the selected popup-menu link in the active skin. The
            // skin element belongs to the default look and feel, so every popup menu drawn with
            // that skin gets these margins. ForceDefaultLookAndFeelChanged makes controls pick up
            // the change.
            DevExpress.Skins.SkinElement skinElement2 = DevExpress.Skins.BarSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel)[DevExpress.Skins.BarSkins.SkinPopupMenuLinkSelected];
            skinElement2.ContentMargins.Top = 3;
            skinElement2.ContentMargins.Bottom = 3;
            skinElement2.ContentMargins.Left = 6;
            skinElement2.ContentMargins.Right = 25;


            DevExpress.LookAndFeel.LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
        }

        /// <summary>
        /// Runs once the form exists. It binds the filter panel, sets the title, shows the login
        /// panel through Logout and builds the top menu; the main content stays hidden until Login
        /// runs.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // FilterManager places filter controls into panelFilters. A failure here ends the
                // application, since no report could show its filters.
                FilterManager.FilterPanelControl = panelFilters;
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
                Application.Exit();
            }
            catch (Exception exc)
            {
                iKsorisException exc1 = new iKsorisException("Błąd podczas ładowania filtrów", exc.Message, exc, new iKsorisException.ExeptionTranslationInfo { UserMessageTranslated = "{blad_podczas_ladowania_filtrow}".Translate("Błąd podczas ładowania filtrów") });
                exc1.log();
                exc1.Show(this);
                Application.Exit();
            }

            // Title example: assembly version 2.3.45 gives "iKSORIS-Raporty 2.3.45", followed by
            // the database version text, database name and licence holder. The Polish string built
            // with String.Format is the fallback passed to Translate, and the same values are
            // passed again as arguments for the translated pattern.
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            string tytul = String.Format("iKSORIS-Raporty {0}.{1}.{2}      ({3} {4} / {5}) - {6} {7}",
                 v.Major, v.Minor, v.Build, "{wersja_bazy}".Translate("wersja bazy"), WersjaBazy.AktualnaWersja.Text, Config.DB_Database, "{licencja_dla}".Translate("licencja dla"), DaneFirmy.Aktualne.Firma.LicencjaDla);
            this.Text = "{iksoris_raporty_wersja_bazy_licencja_dla}".Translate(tytul, v.Major, v.Minor, v.Build, WersjaBazy.AktualnaWersja.Text, Config.DB_Database, DaneFirmy.Aktualne.Firma.LicencjaDla);
            // Logout shows the login panel. No report is set yet, so the AktualnyRaport setter has
            // nothing to save here.
            Logout();
            LoadFromXML(_MenuSettings);
            // The right margin is set again after the menu is built, and the look-and-feel change
            // is forced once more so controls repaint with it.
            DevExpress.Skins.BarSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel)[DevExpress.Skins.BarSkins.SkinPopupMenuLinkSelected].ContentMargins.Right = 25;
            DevExpress.LookAndFeel.LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
        }
        /// <summary>
        /// Ends the session and places a fresh login panel over the form. FormClosing also runs
        /// this method.
        /// </summary>
        private void Logout()
        {
            // Assigning null runs the AktualnyRaport setter, which saves the open report's
            // last-used filters and may offer to save template changes. This must happen while the
            // employee is still logged in, before the logout further down.
            AktualnyRaport = null;
            bar1.Visible = false;

            // Utworzenie i dodanie LIPnela
            AlraRel.iKSORIS.Common.LoginPanel2 newLogin = new AlraRel.iKSORIS.Common.LoginPanel2();
            // Login finds the panel by this name, so the two must match. Each Logout adds a new
            // panel, and Login removes it and unhooks its event.
            newLogin.Name = "loginScreen";
            newLogin.Dock = DockStyle.Fill;
            newLogin.OnLoginEvent += new AlraRel.iKSORIS.Common.LoginPanel2.OnLoginDelegate(Login);


            panelMain.Hide();
            // Pressing Enter anywhere on the form triggers the login panel's button.
            this.AcceptButton = newLogin.AcceptButton;

            Controls.Add(newLogin);

            // Logout is attempted only for an employee still marked as logged in. Errors are
            // logged and shown, but the login panel has already been added.
            if (Pracownik.Zalogowany != null)
            {
                if (Pracownik.Zalogowany.IsZalogowany)
                {
                    try
                    {
                        Pracownik.Zalogowany.Logout();
                    }
                    catch (iKsorisException exc)
                    {
                        exc.log();
                        exc.Show(this);
                    }
                }
            }
        }

        /// <summary>
        /// Called through the login panel's OnLoginEvent once the login succeeds; it swaps the
        /// login panel for the main content and loads everything that depends on the logged-in
        /// employee.
        /// </summary>
        private void Login()
        {
            AlraRel.iKSORIS.Common.LoginPanel2 login = (AlraRel.iKSORIS.Common.LoginPanel2)Controls["loginScreen"];
            Controls.RemoveByKey("loginScreen");
            // Unhooking removes the discarded panel's reference to this form's method, so the
            // panel no longer calls back into the form.
            login.OnLoginEvent -= Login;

            panelMain.Show();
            bar1.Visible = true;
            // Clears the default button that was set for the login panel.
            AcceptButton = null;

            // These three steps read Pracownik.Zalogowany for permissions and template ownership,
            // so they must follow login. RefreshRaporty rebuilds the accordion,
            // WczytajSzablony(true) reloads templates and binds the grid, and OdswiezUprawnienia
            // enables the top-menu items that LoadFromXML built.
            RefreshRaporty();
            WczytajSzablony(true);
            OdswiezUprawnienia();

            xtraTabControl1.SelectedTabPage = tpSzablony;

            // Unread messages are counted only on databases that pass the version check.
            // RefreshKomunikaty returns 0 on error, which also skips the prompt.
            if (WersjaBazy.CheckMinimumVersion(74))
            {
                int iloscKomunikatow = RefreshKomunikaty();
                if (iloscKomunikatow > 0)
                {
                    DialogResult dr = XtraMessageBox.Show(this, $"{"{masz}".Translate("Masz")} {iloscKomunikatow} {"{_nieprzeczytanych_komunikatow_czy_chcesz_je_odczytac_teraz}".Translate("nieprzeczytanych komunikatów. Czy chcesz je odczytać teraz?")}", "{nieprzeczytane_komunikaty}".Translate("Nieprzeczytane komunikaty"), MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
                    {
                        using (WiadomosciWewnetrzneForm form = new WiadomosciWewnetrzneForm())
                        {
                            form.ShowDialog(this);
                        }
                        // Recounts after the dialog closes, so the status bar reflects messages
                        // read in it.
                        RefreshKomunikaty();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the messages dialog from the status bar, then recounts.
        /// </summary>
        private void labelKomunikaty_Click(object sender, EventArgs e)
        {
            using (WiadomosciWewnetrzneForm form = new WiadomosciWewnetrzneForm())
            {
                form.ShowDialog(this);
            }
            RefreshKomunikaty();
        }
        /// <summary>
        /// Counts unread internal messages for the logged-in employee and shows the status bar only
        /// when there are any. Example: 3 unread gives "Masz 3 nieprzeczytanych komunikatów" in
        /// yellow with the bar visible, while 0 turns the text green and hides the bar. On an
        /// iKsorisException it only logs and returns 0, leaving the label as it was.
        /// </summary>
        private int RefreshKomunikaty()
        {
            try
            {
                int iloscKomentarzy = WiadomoscWewnetrznaAdresat.IloscNieprzeczytanychDlaPracownika();
                labelKomunikaty.Text = $"{"{masz}".Translate("Masz")} {iloscKomentarzy} {"{nieprzeczytanych_komunikatow}".Translate("nieprzeczytanych komunikatów")}";
                if (iloscKomentarzy > 0)
                {
                    labelKomunikaty.ForeColor = Color.Yellow;

                    panelStatusBar.Visible = true;
                }
                else
                {
                    labelKomunikaty.ForeColor = Color.Green;

                    panelStatusBar.Visible = false;
                }
                return iloscKomentarzy;
            }
            catch (iKsorisException exc)
            {
                exc.log();
                return 0;
            }
        }



        #endregion
        #region WczytywanieRaportow
        /// <summary>
        /// Rebuilds the left accordion from the database: the templates element first, then one
        /// group element per available report group, each holding its reports. Reports are attached
        /// to groups by IdGrupy. A report whose group is not returned, or whose group is not
        /// available, gets no element.
        /// </summary>
        private void RefreshRaporty()
        {
            try
            {
                // czyszczenie raportów
                Raport.ClearRaporty();

                List<RaportGrupa> Grupy = RaportGrupa.GetData();                                            // pobieranie grup raportów z bazy danych
                List<Raport> Raporty = Raport.GetRaporty();                                                   // pobieranie raportów z bazy danych

                // Clearing also removes accElementSzablony, so it is added back as the first
                // element.
                accordionControl1.Elements.Clear();
                accordionControl1.Elements.Add(accElementSzablony);

                foreach (var RaportGrupa in Grupy)
                {
                    // Reports are attached to their group here by matching IdGrupy with the
                    // group's Id.
                    RaportGrupa.Raporty.AddRange(Raporty.Where(r => r.IdGrupy == RaportGrupa.Id));




                    DevExpress.XtraBars.Navigation.AccordionControlElement raportyEl = new DevExpress.XtraBars.Navigation.AccordionControlElement(DevExpress.XtraBars.Navigation.ElementStyle.Group);

                    raportyEl.Text = RaportGrupa.Nazwa;
                    raportyEl.Hint = RaportGrupa.Opis;
                    raportyEl.SuperTip = new DevExpress.Utils.SuperToolTip();
                    raportyEl.SuperTip.AllowHtmlText = DefaultBoolean.True;
                    raportyEl.SuperTip.Items.Add(RaportGrupa.Nazwa);
                    // The second tooltip line prefers the HTML description and falls back to plain
                    // Opis when OpisHTML is null or empty.
                    raportyEl.SuperTip.Items.Add(string.IsNullOrEmpty(RaportGrupa.OpisHTML) ? RaportGrupa.Opis : RaportGrupa.OpisHTML);
                    // The group element is built in every case, but it is added, together with its
                    // reports, only when the group is available.
                    if (RaportGrupa.isAvailable())
                    {
                        accordionControl1.Elements.Add(raportyEl);
                        foreach (var rapItem in RaportGrupa.Raporty)
                        {
                            DevExpress.XtraBars.Navigation.AccordionControlElement raportEl = new DevExpress.XtraBars.Navigation.AccordionControlElement(DevExpress.XtraBars.Navigation.ElementStyle.Item);
                            raportEl.Text = rapItem.Nazwa;
                            raportEl.Hint = rapItem.Nazwa;
                            raportEl.SuperTip = new DevExpress.Utils.SuperToolTip();
                            raportEl.SuperTip.AllowHtmlText = DefaultBoolean.True;
                            raportEl.SuperTip.Items.Add(rapItem.Nazwa);
                            raportEl.SuperTip.Items.Add(string.IsNullOrEmpty(rapItem.OpisHTML) ? rapItem.Opis : rapItem.OpisHTML);
                            // item_Click and WczytajSzablonZGrida read this report id back from
                            // Tag and cast it to int.
                            raportEl.Tag = rapItem.Id;

                            // Reports without permission stay listed but disabled, with an extra
                            // tooltip line, and they get no click handler.
                            if (rapItem.HasPermission())
                                raportEl.Click += item_Click;
                            else        //  else do wyłączenia raportów bez uprawnień
                            {
                                raportEl.Enabled = false;
                                raportEl.SuperTip.Items.Add("BRAK UPRAWNIEŃ");
                            }

                            raportyEl.Elements.Add(raportEl);
                        }
                    }

                }



            }
            catch (iKsorisException exc)
            {
                // Errors while loading the list are shown and logged; the accordion keeps whatever
                // was added before the failure.
                exc.Show(this);
                exc.log();
            }
        }

        /// <summary>
        /// Loads the report whose id is in the clicked element's Tag. Only report elements that
        /// RefreshRaporty built with permission have this handler.
        /// </summary>
        void item_Click(object sender, EventArgs e)
        {
            if ((sender as DevExpress.XtraBars.Navigation.AccordionControlElement).Tag != null)
                WczytajRaport((int)(sender as DevExpress.XtraBars.Navigation.AccordionControlElement).Tag);
        }

        /// <summary>
        /// Loads the report whose id is held in the Tag of a navigation-bar link's item, in the
        /// same way as item_Click.
        /// </summary>
        private void RaportItem_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (e.Link.Item.Tag != null)
                WczytajRaport((int)e.Link.Item.Tag);
        }
        #endregion
        #region Uprawnienia

        /// <summary>
        /// Enables or disables each top-menu item by the operation name that LoadFromXML stored in
        /// its Tag. Items without a Tag, such as drop-downs or headers with no Operacja, keep their
        /// current state.
        /// </summary>
        private void OdswiezUprawnienia()
        {
            foreach (BarItem item in barManager1.Items)
            {
                if (item.Tag != null)
                {
                    item.Enabled = AkcjaDostepna(item.Tag as string);
                }
            }

            // Saving default filters depends on its own permission and is reset on every call.
            barButtonZapiszDomyslneFiltry.Enabled = Pracownik.Zalogowany.HasUprawnienie("index", "zapis_domyslnych_filtrow");
        }

        /// <summary>
        /// Maps an Operacja name to its availability check. An unknown or null name returns false,
        /// so OdswiezUprawnienia disables that item.
        /// </summary>
        private bool AkcjaDostepna(string nazwaOperacji)
        {
            switch (nazwaOperacji)
            {
                case "ZmianaHasla":
                    return AkcjaZmianaHaslaDostepna();
                case "Pomoc":
                    return AkcjaPomocDostepna();
                case "Komunikaty":
                    return AkcjaKomunikatyDostepne();
                case "OProgramie":
                    return AkcjaOProgramieDostepna();
                case "Wyloguj":
                    return AkcjaWylogujDostepna();
                case "Wyjdz":
                    return AkcjaWyjdzDostepna();
                case "DokumentyPrzeglad":
                    return AkcjaDokumentyPrzegladDostepna();
                case "Ustawienia":
                    return AkcjaUstawieniaDostepna();

                default:
                    return false;
            }
        }
        #endregion
        #region Sterowanie elementami

        // sterowanie elementami panelRight (FiltryPanel, OptionsPanel)
        public Raport AktualnyRaport
        {
            get
            {
                return _AktualnyRaport;
            }

            // Switching reports follows a fixed order. While _AktualnyRaport still holds the old
            // report, FilterManager still shows that report's filters, so they are saved as its
            // last-used filters and any changed template can be saved. Only then is the new report
            // stored, the template cleared and the panels and tab updated.
            set
            {
                AlraRel.Tools.Testing.TestTimer.Start();
                if (_AktualnyRaport != null)
                {
                    // aktualizacja ostatnio używanych filtrów jeśli wybrano inny raport
                    try
                    {
                        // AktualnyRaport still returns the previous report here, because the field
                        // is assigned further down.
                        AktualnyRaport.OstatnieFiltry.WlaczoneFiltry = FilterManager.CurrentFiltersNames;
                        AktualnyRaport.OstatnieFiltry.Save();
                    }
                    catch (iKsorisException exc)
                    {
                        // For SQL errors the shown message is replaced with a fixed Polish text;
                        // other errors keep their own message.
                        if (exc.Typ == iKsorisException.iKsorisExceptionType.SQL) exc.UserMessage = "Błąd podczas aktualizacji filtrów w bazie";
                        exc.Show(this);
                        exc.log();
                    }
                    // aktualizacja ustawień obecnego szablonu
                    if (AktualnySzablon != null && AktualnySzablon.HasChanged(FilterManager.CurrentFiltersNames, FilterManager.GetFilterData().JSONSettings) && AktualnySzablon.IdPracownika == Pracownik.Zalogowany.Id)
                    {
                        // The prompt appears only for a template owned by the logged-in employee
                        // whose filter names or JSON settings differ from the current ones, as
                        // HasChanged judges them.
                        if (XtraMessageBox.Show(this, "{czy_chcesz_zapisac_ustawienia}".Translate("Czy chcesz zapisać ustawienia") + " " + AktualnySzablon.Nazwa, "{pytania}".Translate("Pytania"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            try
                            {
                                AktualnySzablon.UstawieniaFiltrowJSON = FilterManager.GetFilterData().JSONSettings;
                                AktualnySzablon.WlaczoneFiltry = FilterManager.CurrentFiltersNames;
                                AktualnySzablon.Save();
                            }
                            catch (iKsorisException exc)
                            {
                                if (exc.Typ == iKsorisException.iKsorisExceptionType.SQL) exc.UserMessage = "Błąd podczas aktualizacji ustawień w bazie";
                                exc.Show(this);
                                exc.log();
                            }
                        }
                    }
                }

                _AktualnyRaport = value;
                // The field is cleared before the property is set to null, so the AktualnySzablon
                // setter sees no template and does not prompt again. It then disables the template
                // buttons and resets the title label.
                _AktualneUstawienia = null;
                AktualnySzablon = null;



                if (_AktualnyRaport != null)
                {
                    panelReportInfo.Visible = true;
                    this.labelNazwaRaportu.Text = AktualnyRaport.Nazwa;
                    this.panelOptions.Enabled = true;
                    // Rebuilds the Wczytaj submenu with the templates of the new report, using the
                    // cached list.
                    WczytajSzablony();
                    // The chart button follows the report's own chart availability;
                    // btnWykres_Click checks the same condition again.
                    btnWykres.Enabled = _AktualnyRaport.WykresCzyDostepny();
                }
                else
                {
                    this.panelReportInfo.Visible = false;
                    this.panelOptions.Enabled = false;

                }

                // With a report selected the filter page is shown; with none, the templates grid
                // is shown.
                if (_AktualnyRaport != null)
                {
                    this.xtraTabControl1.SelectedTabPage = tpRaport;
                }
                else
                {
                    this.xtraTabControl1.SelectedTabPage = tpSzablony;
                }


            }
        }
        #endregion

        #region SterowanieSzablonami

        /// <summary>
        /// Current template of the current report. Its setter offers to save unsaved changes of the
        /// outgoing template, then applies the incoming one to FilterManager and sets the template
        /// buttons and title. Assigning a non-null template expects AktualnyRaport to be set, since
        /// the title uses its name; the callers in this file assign templates only after a report
        /// is loaded.
        /// </summary>
        public SzablonRaportu AktualnySzablon
        {
            get
            {
                return _AktualneUstawienia;
            }

            set
            {
                // Same save condition as in the AktualnyRaport setter: an existing template, owned
                // by the logged-in employee, with changed filters.
                if (AktualnySzablon != null && AktualnySzablon.HasChanged(FilterManager.CurrentFiltersNames, FilterManager.GetFilterData().JSONSettings) && AktualnySzablon.IdPracownika == Pracownik.Zalogowany.Id)
                {
                    if (DevExpress.XtraEditors.XtraMessageBox.Show(this, "{czy_chcesz_zapisac_ustawienia}".Translate("Czy chcesz zapisać ustawienia") + " " + AktualnySzablon.Nazwa, "Pytania", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            AktualnySzablon.UstawieniaFiltrowJSON = FilterManager.GetFilterData().JSONSettings;
                            AktualnySzablon.WlaczoneFiltry = FilterManager.CurrentFiltersNames;
                            AktualnySzablon.Save();
                        }
                        catch (iKsorisException exc)
                        {
                            if (exc.Typ == iKsorisException.iKsorisExceptionType.SQL) exc.UserMessage = "Błąd podczas aktualizacji ustawień w bazie";
                            exc.Show(this);
                            exc.log();
                        }
                    }
                }

                _AktualneUstawienia = value;
                // With no template, the save, delete and edit items are disabled and the title
                // falls back to the bare report name.
                if (AktualnySzablon == null)
                {
                    bbiSzablonZapisz.Enabled = false;
                    bbiSzablonUsuń.Enabled = false;
                    bbiSzablonEdytuj.Enabled = false;
                    if (AktualnyRaport != null)
                    {
                        labelNazwaRaportu.Text = AktualnyRaport.Nazwa;
                    }

                }
                else
                {
                    // Save, delete and edit work only on templates the logged-in employee owns.
                    // Templates of others can be loaded but not changed.
                    bbiSzablonZapisz.Enabled = AktualnySzablon.IdPracownika == Pracownik.Zalogowany.Id;
                    bbiSzablonUsuń.Enabled = AktualnySzablon.IdPracownika == Pracownik.Zalogowany.Id;
                    bbiSzablonEdytuj.Enabled = AktualnySzablon.IdPracownika == Pracownik.Zalogowany.Id;
                    // Title example: report "Report A" with template "Monthly" shows "Report A -
                    // Monthly".
                    this.labelNazwaRaportu.Text = AktualnyRaport.Nazwa + " - " + AktualnySzablon.Nazwa;

                    try
                    {
                        // The template's enabled filter names, then its stored JSON values,
                        // replace the current filter state.
                        FilterManager.UpdateFiltersVisibility(AktualnySzablon.WlaczoneFiltry);
                        FilterManager.UpdateValuesJSON(AktualnySzablon.UstawieniaFiltrowJSON);
                    }
                    catch (Exception exc)
                    {
                        // When the stored settings cannot be applied, the field is cleared first.
                        // The recursive assignment of null then skips the save prompt and only
                        // resets the buttons and label, so the failed template does not remain
                        // current.
                        _AktualneUstawienia = null;
                        AktualnySzablon = null;
                        var iexc = new iKsorisException("Błąd w zapisanych ustawieniach", exc.Message);
                        iexc.log();
                        iexc.Show(this);
                    }
                }
            }
        }

        #endregion
        #region reszta

        /// <summary>
        /// Loads a report by id and shows its filters. Assigning AktualnyRaport runs the setter,
        /// which saves the outgoing report's state while FilterManager still holds it. Only
        /// afterwards are the filters replaced with the new report's available ones, showing those
        /// last enabled for it. Errors are logged and shown; if GetById throws, the previous report
        /// stays current.
        /// </summary>
        void WczytajRaport(int idRaportu)
        {
            try
            {
                AktualnyRaport = Raport.GetById(idRaportu);
                AktualnyRaport.Reset();
                FilterManager.UpdateFilters(AktualnyRaport.getDostepneFiltry(), AktualnyRaport.OstatnieFiltry.WlaczoneFiltry);
            }
            catch (iKsorisException iexc)
            {
                iexc.log();
                iexc.Show(this);
            }
            catch (Exception exc)
            {
                var iexc = new iKsorisException("Błąd podczas ładowania raportu", "Błąd podczas ładowania raportu", exc);
                iexc.log();
                iexc.Show(this);
            }
        }

        #endregion
        #region AKCJE

        private void AkcjaZmianaHasla()
        {
            using (ZmianaHaslaForm form = new ZmianaHaslaForm())
                form.ShowDialog(this);
        }

        /// <summary>
        /// Password change is offered only with the opcje/zmiana-hasla permission and when the
        /// employee's authorisation type has a password policy.
        /// </summary>
        private bool AkcjaZmianaHaslaDostepna()
        {
            return Pracownik.Zalogowany.HasUprawnienie("opcje", "zmiana-hasla") && Pracownik.Zalogowany.Autoryzacja.Typ.PolitykaHasel;
        }

        private void AkcjaPomoc()
        {
            try
            {
                // Process.Start resolves the executable from the bare file name. If it cannot
                // start, the exception text is shown in a plain message box.
                System.Diagnostics.Process.Start("pomoc.exe");
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
            }
        }

        private bool AkcjaPomocDostepna()
        {
            return true;
        }

        private void AkcjaOProgramie()
        {
            try
            {
                using (OProgramie form = new OProgramie())
                    form.ShowDialog(this);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The about, logout, exit, messages and settings items are always available; only password
        /// change and document browsing depend on permissions.
        /// </summary>
        private bool AkcjaOProgramieDostepna()
        {
            return true;
        }

        /// <summary>
        /// Goes through Logout, which also saves the open report's filters before the session ends.
        /// </summary>
        private void AkcjaWyloguj()
        {
            Logout();
        }

        private bool AkcjaWylogujDostepna()
        {
            return true;
        }

        /// <summary>
        /// Close raises FormClosing, whose handler runs Logout.
        /// </summary>
        private void AkcjaWyjdz()
        {
            Close();
        }

        private bool AkcjaWyjdzDostepna()
        {
            return true;
        }

        /// <summary>
        /// Opens the documents browser modally. Errors other than iKsorisException are wrapped in
        /// one, so they are logged and shown the same way.
        /// </summary>
        private void AkcjaDokumentyPrzeglad()
        {
            try
            {
                using (DokumentyPrzegladForm2 formaDokumentyP = new DokumentyPrzegladForm2())
                    formaDokumentyP.ShowDialog(this);
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
            catch (Exception exc)
            {
                iKsorisException iexc = new iKsorisException("Błąd w oknie przeglądu dokumentów", "Błąd w oknie przeglądu dokumentów", exc);
                iexc.log();
                iexc.Show(this);
            }
        }

        /// <summary>
        /// Requires the dokumenty/index permission.
        /// </summary>
        private bool AkcjaDokumentyPrzegladDostepna()
        {
            return Pracownik.Zalogowany.HasUprawnienie("dokumenty", "index");
        }

        /// <summary>
        /// After the messages dialog closes, the unread count and status bar are refreshed.
        /// </summary>
        private void AkcjaKomunikaty()
        {
            using (WiadomosciWewnetrzneForm formaKomunikaty = new WiadomosciWewnetrzneForm())
                formaKomunikaty.ShowDialog(this);
            AkcjaOdswiezKomunikaty();
        }

        private bool AkcjaKomunikatyDostepne()
        {
            return true;
        }

        /// <summary>
        /// Performs the same count and status-bar update as RefreshKomunikaty; it is used after the
        /// messages dialog is opened from the top menu.
        /// </summary>
        private int AkcjaOdswiezKomunikaty()
        {
            try
            {
                int iloscKomentarzy = WiadomoscWewnetrznaAdresat.IloscNieprzeczytanychDlaPracownika();
                labelKomunikaty.Text = $"{"{masz}".Translate("Masz")} {iloscKomentarzy} {"{nieprzeczytanych_komunikatow}".Translate("nieprzeczytanych komunikatów")}";
                if (iloscKomentarzy > 0)
                {
                    labelKomunikaty.ForeColor = Color.Yellow;

                    panelStatusBar.Visible = true;
                }
                else
                {
                    labelKomunikaty.ForeColor = Color.Green;

                    panelStatusBar.Visible = false;
                }
                return iloscKomentarzy;
            }
            catch (iKsorisException exc)
            {
                exc.log();
                return 0;
            }
        }





        public void AkcjaUstawienia()
        {
            using (UstawieniaProgramuForm formaUstawienia = new UstawieniaProgramuForm())
                formaUstawienia.ShowDialog(this);
        }

        public bool AkcjaUstawieniaDostepna()
        {
            return true;
        }


        #endregion
        /// <summary>
        /// Builds the top bar from a Menu element. Existing links and items are cleared first, so
        /// it can run again with other settings. Each top-level Pozycja with an Etykieta becomes a
        /// large button. One with child elements becomes a drop-down whose popup PopulateSubMenu
        /// fills, and one with Operacja gets the operation name in Tag for newItem_ItemClick and
        /// OdswiezUprawnienia.
        /// </summary>
        private void LoadFromXML(XElement settings)
        {
            // ForceInitialize completes the manager's setup before its items are cleared and
            // recreated.
            barManager1.ForceInitialize();
            bar1.BeginUpdate();
            bar1.ItemLinks.Clear();
            barManager1.Items.Clear();
            bar1.EndUpdate();

            int rozmiaryIkon = 1;
            // RozmiarIkon picks the popup draw mode: 1 gives large images with text, 2 small
            // images with text, 3 text only. A missing attribute counts as 1. A value that does
            // not parse becomes 0 and, like any other unlisted value, matches no case, leaving the
            // popup's default mode.
            int.TryParse(settings.Attribute("RozmiarIkon") != null ? settings.Attribute("RozmiarIkon").Value : "1", out rozmiaryIkon);
            foreach (XElement element in settings.Elements("Pozycja").Where<XElement>(p => p.Attribute("Etykieta") != null))
            {
                DevExpress.XtraBars.BarLargeButtonItem newItem = new BarLargeButtonItem(barManager1, element.Attribute("Etykieta").Value);
                // A glyph is set only when Ikona names an existing Ikony24x24 resource; otherwise
                // the button gets no image.
                if (element.Attribute("Ikona") != null && Ikony24x24.ResourceManager.GetObject(element.Attribute("Ikona").Value) != null)
                {
                    newItem.Glyph = Ikony24x24.ResourceManager.GetObject(element.Attribute("Ikona").Value) as Image;
                    newItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                }
                // Descendants counts every nested element, so any child Pozycja makes this a
                // drop-down, even one without Etykieta that PopulateSubMenu later skips.
                if (element.Descendants().Count() > 0)
                {
                    newItem.ActAsDropDown = true;
                    newItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
                    PopupMenu newMenu = new PopupMenu(barManager1);
                    switch (rozmiaryIkon)
                    {
                        case 1:
                            newMenu.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.LargeImagesText;
                            break;
                        case 2:
                            newMenu.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.SmallImagesText;
                            break;
                        case 3:
                            newMenu.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.TextOnly;
                            break;
                    }
                    PopulateSubMenu(newMenu, settings, element);
                    newItem.DropDownControl = newMenu;
                }
                if (element.Attribute("Operacja") != null)
                {
                    newItem.Tag = element.Attribute("Operacja").Value;
                    newItem.ItemClick += new ItemClickEventHandler(newItem_ItemClick);
                }

                // Items are added in document order, so the XML order is the bar order.
                bar1.AddItem(newItem);
            }
        }

        /// <summary>
        /// Recursively adds the Pozycja children of element to menu, which is either the top-level
        /// PopupMenu or a BarSubItem; children without Etykieta are skipped. A child with nested
        /// elements becomes a BarSubItem filled by recursion, a leaf without Operacja becomes a
        /// header, and a leaf with Operacja becomes a button with the operation in Tag. In the
        /// default XML, "Program" yields password change, messages, logout and exit, with a
        /// separator before logout.
        /// </summary>
        private void PopulateSubMenu(object menu, XElement settings, XElement element)
        {
            BarItem newItem;
            int rozmiaryIkon = 1;
            // The size attribute is read again on each recursion, with the same default of 1.
            int.TryParse(settings.Attribute("RozmiarIkon") != null ? settings.Attribute("RozmiarIkon").Value : "1", out rozmiaryIkon);
            foreach (XElement pozycja in element.Elements("Pozycja").Where<XElement>(p => p.Attribute("Etykieta") != null))
            {
                if (pozycja.Descendants().Count() > 0)
                {
                    newItem = new BarSubItem(barManager1, pozycja.Attribute("Etykieta").Value);
                    switch (rozmiaryIkon)
                    {
                        case 1:
                            (newItem as BarSubItem).MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.LargeImagesText;
                            break;
                        case 2:
                            (newItem as BarSubItem).MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.SmallImagesText;
                            break;
                        case 3:
                            (newItem as BarSubItem).MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.TextOnly;
                            break;
                    }
                    PopulateSubMenu(newItem as BarSubItem, settings, pozycja);
                }
                else
                {
                    if (pozycja.Attribute("Operacja") == null)
                    {
                        // The header is created without a manager and then attached to
                        // barManager1, like the other items built here.
                        newItem = new BarHeaderItem();
                        newItem.Manager = barManager1;
                        newItem.Caption = pozycja.Attribute("Etykieta").Value;
                    }
                    else
                    {
                        newItem = new BarButtonItem(barManager1, pozycja.Attribute("Etykieta").Value);
                        newItem.Tag = pozycja.Attribute("Operacja").Value;
                        newItem.ItemClick += newItem_ItemClick;
                    }
                }
                // Opis becomes the item's description text.
                if (pozycja.Attribute("Opis") != null)
                {
                    newItem.Description = pozycja.Attribute("Opis").Value;
                }
                if (pozycja.Attribute("Ikona") != null && Ikony24x24.ResourceManager.GetObject(pozycja.Attribute("Ikona").Value) != null)
                {
                    newItem.Glyph = Ikony24x24.ResourceManager.GetObject(pozycja.Attribute("Ikona").Value) as Image;
                    newItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                }
                // Only a PopupMenu or a BarSubItem receives the item; any other menu object adds
                // nothing.
                if (menu is PopupMenu)
                {
                    (menu as PopupMenu).AddItem(newItem);
                }
                else
                {
                    if (menu is BarSubItem)
                    { (menu as BarSubItem).AddItem(newItem); }
                }
                // BeginGroup is set on the item's first link, which exists only after the AddItem
                // above, so this step must follow it.
                if (pozycja.Attribute("NowaGrupa") != null && pozycja.Attribute("NowaGrupa").Value == "1")
                {
                    newItem.Links[0].BeginGroup = true;
                }
            }
        }

        /// <summary>
        /// Runs the action named by the clicked item's Tag. Items without Tag, and unknown names,
        /// do nothing.
        /// </summary>
        private void newItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item.Tag == null) return;
            switch (e.Item.Tag as string)
            {
                case "ZmianaHasla":
                    AkcjaZmianaHasla();
                    return;
                case "Pomoc":
                    AkcjaPomoc();
                    return;
                case "OProgramie":
                    AkcjaOProgramie();
                    return;

                case "Komunikaty":
                    AkcjaKomunikaty();
                    break;

                case "Wyloguj":
                    AkcjaWyloguj();
                    break;
                case "Wyjdz":
                    AkcjaWyjdz();
                    break;
                case "DokumentyPrzeglad":
                    AkcjaDokumentyPrzeglad();
                    break;
                case "Ustawienia":
                    AkcjaUstawienia();
                    break;

                default:
                    break;
            }
        }

        #region WczytywanieWidokow
        /// <summary>
        /// Generates the report for the current filters and opens it in the preview dialog, which
        /// also receives the Raport object itself.
        /// </summary>
        private void btnPodglad_Click(object sender, EventArgs e)
        {
            if (AktualnyRaport == null)
                return;

            try
            {
                var webReport = AktualnyRaport.Generate();

                using (RaportPodgladForm form = new RaportPodgladForm())
                {
                    form.RaportXR = webReport;
                    form.Raport = AktualnyRaport;
                    form.ShowDialog(this);
                }
            }
            catch (iKsorisException iex)
            {
                iex.Show(this);
                // For one fixed login name, the developer message is shown as well when it has
                // text.
                if (Pracownik.Zalogowany.Login == "alrarel" && !string.IsNullOrEmpty(iex.DeveloperMessage))
                    XtraMessageBox.Show(iex.DeveloperMessage);
                iex.log();
            }
            catch (Exception ex)
            {
                var iex = new iKsorisException("Błąd podczas generowania raportu", "Błąd podczas generowania raportu - " + ex.Message, ex);
                iex.Show(this);
                iex.log();
            }
        }

        /// <summary>
        /// Export work is in Eksport, which finishes asynchronously in
        /// PrintingSystem_AfterBuildPages.
        /// </summary>
        private void btnEksportuj_Click(object sender, EventArgs e)
        {

            Eksport();
        }


        /// <summary>
        /// The chart check here repeats the one that sets btnWykres.Enabled in the AktualnyRaport
        /// setter.
        /// </summary>
        private void btnWykres_Click(object sender, EventArgs e)
        {
            if (AktualnyRaport == null)
                return;

            if (!AktualnyRaport.WykresCzyDostepny())
                return;

            try
            {
                Wykres wykresXR = AktualnyRaport.WykresGenerate();

                using (WykresForm form = new WykresForm())
                {
                    form.Wykres = wykresXR;
                    form.ShowDialog(this);
                }
            }
            catch (iKsorisException iex)
            {
                iex.Show(this);
                // For the same fixed login, SQL-type errors also show the developer message.
                if (Pracownik.Zalogowany.Login == "alrarel" && iex.Typ == iKsorisException.iKsorisExceptionType.SQL)
                    XtraMessageBox.Show(iex.DeveloperMessage);
                iex.log();
            }
            catch (Exception ex)
            {
                var iex = new iKsorisException("Błąd podczas generowania wykresu", "Błąd podczas generowania wykresu- " + ex.Message, ex);
                iex.Show(this);
                iex.log();
            }
        }

        /// <summary>
        /// The button is disabled and its caption changed while the report is fetched. Refresh
        /// repaints the form so the user sees this before the blocking call. The caption is
        /// restored when the call ends.
        /// </summary>
        private void DrukujNaInna()
        {
            try
            {
                btnDrukujInna.Enabled = false;
                btnDrukujInna.Text = "{^pobieranie}".Translate("POBIERANIE");
                Refresh();
                var webReport = AktualnyRaport.Generate();

                btnDrukujInna.Text = "{^generowanie}".Translate("GENEROWANIE");
                Refresh();

                // PrintDialogRunner.Instance is a static setting, so from here on every print
                // dialog opened through it in this process uses the standard system dialog.
                DevExpress.XtraPrinting.Preview.PrintDialogRunner.Instance = new DevExpress.XtraPrinting.Preview.SystemPrintDialogRunner();
                webReport.PrintDialog();

                btnDrukujInna.Enabled = true;
                btnDrukujInna.Text = "{drukuj_na_inna}".Translate("Drukuj na inną");
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
            catch (Exception ex)
            {
                var iex = new iKsorisException("Błąd podczas generowania raportu", "Błąd podczas generowania raportu - " + ex.Message, ex);
                iex.log();
                iex.Show(this);
            }
            finally
            {
                // The finally block restores the button after success and after either kind of
                // caught error.
                btnDrukujInna.Enabled = true;
                btnDrukujInna.Text = "{drukuj_na_inna}".Translate("Drukuj na inną");
            }

        }
        /// <summary>
        /// Follows the same flow as DrukujNaInna, but Print sends the report to the default printer
        /// without asking.
        /// </summary>
        private void DrukujNaDomyslna()
        {
            try
            {
                btnDrukujDomyslna.Enabled = false;
                btnDrukujDomyslna.Text = "{^pobieranie}".Translate("POBIERANIE");
                Refresh();

                var webReport = AktualnyRaport.Generate();
                btnDrukujDomyslna.Text = "{^generowanie}".Translate("GENEROWANIE");
                Refresh();

                webReport.Print();

                btnDrukujDomyslna.Enabled = true;
                btnDrukujDomyslna.Text = "{drukuj_na_domyslna}".Translate("Drukuj na domyślną");
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);

            }
            catch (Exception ex)
            {
                var iex = new iKsorisException("Błąd podczas generowania raportu", "Błąd podczas generowania raportu - " + ex.Message, ex);
                iex.log();
                iex.Show(this);
            }
            finally
            {
                btnDrukujDomyslna.Enabled = true;
                btnDrukujDomyslna.Text = "{drukuj_na_domyslna}".Translate("Drukuj na domyślną");
            }

        }


        /// <summary>
        /// The report is fetched synchronously. Building the pages and saving continue in
        /// PrintingSystem_AfterBuildPages, which re-enables the button; if fetching fails, the
        /// button is re-enabled here.
        /// </summary>
        private void Eksport()
        {
            try
            {
                    btnEksportuj.Enabled = false;
                btnEksportuj.Text = "{^pobieranie}".Translate("POBIERANIE");
                Refresh();
                var webReport = AktualnyRaport.Generate();                  // żmudna metoda jak się generuje raport
                // The handler must be attached before CreateDocument starts building pages, or the
                // completion would be missed. Each export attaches it to the new report's own
                // printing system.
                webReport.PrintingSystem.AfterBuildPages += PrintingSystem_AfterBuildPages;

                btnEksportuj.Text = "{^generowanie}".Translate("GENEROWANIE");
                Refresh();


                // Passing true builds the pages in the background, so this call returns before the
                // save dialog appears.
                webReport.CreateDocument(true);

            }
            catch (iKsorisException exc)
            {
                // Each catch restores the button itself, because AfterBuildPages will not run for
                // a document that was never built.
                btnEksportuj.Enabled = true;
                btnEksportuj.Text = "{zapisz}".Translate("Zapisz");
                exc.log();
                exc.Show(this);
            }
            catch (System.IO.IOException exc)
            {
                btnEksportuj.Enabled = true;
                btnEksportuj.Text = "{zapisz}".Translate("Zapisz");
                iKsorisException iex = new iKsorisException("Błąd zapisu pliku", exc.Message, exc);
                iex.log();
                iex.Show(this);
            }
            catch (Exception ex)
            {
                btnEksportuj.Enabled = true;
                btnEksportuj.Text = "{zapisz}".Translate("Zapisz");
                var iex = new iKsorisException("Błąd podczas generowania raportu", "Błąd podczas generowania raportu - " + ex.Message, ex);
                iex.log();
                iex.Show(this);
            }
        }
        #endregion
        /// <summary>
        /// This handler runs only after CreateDocument has finished building the pages. The export
        /// button, disabled in Eksport, is re-enabled here, and there only if fetching fails, so the
        /// user cannot start a second export while one is still being built.
        /// </summary>
        private void PrintingSystem_AfterBuildPages(object sender, EventArgs e)
        {
            try
            {

                // The sender is the printing system that finished building; all three exports go
                // through it.
                DevExpress.XtraPrinting.PrintingSystemBase os = sender as DevExpress.XtraPrinting.PrintingSystemBase;

                // The button is re-enabled before the save dialog, so it is usable again even if
                // the user cancels.
                btnEksportuj.Enabled = true;
                btnEksportuj.Text = "{zapisz}".Translate("Zapisz");
                Refresh();

                // Cancelling the dialog exports nothing.
                if (sfDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // FilterIndex is one-based and follows the order of sfDialog.Filter, so 3
                    // means .xlsx.
                    switch (sfDialog.FilterIndex)       // bo pdf to filtr 1 a xls 2
                    {
                        case 1:
                            // The file name's extension must match the chosen format; ToLower
                            // makes the comparison case-insensitive. For example, picking the
                            // first Excel entry (index 2) but naming the file report.xlsx throws,
                            // and nothing is written.
                            if (System.IO.Path.GetExtension(sfDialog.FileName).ToLower() != ".pdf") throw new iKsorisException("Nieprawidłowe rozszerzenie");
                            os.ExportToPdf(sfDialog.FileName);
                            break;
                        case 2:
                            if (System.IO.Path.GetExtension(sfDialog.FileName).ToLower() != ".xls") throw new iKsorisException("Nieprawidłowe rozszerzenie");
                            os.ExportToXls(sfDialog.FileName);
                            break;
                        case 3:
                            if (System.IO.Path.GetExtension(sfDialog.FileName).ToLower() != ".xlsx") throw new iKsorisException("Nieprawidłowe rozszerzenie");
                            os.ExportToXlsx(sfDialog.FileName);
                            break;
                        default:
                            throw new iKsorisException("Nieznany format pliku");
                    }


                }
            }
            catch (iKsorisException exc)
            {
                // Wrong extensions, file errors and access denial are all reported; the button is
                // already enabled, so the user can export again.
                exc.log();
                exc.Show(this);
            }
            catch (System.IO.IOException exc)
            {
                iKsorisException iex = new iKsorisException("Błąd zapisu pliku", exc.Message, exc);
                iex.log();
                iex.Show(this);
            }
            catch (UnauthorizedAccessException exc)
            {
                iKsorisException iex = new iKsorisException("Błąd zapisu pliku", exc.Message, exc);
                iex.log();
                iex.Show(this);
            }
        }
        #region XXXXXXXXXXXXXXXX
        /// <summary>
        /// With a report loaded, passes an empty JSON object to UpdateValuesJSON, so no stored
        /// values are supplied; errors are logged and shown.
        /// </summary>
        private void btnResetuj_Click(object sender, EventArgs e)
        {
            if (this.AktualnyRaport != null)
            {
                try
                {
                    FilterManager.UpdateValuesJSON(new Newtonsoft.Json.Linq.JObject());
                }
                catch (Exception exc)
                {
                    var iexc = new iKsorisException("Błąd w zapisanych ustawieniach", exc.Message);
                    iexc.log();
                    iexc.Show(this);
                }
            }
        }









        /// <summary>
        /// The item's Name is the filter name set in popupMenuFiltry_BeforePopup, so checking it
        /// shows that filter and unchecking hides it.
        /// </summary>
        void filterItem_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if ((e.Item as BarCheckItem).Checked)
                FilterManager.ShowFilter(e.Item.Name);
            else
                FilterManager.HideFilter(e.Item.Name);
        }

        /// <summary>
        /// Rebuilds the dynamic part of the filters menu on every opening, so it matches the
        /// current report and which filters are currently shown.
        /// </summary>
        private void popupMenuFiltry_BeforePopup(object sender, CancelEventArgs e)
        {
            // czyszczenie starych checkboxów i subitemów
            foreach (var link in popupMenuFiltry.ItemLinks.ToList())
            {
                // Only check items and group submenus added by earlier openings are removed; the
                // fixed buttons from the designer stay. ToList copies the links, so disposing them
                // does not change the collection being enumerated.
                if (link.Item is BarCheckItem || link.Item is BarSubItem)
                    link.Dispose();
            }

            // jeżeli jest załadowany raport to w opcji filtry zaznaczane są te filtry, które są używane
            if (_AktualnyRaport != null)
            {
                foreach (BaseFilter filter in FilterManager.AvailableFilters)
                {
                    BarCheckItem barItem = new BarCheckItem();
                    barItem.Name = filter.Name;
                    barItem.Caption = filter.Settings.DisplayName;
                    // Required and always-visible filters are listed but cannot be toggled from
                    // the menu.
                    barItem.Enabled = !filter.Settings.Required && !filter.Settings.AlwaysVisible;
                    // The check mark reflects whether the filter is among those currently shown.
                    barItem.Checked = FilterManager.CurrentFilters.Exists(f => f.Name == filter.Name);
                    barItem.CheckedChanged += new ItemClickEventHandler(filterItem_CheckedChanged);

                    if (String.IsNullOrEmpty(filter.Settings.Group))
                        popupMenuFiltry.AddItem(barItem);
                    else
                    {
                        // Filters of one group share a submenu, found by the group name kept in
                        // its Tag, and the first filter of a group creates it. Example: filters A
                        // and B in group "Daty" end up under one submenu captioned with
                        // GroupDisplayName.
                        BarItemLink Parent = popupMenuFiltry.ItemLinks.FirstOrDefault(il => il.Item != null && (string)il.Item.Tag == filter.Settings.Group);
                        if (Parent != null)
                        {
                            (Parent.Item as BarSubItem).AddItem(barItem);

                        }
                        else
                        {
                            BarSubItem barSubItem = new BarSubItem();
                            barSubItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                            barSubItem.Tag = filter.Settings.Group;
                            barSubItem.Caption = filter.Settings.GroupDisplayName;

                            popupMenuFiltry.AddItem(barSubItem);
                            barSubItem.AddItem(barItem);
                        }
                    }
                }
                if (popupMenuFiltry.ItemLinks.Count > 0)
                    popupMenuFiltry.ItemLinks.First().BeginGroup = true;
            }
        }

        /// <summary>
        /// Shows every available filter through FilterManager.
        /// </summary>
        private void barButtonWlaczWszystkieFiltry_ItemClick(object sender, ItemClickEventArgs e)
        {
            FilterManager.ShowAllFilters();
        }

        /// <summary>
        /// Hides the filters through FilterManager; which ones may stay is decided there.
        /// </summary>
        private void barButtonWylaczWszystkieFiltry_ItemClick(object sender, ItemClickEventArgs e)
        {
            FilterManager.HideAllFilters();
        }
        #endregion
        /// <summary>
        /// Behaves like btnResetuj_Click; the "Resetuj wartości" item calls it.
        /// </summary>
        private void ResetujWartosciFiltrow()
        {
            if (AktualnyRaport != null)
            {
                try
                {
                    FilterManager.UpdateValuesJSON(new Newtonsoft.Json.Linq.JObject());
                }
                catch (Exception exc)
                {
                    var iexc = new iKsorisException("Błąd w zapisanych ustawieniach", exc.Message);
                    iexc.log();
                    iexc.Show(this);
                }
            }
        }

        private void barButtonResetujWartosci_ItemClick(object sender, ItemClickEventArgs e)
        {
            ResetujWartosciFiltrow();
        }

        /// <summary>
        /// Applies AktualnyRaport.DomyslneFiltry as the visible filter set; errors are logged and
        /// shown.
        /// </summary>
        private void barButtonDomyslneFiltry_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AktualnyRaport != null)
            {
                try
                {
                    FilterManager.UpdateFiltersVisibility(AktualnyRaport.DomyslneFiltry);
                }
                catch (Exception exc)
                {
                    iKsorisException iexc = new iKsorisException("Błąd aktualizacji filtrów", exc.Message);
                    iexc.log();
                    iexc.Show(this);
                }
            }
        }

        /// <summary>
        /// Overwrites the current template with the current filter names and JSON settings. The
        /// menu item is enabled only for templates the employee owns.
        /// </summary>
        private void bbiSzablonZapisz_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AktualnySzablon != null)
            {
                try
                {
                    AktualnySzablon.UstawieniaFiltrowJSON = FilterManager.GetFilterData().JSONSettings;
                    AktualnySzablon.WlaczoneFiltry = FilterManager.CurrentFiltersNames;
                    AktualnySzablon.Save();
                }
                catch (iKsorisException exc)
                {
                    exc.Show(this);
                    exc.log();
                }
            }

        }

        /// <summary>
        /// Creates a new template for the current report, owned by the logged-in employee and
        /// prefilled with the current filters, and lets the dialog name and save it. AktualnyRaport
        /// must be set: the templates drop-down sits in panelOptions, which the AktualnyRaport
        /// setter enables only with a report loaded. The saved template is not made current.
        /// </summary>
        private void bbiSzablonZapiszJako_ItemClick(object sender, ItemClickEventArgs e)
        {
            var newSzablon = new SzablonRaportu();
            newSzablon.IdRaportu = AktualnyRaport.Id;
            newSzablon.IdPracownika = Pracownik.Zalogowany.Id;
            newSzablon.UstawieniaFiltrowJSON = FilterManager.GetFilterData().JSONSettings;
            newSzablon.WlaczoneFiltry = FilterManager.CurrentFiltersNames;
            using (SzablonRaportuForm newForm = new SzablonRaportuForm(newSzablon))
            {
                if (newForm.ShowDialog(this) == DialogResult.OK)
                {
                    WczytajSzablony(true);
                }
            }




        }

        /// <summary>
        /// Edits the current template in the dialog; an OK result reloads the template list and
        /// menus.
        /// </summary>
        private void bbiSzablonEdytuj_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AktualnySzablon != null)
            {
                using (SzablonRaportuForm newForm = new SzablonRaportuForm(AktualnySzablon))
                {
                    if (newForm.ShowDialog(this) == DialogResult.OK)
                    {
                        WczytajSzablony(true);
                    }
                }
            }
        }

        /// <summary>
        /// After confirmation, deletes the current template by id and reloads the templates.
        /// </summary>
        private void bbiSzablonUsuń_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (AktualnySzablon != null)
            {
                try
                {
                    if (XtraMessageBox.Show(this, "{czy_na_pewno_chcesz_usunac_szablon}".Translate("Czy na pewno chcesz usunąć szablon") + " :  " + AktualnySzablon.Nazwa + "?", "{powierdzenie}".Translate("Potwierdzenie"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        SzablonRaportu.Delete(AktualnySzablon.Id);
                        // The field is cleared before the property, so the setter does not offer
                        // to save the template just deleted.
                        _AktualneUstawienia = null;
                        AktualnySzablon = null;
                        WczytajSzablony(true);
                    }
                }
                catch (iKsorisException iexc)
                {
                    iexc.Show(this);
                    iexc.log();
                }

            }
        }


        /// <summary>
        /// Fills the Wczytaj submenu for the current report and rebinds the templates grid. With
        /// odswiez true the template list is reloaded first; otherwise the cached
        /// SzablonRaportu.Ustawienia is used. The submenu lists the employee's own templates under
        /// MOJE, then other employees' under PUBLICZNE. The grid always gets the whole list,
        /// whatever report is loaded.
        /// </summary>
        private void WczytajSzablony(bool odswiez = false)
        {
            if (odswiez)
            {
                SzablonRaportu.Refresh();
            }

            if (AktualnyRaport != null)
            {
                // Old links are cleared, so each call starts from an empty submenu.
                barItemWczytaj.ClearLinks();
                var wlasneSzablony = from Szablon in SzablonRaportu.Ustawienia
                                     where Szablon.IdRaportu == AktualnyRaport.Id && Szablon.IdPracownika == Pracownik.Zalogowany.Id
                                     select Szablon;
                if (wlasneSzablony.ToList().Count > 0)
                {
                    DevExpress.XtraBars.BarHeaderItem newItem = new BarHeaderItem();
                    newItem.Caption = "{^moje}".Translate("MOJE");
                    barItemWczytaj.AddItem(newItem);

                    foreach (var ustawienia in wlasneSzablony.ToList())
                    {
                        DevExpress.XtraBars.BarButtonItem newFormItem = new BarButtonItem();
                        newFormItem.Caption = ustawienia.Nazwa;
                        newFormItem.Tag = ustawienia;
                        // Own templates show image 5 when public and image 4 when private, the
                        // same indexes the grid's Publiczny check column uses for checked and
                        // unchecked.
                        if (ustawienia.Publiczny)
                        {
                            newFormItem.ImageIndex = 5;
                        }
                        else
                        {
                            newFormItem.ImageIndex = 4;
                        }
                        newFormItem.ItemClick += new ItemClickEventHandler(baritemSzablon_ItemClick);
                        barItemWczytaj.AddItem(newFormItem);
                    }
                }



                // Templates of other employees are taken from whatever the cached list holds for
                // this report.
                var publiczneSzablony = from Szablon in SzablonRaportu.Ustawienia
                                        where Szablon.IdRaportu == AktualnyRaport.Id && Szablon.IdPracownika != Pracownik.Zalogowany.Id
                                        select Szablon;

                if (publiczneSzablony.ToList().Count > 0)
                {
                    DevExpress.XtraBars.BarHeaderItem newItem = new BarHeaderItem();
                    newItem.Caption = "{^publiczne}".Translate("PUBLICZNE");
                    barItemWczytaj.AddItem(newItem);

                    foreach (var ustawienia in publiczneSzablony.ToList())
                    {
                        DevExpress.XtraBars.BarButtonItem newFormItem = new BarButtonItem();
                        newFormItem.Caption = ustawienia.Nazwa;
                        newFormItem.Tag = ustawienia;
                        newFormItem.ItemClick += new ItemClickEventHandler(baritemSzablon_ItemClick);
                        barItemWczytaj.AddItem(newFormItem);
                    }

                }

                // The submenu is disabled when the report has no templates at all.
                barItemWczytaj.Enabled = wlasneSzablony.ToList().Count + publiczneSzablony.ToList().Count > 0;

            }

            gridSzablony.DataSource = SzablonRaportu.Ustawienia;


        }

        /// <summary>
        /// Runs without reloading, so the submenu follows the current report each time the menu
        /// opens.
        /// </summary>
        private void popupMenuSzablony_BeforePopup(object sender, CancelEventArgs e)
        {
            WczytajSzablony();
        }

        /// <summary>
        /// Tag holds the SzablonRaportu set in WczytajSzablony; assigning it applies the template's
        /// filters through the AktualnySzablon setter.
        /// </summary>
        private void baritemSzablon_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item.Tag != null)
            {
                AktualnySzablon = e.Item.Tag as SzablonRaportu;
            }
        }

        /// <summary>
        /// Opens the template in the focused grid row.
        /// </summary>
        private void repItemSzablonPrzejdz_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            SzablonRaportu szablon = gridViewSzablony.GetFocusedRow() as SzablonRaportu;
            WczytajSzablonZGrida(szablon);
        }

        /// <summary>
        /// The edit button is enabled only for own templates, as gridView1_ShownEditor sets it; an
        /// OK result reloads templates.
        /// </summary>
        private void repItemSzablonEdytuj_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            using (SzablonRaportuForm newForm = new SzablonRaportuForm(gridViewSzablony.GetFocusedRow() as SzablonRaportu))
            {
                if (newForm.ShowDialog(this) == DialogResult.OK)
                {
                    WczytajSzablony(true);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes the focused template by id and reloads the list.
        /// </summary>
        private void repItemSzablonUsun_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {

            try
            {
                SzablonRaportu szablon = gridViewSzablony.GetFocusedRow() as SzablonRaportu;
                if (XtraMessageBox.Show(this, "{czy_na_pewno_chcesz_usunac_szablon}".Translate("Czy na pewno chcesz usunąć szablon") + " :  " + szablon.Nazwa + "?", "{potwierdzenie}".Translate("Potwierdzenie"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    SzablonRaportu.Delete(szablon.Id);
                    WczytajSzablony(true);

                }
            }
            catch (iKsorisException iexc)
            {
                iexc.Show(this);
                iexc.log();
            }

        }

        /// <summary>
        /// Opens a template chosen in the grid. It checks the report's permission, loads the
        /// report, applies the template and selects the report in the accordion. A null template
        /// does nothing.
        /// </summary>
        public void WczytajSzablonZGrida(SzablonRaportu szablon)
        {
            if (szablon != null)
            {
                // IdAkcji 0 means the report has no linked action, so no permission check is made.
                // Otherwise the employee needs the action's controller and action permission.
                if (szablon.Raport.IdAkcji != 0 && !Pracownik.Zalogowany.HasUprawnienie(szablon.Raport.Akcja.Kontroler, szablon.Raport.Akcja.AkcjaNazwa))
                {
                    XtraMessageBox.Show("{brak_uprawnien}".Translate("Brak uprawnień"));

                }
                else
                {
                    WczytajRaport(szablon.Raport.Id);
                    // WczytajRaport handles its own errors, so success is checked by comparing the
                    // loaded report's id; the template is applied only to its own report.
                    if (AktualnyRaport == null || AktualnyRaport.Id != szablon.Raport.Id) return;

                    // Set after WczytajRaport, because the AktualnyRaport setter clears the
                    // template.
                    AktualnySzablon = szablon;

                    // Only the children of top-level elements are searched; their Tags hold report
                    // ids from RefreshRaporty. accElementSzablony has no children, so the inner
                    // loop skips it.
                    foreach (AccordionControlElement el in accordionControl1.Elements)
                    {
                        foreach (AccordionControlElement el2 in el.Elements)
                        {
                            if ((int)el2.Tag == szablon.Raport.Id)
                            {
                                el.Expanded = true;
                                accordionControl1.SelectElement(el2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicks on group headers are ignored, because they have no template row.
        /// </summary>
        private void gridSzablony_DoubleClick(object sender, EventArgs e)
        {
            if (!this.gridViewSzablony.IsGroupRow(this.gridViewSzablony.FocusedRowHandle))
            {

                SzablonRaportu szablon = gridViewSzablony.GetFocusedRow() as SzablonRaportu;
                WczytajSzablonZGrida(szablon);
            }
        }

        /// <summary>
        /// GroupCount 1 groups the grid by its first sort column, colWlasny, sorted descending. The
        /// bool group value sets the header: true gives MOJE, false gives PUBLICZNE, and descending
        /// order puts MOJE first.
        /// </summary>
        private void gridViewSzablony_CustomDrawGroupRow(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridGroupRowInfo info = e.Info as DevExpress.XtraGrid.Views.Grid.ViewInfo.GridGroupRowInfo;
            if ((bool)view.GetGroupRowValue(e.RowHandle, info.Column))
            {
                info.GroupText = "{^moje}".Translate("MOJE");

            }
            else
            {

                info.GroupText = "{^publiczne}".Translate("PUBLICZNE");
            }
        }

        /// <summary>
        /// Expands every group after regrouping, so template rows are visible without clicking.
        /// </summary>
        private void gridViewSzablony_EndGrouping(object sender, EventArgs e)
        {
            (sender as DevExpress.XtraGrid.Views.Grid.GridView).ExpandAllGroups();
        }

        /// <summary>
        /// When an editor opens in one of the three button columns, its button is enabled per row:
        /// the open button by szablon.Dostepny, the edit and delete buttons only for the owner.
        /// This handler governs clicks, while gridView1_CustomDrawCell gives cells not being edited
        /// the same look, so both must use the same rule.
        /// </summary>
        private void gridView1_ShownEditor(object sender, EventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
            if (view.FocusedColumn.Name == "colSzablonPrzejdz" || view.FocusedColumn.Name == "colSzablonEdytuj" || view.FocusedColumn.Name == "colSzablonUsun")
            {
                DevExpress.XtraEditors.ButtonEdit edit = (DevExpress.XtraEditors.ButtonEdit)view.ActiveEditor;
                SzablonRaportu szablon = gridViewSzablony.GetFocusedRow() as SzablonRaportu;
                if (view.FocusedColumn.Name == "colSzablonPrzejdz")
                {
                    edit.Properties.Buttons[0].Enabled = szablon.Dostepny;
                }
                else
                {
                    edit.Properties.Buttons[0].Enabled = szablon.IdPracownika == Pracownik.Zalogowany.Id;
                }
            }
        }

        /// <summary>
        /// Paints the disabled state for button cells not in edit mode, using the same rule as
        /// gridView1_ShownEditor.
        /// </summary>
        private void gridView1_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.Column.Name == "colSzablonPrzejdz" || e.Column.Name == "colSzablonEdytuj" || e.Column.Name == "colSzablonUsun")
            {
                DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo info = (DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo)e.Cell.ViewInfo;
                SzablonRaportu szablon = gridViewSzablony.GetRow(e.RowHandle) as SzablonRaportu;
                if (e.Column.Name == "colSzablonPrzejdz")
                {
                    if (!szablon.Dostepny)
                        info.RightButtons[0].State = DevExpress.Utils.Drawing.ObjectState.Disabled;
                }
                else
                {
                    if (szablon.IdPracownika != Pracownik.Zalogowany.Id)
                        info.RightButtons[0].State = DevExpress.Utils.Drawing.ObjectState.Disabled;
                }
            }
        }

        /// <summary>
        /// Clearing the report saves its state through the setter and switches to the templates
        /// tab.
        /// </summary>
        private void accElementSzablony_Click(object sender, EventArgs e)
        {
            AktualnyRaport = null;
        }

        /// <summary>
        /// Closing logs out, which saves the open report's filters and may offer to save template
        /// changes.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logout();
        }

        private void btnDrukujInna_Click(object sender, EventArgs e)
        {
            DrukujNaInna();
        }

        private void btnDrukujDomyslna_Click(object sender, EventArgs e)
        {
            DrukujNaDomyslna();
        }

        /// <summary>
        /// After confirmation, stores the currently shown filter names as the report's defaults for
        /// every employee. OdswiezUprawnienia enables this item only with the
        /// zapis_domyslnych_filtrow permission.
        /// </summary>
        private void barButtonZapiszDomyslneFiltry_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                if (AktualnyRaport != null && XtraMessageBox.Show(this, "{czy_na_pewno_chcesz_zapisac_aktualne_filtry_jako_domyslne_dla_raportu}".Translate("Czy na pewno chcesz zapisać aktualne filtry jako domyślne dla raportu") + " " + AktualnyRaport.Nazwa + "? " + "{zmiana_bedzie_widoczna_dla_wszystkich_pracownikow}".Translate("Zmiana będzie widoczna dla wszystkich pracowników") + ".", "{potwierdzenie}".Translate("Potwierdzenie"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    AktualnyRaport.ZapiszDomyslneFiltry(FilterManager.CurrentFiltersNames);

                }
            }
            catch (iKsorisException iex)
            {
                iex.log();
                iex.Show(this);
            }
        }

        /// <summary>
        /// Replaces each dictionary value with its XML-escaped translation. This must run before LoadSetting
        /// reads the dictionary.
        /// </summary>
        public void TranslateFirstTime()
        {
            // Keys are copied with ToList because values are replaced during the loop.
            // SecurityElement.Escape turns characters such as ' and & into XML entities, so a
            // translated caption cannot break the attribute it is spliced into.
            foreach (var key in _TranslationDictionary.Keys.ToList())
            {
                _TranslationDictionary[key] = System.Security.SecurityElement.Escape(key.Translate(_TranslationDictionary[key]));
            }
            // Supplies Polish defaults for placeholder keys that the designer sets untranslated,
            // such as the grid column captions and the accordion element text, and passes them to
            // panelMain.Translate.
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                ["{szablony_raportow}"] = "Szablony raportów",
                ["{^szablony_raportow}"] = "SZABLONY RAPORTÓW",
                ["{raport}"] = "Raport",
                ["{szablon}"] = "Szablon",
                ["{opis}"] = "Opis",
                ["{wlasciciel}"] = "Właściciel",
            };
            this.panelMain.Translate(dict);
        }
    }
}
