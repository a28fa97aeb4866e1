using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.Part002Start
{
    /// <summary>
    /// The program's start as Program.Main runs it: the initialization window against a database made from the
    /// schema, then the main window, whose login panel takes the employee to the report list.
    /// </summary>
    [Collection("WinForms")]
    public class ProgramStartTests
    {
        /// <summary>
        /// Runs InitializationForm on the test database (settings as start.sh writes them) and opens MainForm; with anuluj,
        /// the user clicks Anuluj as the window shows and the start ends there.
        /// </summary>
        static void Start(TestDatabase db, Action<MainForm, LoginPanel2> check, bool anuluj = false)
        {
            db.Connect();
            Config.DB_Server = TestDatabase.Host;
            Config.DB_Port = TestDatabase.Port;
            Config.DB_Login = TestDatabase.User;
            if (Config.DB_Password == "") Config.DB_Password = TestDatabase.Password; // the first read gives Config its RSA key
            Config.DB_Database = db.Name;
            iDB.instance = new pgDB();
            // the filter catalogue is built once per process; another test may have built it already (a cancelled start
            // builds none, so the catalogue is kept for the tests after it)
            if (!anuluj) ((Dictionary<string, List<string>>)typeof(FilterManager).GetField("_FilterGroups", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            // As in Program.Main, the initialization's BackgroundWorker reports its end on this (UI) thread. Mono's
            // WindowsFormsSynchronizationContext posts to the first thread that used it, which may be another test's, so
            // the test's context posts through a control of this thread.
            var kontekst = System.Threading.SynchronizationContext.Current;
            WindowsFormsSynchronizationContext.AutoInstall = false;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new KontekstWatku());
            try
            {
                using (var init = new InitializationForm())
                using (var komunikaty = new Timer { Interval = 100 })
                {
                    if (anuluj)
                    {
                        init.Shown += (s, e) => ((Button)init.Controls["btnAnuluj"]).PerformClick();
                        // the message about the stopped start is closed as the user would
                        komunikaty.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(o => o != init).ToList().ForEach(o => o.Close());
                        komunikaty.Start();
                        Assert.Equal(DialogResult.Abort, init.ShowDialog());
                        return;
                    }
                    Assert.Equal(DialogResult.OK, init.ShowDialog());
                }
                Assert.Equal(db.Name, iDB.instance.Database);
                Assert.True(FilterManager.StandardFiltersInformation.ContainsKey("okres"));

                using (var form = new MainForm())
                {
                    form.Show();
                    check(form, (LoginPanel2)form.Controls["loginScreen"]);
                    form.Close();
                }
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(kontekst);
                WindowsFormsSynchronizationContext.AutoInstall = true;
                FilterManager.FilterPanelControl = null;
            }
        }

        /// <summary>Runs posted callbacks on the thread that made it, through a control of that thread.</summary>
        sealed class KontekstWatku : System.Threading.SynchronizationContext
        {
            readonly Control kontrolka = new Control();

            public KontekstWatku() { kontrolka.CreateControl(); }

            public override void Post(System.Threading.SendOrPostCallback d, object state) => kontrolka.BeginInvoke(d, state);

            public override void Send(System.Threading.SendOrPostCallback d, object state) => kontrolka.Invoke(d, state);
        }

        static void Zaloguj(LoginPanel2 panel, string login, string haslo)
        {
            panel.Controls.Find("textLogin", true)[0].Text = login;
            panel.Controls.Find("textHaslo", true)[0].Text = haslo;
            panel.AcceptButton.PerformClick();
        }

        [Fact]
        public void EmployeeLogsInAndSeesTheReportGroupsAndReports()
        {
            using (var db = new TestDatabase())
                Start(db, (form, panel) =>
                {
                    Zaloguj(panel, "admin", "admin");

                    Assert.Null(form.Controls["loginScreen"]);
                    Assert.True(Pracownik.Zalogowany.IsZalogowany);
                    var grupy = ((AccordionControl)form.Controls.Find("accordionControl1", true)[0]).Elements.Skip(1).ToList();
                    Assert.Equal(db.Scalar("SELECT string_agg(rag_nazwa, '|' ORDER BY rag_kolejnosc, rag_nazwa) FROM t_raportygrupy WHERE rag_aktywna"),
                        string.Join("|", grupy.Select(g => g.Text)));
                    Assert.Equal(db.Scalar("SELECT count(*) FROM t_raporty WHERE rap_aktywny"), (long)grupy.Sum(g => g.Elements.Count(r => r.Enabled)));
                });
        }

        [Theory]
        [InlineData("")]
        [InlineData("zle")]
        public void EmptyOrWrongPasswordIsRefused(string haslo)
        {
            using (var db = new TestDatabase())
                Start(db, (form, panel) =>
                {
                    Zaloguj(panel, "admin", haslo);

                    Assert.Same(panel, form.Controls["loginScreen"]);
                    Assert.Equal("Błędny login lub hasło", panel.Controls.Find("labelKomunikat", true)[0].Text);
                    Assert.False(Pracownik.Zalogowany.IsZalogowany);
                });
        }

        [Fact]
        public void CancelButtonStopsTheInitialization()
        {
            using (var db = new TestDatabase())
                Start(db, null, anuluj: true);
        }

        /// <summary>The menu label Pomoc with a translation holding "&amp;", or with none: the main window opens and the label shows.</summary>
        [Theory]
        [InlineData("Pomoc & wsparcie", "Pomoc & wsparcie")]
        [InlineData(null, "Pomoc")]
        public void MenuLabelShowsItsTranslationOrTheBuiltInText(string tlumaczenie, string etykieta)
        {
            var slownik = typeof(TranslatorExtension).GetField("_Dictionary", BindingFlags.Static | BindingFlags.NonPublic);
            var poprzedniSlownik = slownik.GetValue(null);
            var poprzednieTlumaczenia = TranslatorExtension.GetDictionary;
            // the translations the initialization reads (RefreshDictionary), as Program.AddTranslations sets them
            TranslatorExtension.GetDictionary = lang => tlumaczenie == null ? new Dictionary<string, string>() : new Dictionary<string, string> { ["pomoc"] = tlumaczenie };
            try
            {
                using (var db = new TestDatabase())
                    Start(db, (form, panel) =>
                    {
                        var menu = (BarManager)typeof(MainForm).GetField("barManager1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                        Assert.Contains(etykieta, menu.Items.Cast<BarItem>().Select(i => i.Caption));
                    });
            }
            finally
            {
                TranslatorExtension.GetDictionary = poprzednieTlumaczenia;
                slownik.SetValue(null, poprzedniSlownik);
            }
        }
    }
}
