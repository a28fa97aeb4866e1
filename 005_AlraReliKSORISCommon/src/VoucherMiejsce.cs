/*
 * Links a voucher (Bon) to either a numbered seat (Miejsce) or an unnumbered seat group, plus a
 * price-list position and a term, and renders that combination as display text, a bracketed id
 * tuple or a combo box item. The seat id comes from Miejsce when it is set and from the group's
 * IdMiejscaNienumerowanego otherwise. MiejsceTekst, Numer, Wartosc, GetSprzedazTerminVoucherString
 * and GetComboBoxItemMiejsce dereference Bon, Termin and PozycjaCennika, and some also use Miejsce
 * or GrupaMiejsc. Those must be assigned first.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common
{
    public class VoucherMiejsce : INotifyPropertyChanged
    {
        private Bon _Bon;
        private Miejsce _Miejsce;
        private GrupaMiejsc _GrupaMiejsc;
        private PozycjaCennika _PozycjaCennika;
        private Termin _Termin;

        public Bon Bon
        {
            get { return _Bon; }
            // Unlike the other reference setters, assigning Bon raises no PropertyChanged.
            set { _Bon = value; }
        }

        public int IdMiejsca
        {
            get {
                // Miejsce takes precedence over GrupaMiejsc, and the result is 0 when neither is
                // set.
                if (Miejsce != null) return Miejsce.Id;
                else if (GrupaMiejsc != null) return GrupaMiejsc.IdMiejscaNienumerowanego;
                else return 0;
            }

        }

        public Miejsce Miejsce
        {
            get { return _Miejsce; }
            set { _Miejsce = value; NotifyPropertyChanged("Miejsce"); }
        }

        public GrupaMiejsc GrupaMiejsc
        {
            get { return _GrupaMiejsc; }
            set { _GrupaMiejsc = value; NotifyPropertyChanged("GrupaMiejsc"); }
        }

        public PozycjaCennika PozycjaCennika
        {
            get { return _PozycjaCennika; }
            set { _PozycjaCennika = value; NotifyPropertyChanged("PozycjaCennika"); }
        }

        public Termin Termin
        {
            get { return _Termin; }
            set { _Termin = value; NotifyPropertyChanged("Termin"); }
        }

        public string Numer
        {
            get { return Bon.Id.ToString(); }
        }

        public string MiejsceTekst
        {
            get
            {
                // Produces "Nazwa - CenaBrutto - SeatName(TerminOdData TerminOdGodzina -
                // WydarzenieNazwa)", with no space before the opening bracket. The group name is
                // used when Miejsce is null.
                StringBuilder result = new StringBuilder();
                result.Append(this.PozycjaCennika.Nazwa);
                result.Append(" - ");
                result.Append(PozycjaCennika.CenaBrutto);
                result.Append(" - ");
                if (Miejsce == null) { result.Append(GrupaMiejsc.Nazwa); } else { result.Append(Miejsce.Nazwa); }
                result.Append("(");
                result.Append(Termin.TerminOdData + " " + Termin.TerminOdGodzina);
                result.Append(" - ");
                result.Append(Termin.WydarzenieNazwa);
                result.Append(")");
                return result.ToString();
            }
        }

        public decimal Wartosc
        {
            // Reports the voucher's remaining usable value, not the price-list price.
            get { return Bon.WartoscDoWykorzystania; }
        }

        public String GetSprzedazTerminVoucherString()
        {
            // Joins term, seat, price and voucher ids. For example, Termin 5, seat 12, price 3 and
            // Bon 40 give "(5,12,3,40)".
            return "(" + Termin.Id.ToString() + "," + (Miejsce != null ? Miejsce.Id : GrupaMiejsc.IdMiejscaNienumerowanego).ToString() + "," + PozycjaCennika.Id.ToString() + "," + Bon.Id.ToString() + ")";
        }

        public AlraRel.Tools.Forms.ComboBoxItem GetComboBoxItemMiejsce()
        {
            // The item value uses underscores and omits the voucher id. For example, Termin 5,
            // seat 12 and price 3 give "5_12_3", and the item text is MiejsceTekst.
            return new AlraRel.Tools.Forms.ComboBoxItem(MiejsceTekst, Termin.Id.ToString() + "_" + (Miejsce != null ? Miejsce.Id : GrupaMiejsc.IdMiejscaNienumerowanego).ToString() + "_" + PozycjaCennika.Id.ToString());
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
