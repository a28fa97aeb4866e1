/*
 * One row per Slownik: a label with its Nazwa and a multi-select combo over its Wartosci. Any
 * change of the combo's edit value raises ValueChanged. SlownikiFilter builds these panels and
 * reads the selection through the Wartosci property.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Slowniki;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class SlownikFilterPanel : DevExpress.XtraEditors.XtraUserControl
    {

        public delegate void ValueChangedDelegate();
        public event ValueChangedDelegate ValueChanged;

        private Slownik _Slownik;

        public Slownik Slownik
        {
            get
            {
                return _Slownik;
            }
            set
            {
                _Slownik = value;
                // Assigning null stores it but leaves the combo items and label as they were.
                if (value != null)
                {
                    this.devBindableMultiComboBox1.DataSource = this.Slownik.Wartosci;
                    this.labelSlownikNazwa.Text = _Slownik.Nazwa;
                }
            }
        }

        public List<SlownikWartosc> Wartosci
        {
            get
            {
                // Builds a new list on each call by casting every selected item to SlownikWartosc;
                // an item of another type throws InvalidCastException.
                return this.devBindableMultiComboBox1.SelectedItems.Select(w => (SlownikWartosc)w).ToList();
            }
        }

        public SlownikFilterPanel() : base()
        {
            InitializeComponent();
            this.devBindableMultiComboBox1.EmptyLabel = "{wybierz}".Translate("Wybierz");
        }

        private void devBindableMultiComboBox1_EditValueChanged(object sender, EventArgs e)
        {
            // With no subscriber the change is simply not reported.
            if (ValueChanged != null)
            {
                ValueChanged.Invoke();
            }
        }
    }
}
