/*
 * Links one receipt position to an invoice number and turns that link into a database row literal.
 * The object holds a Typ, six position references (normally one is filled), a Wartosc and the
 * invoice number. Only NumerFaktury raises PropertyChanged. Each GetDatabaseString method reads
 * one reference's id and pairs it with the invoice number, so the caller must call the method that
 * matches the filled reference.
 */
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Dokumenty.FakturyZParagonu
{
    public class DokumentPozycjaNumerFaktury : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 1 rather than 0, so a new position belongs to the first invoice until it is
        /// reassigned.
        /// </summary>
        private int _NumerFaktury = 1;

        public int Typ { get; set; }
        public DokumentPozycjaBiletAbonamentowy BiletAbonamentowy { get; set; }
        public DokumentPozycjaBilet Bilet { get; set; }
        public DokumentPozycjaKarnet Karnet { get; set; }
        public DokumentPozycjaTowar Towar { get; set; }
        public DokumentPozycjaBon Bon { get; set; }
        public DokumentPozycjaPakietVoucherow PakietVoucherow { get; set; }

        public int NumerFaktury
        {
            get { return _NumerFaktury; }
            set
            {
                _NumerFaktury = value;
                NotifyPropertyChanged("NumerFaktury");
            }
        }

        /// <summary>
        /// Plain auto-property with no notification, so bound views do not refresh when only
        /// Wartosc changes.
        /// </summary>
        public decimal Wartosc { get; set; }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            // The null check keeps the event from being invoked when nobody has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        /// <summary>
        /// Builds row(invoice number, ticket id) in that order and casts it to the composite type
        /// type_dokument_fakturaobiekt. For example, invoice 2 and ticket id 15 give
        /// row(2,15)::type_dokument_fakturaobiekt if ParseIntToDB writes plain digits. Bilet must
        /// be set, otherwise Bilet.Bilet throws a NullReferenceException.
        /// </summary>
        public string GetDatabaseStringBilet()
        {
            List<string> field = new List<string>();
            field.Add(DBHelper.ParseIntToDB(NumerFaktury));
            field.Add(DBHelper.ParseIntToDB(Bilet.Bilet.Id));
            return "row(" + string.Join(",", field.ToArray()) + ")::type_dokument_fakturaobiekt";
        }

        /// <summary>
        /// The same row shape as the other methods, but the id comes from BiletAbonamentowy.Bilet,
        /// so BiletAbonamentowy must be set.
        /// </summary>
        public string GetDatabaseStringBiletAbonamentowy()
        {
            List<string> field = new List<string>();
            field.Add(DBHelper.ParseIntToDB(NumerFaktury));
            field.Add(DBHelper.ParseIntToDB(BiletAbonamentowy.Bilet.Id));
            return "row(" + string.Join(",", field.ToArray()) + ")::type_dokument_fakturaobiekt";
        }

        public string GetDatabaseStringKarnet()
        {
            List<string> field = new List<string>();
            field.Add(DBHelper.ParseIntToDB(NumerFaktury));
            field.Add(DBHelper.ParseIntToDB(Karnet.Karnet.Id));
            return "row(" + string.Join(",", field.ToArray()) + ")::type_dokument_fakturaobiekt";
        }

        public string GetDatabaseStringBon()
        {
            List<string> field = new List<string>();
            field.Add(DBHelper.ParseIntToDB(NumerFaktury));
            field.Add(DBHelper.ParseIntToDB(Bon.Bon.Id));
            return "row(" + string.Join(",", field.ToArray()) + ")::type_dokument_fakturaobiekt";
        }

        public string GetDatabaseStringTowar()
        {
            List<string> field = new List<string>();
            field.Add(DBHelper.ParseIntToDB(NumerFaktury));
            // Here the id is read straight from Towar, not from a nested object as in the other
            // methods.
            field.Add(DBHelper.ParseIntToDB(Towar.Id));
            return "row(" + string.Join(",", field.ToArray()) + ")::type_dokument_fakturaobiekt";
        }

        public string GetDatabaseStringPakietVoucherow()
        {
            List<string> field = new List<string>();
            field.Add(DBHelper.ParseIntToDB(NumerFaktury));
            // The package id comes from PakietVoucherow.Pakiet, so PakietVoucherow must be set
            // before this is called.
            field.Add(DBHelper.ParseIntToDB(PakietVoucherow.Pakiet.Id));
            return "row(" + string.Join(",", field.ToArray()) + ")::type_dokument_fakturaobiekt";
        }
    }
}
