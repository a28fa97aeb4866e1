/*
 * Checks that TranslatorExtension replaces texts written as braced keys with dictionary words. A
 * form's translation must reach its controls, layout items, grid columns and bar items, and a
 * single string falls back to a default text, or to the key itself in test mode. The static
 * constructor registers the per-type translations once, and each test installs its own dictionary
 * through the static GetDictionary hook before translating. The hook and the Test flag are statics
 * shared by every test, which is why Test is reset in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraRel.DevExpressTools.Translations;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Xunit;

namespace Tests.Part004
{
    [Collection("WinForms")]
    public class TranslatorExtensionTests
    {
        /// <summary>
        /// Runs once, before the class is first used, so every test in the class sees these
        /// per-type registrations.
        /// </summary>
        static TranslatorExtensionTests()
        {
            // The same registrations as the program's start-up (002 Program.AddTranslations), for the types used here.
            TranslatorExtension.AddControlTranslations(new List<IComponentTypedTranslation>
            {
                new XtraFormTranslation(), new SimpleButtonTranslation(), new LabelControlTranslation(),
                new BarManagerTranslation(), new BarDockControlTranslation(), new BarItemTranslation(),
                new BaseLayoutItemTranslation(), new LayoutControlItemTranslation(), new LayoutControlTranslation(),
                new GridControlTranslation(), new GridViewTranslation(),
            });
        }

        /// <summary>
        /// The lambda ignores the language it is given and returns these words. RefreshDictionary
        /// follows the swap so that the next translation reads the new words.
        /// </summary>
        static void UseDictionary(Dictionary<string, string> words)
        {
            TranslatorExtension.GetDictionary = lang => words;
            TranslatorExtension.RefreshDictionary();
        }

        [Fact]
        public void Form_controls_take_the_dictionary_texts_and_a_missing_key_stays_braced()
        {
            // Keys are stored without braces, while the control texts carry them, for example
            // "{zapisz}" is looked up as "zapisz".
            UseDictionary(new Dictionary<string, string>
            {
                ["okno"] = "Window", ["zapisz"] = "Save", ["nazwa"] = "Name", ["pole"] = "Field",
                ["kolumna"] = "Column", ["drukuj"] = "Print",
            });
            using (var form = new XtraForm { Text = "{okno}" })
            {
                var save = new SimpleButton { Text = "{zapisz}" };
                // This key is absent from the dictionary; the test expects the text to stay
                // exactly as written, braces included.
                var missing = new SimpleButton { Text = "{nie_ma_takiego}" };
                var label = new LabelControl { Text = "{nazwa}" };
                var layout = new LayoutControl();
                // AddItem returns the layout item whose Text carries the caption; the test checks
                // that text after translation.
                var field = layout.Root.AddItem("{pole}", new TextEdit());
                var grid = new GridControl();
                var view = new GridView();
                var column = new GridColumn { FieldName = "X", Caption = "{kolumna}", Visible = true };
                view.Columns.Add(column);
                grid.MainView = view;
                // The manager is tied to the form, and its top dock control is added among the
                // form's controls; the test expects the bar item owned by this manager to be
                // translated along with the form.
                var manager = new BarManager();
                var top = new BarDockControl { Dock = DockStyle.Top };
                manager.DockControls.Add(top);
                manager.Form = form;
                var print = new BarButtonItem(manager, "{drukuj}");
                form.Controls.AddRange(new Control[] { save, missing, label, layout, grid, top });

                // Passes null as the first argument and a predicate that returns false for every
                // control; after this call all the registered texts are expected to be replaced.
                form.Translate(null, c => false);

                Assert.Equal("Window", form.Text);
                Assert.Equal("Save", save.Text);
                Assert.Equal("Name", label.Text);
                Assert.Equal("Field", field.Text);
                Assert.Equal("Column", column.Caption);
                Assert.Equal("Print", print.Caption);
                Assert.Equal("{nie_ma_takiego}", missing.Text);
            }
        }

        /// <summary>
        /// Expected results by row: a found key gives its dictionary word, a missing key outside
        /// test mode gives the default passed in, and a missing key in test mode gives the braced
        /// key unchanged.
        /// </summary>
        [Theory]
        [InlineData(false, "{zapisz}", "Save")]
        [InlineData(false, "{brak}", "Domyślny")]
        [InlineData(true, "{brak}", "{brak}")]
        public void A_string_key_falls_back_to_its_default_text_or_in_test_mode_to_the_key(bool test, string key, string expected)
        {
            UseDictionary(new Dictionary<string, string> { ["zapisz"] = "Save" });
            // Test is static, so the finally block turns it off again even when the assert fails;
            // later tests then run outside test mode.
            TranslatorExtension.Test = test;
            try
            {
                // The first row's default ("Zapisz") differs from its dictionary word ("Save"),
                // which shows that the dictionary wins over the default.
                Assert.Equal(expected, key.Translate(key == "{zapisz}" ? "Zapisz" : "Domyślny"));
            }
            finally
            {
                TranslatorExtension.Test = false;
            }
        }
    }
}
