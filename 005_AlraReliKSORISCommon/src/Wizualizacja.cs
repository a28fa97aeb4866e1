/*
 * Loads venue visualizations from t_wizualizacje rows together with seat dimensions, SVG markup
 * and a free-seat count. GetData turns each recognised filter key into joins, conditions and
 * parameters on a DBQueryBuilder, runs the query synchronously and builds one instance per
 * returned row through the DataRow constructor. Assigning Svg immediately re-parses the markup
 * into SvgCollection. Clone returns a shallow copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.Tools.Svg;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Rezerwacje;

namespace AlraRel.iKSORIS.Common
{
    public class Wizualizacja : INotifyPropertyChanged, ICloneable
    {
        public Int32 Id { get; set; }
        public Int32 IdObiektu { get; set; }
        public String Nazwa { get; set; }
        [Obsolete("Nie ma większego znaczenia. Wizualizacja może być większa lub mniejsza.")]
        public Int32 Szerokosc { get; set; }
        [Obsolete("Nie ma większego znaczenia. Wizualizacja może być większa lub mniejsza.")]
        public Int32 Wysokosc { get; set; }
        public Int32 SzerokoscMiejsca { get; set; }
        public Int32 WysokoscMiejsca { get; set; }
        public MiejsceCollection Miejsca { get; set; }

        private MiejscaSVGCollection _MiejscaSVG;
        public MiejscaSVGCollection MiejscaSVG
        {
            get
            {
                return _MiejscaSVG;
            }
            set
            {
                _MiejscaSVG = value;
                // Only MiejscaSVG raises PropertyChanged on assignment, and every other property
                // is a silent setter.
                NotifyPropertyChanged("MiejscaSVG");
            }
        }
        private string _Svg;
        public string Svg
        {
            get
            {
                return _Svg;
            }
            set
            {
                _Svg = value;
                // Each assignment replaces SvgCollection. Non-empty markup is parsed into its
                // element list, and an empty string yields an empty collection.
                if (_Svg.Length > 0)
                {
                    SvgParser parser = new SvgParser();
                    parser.Parse(_Svg);
                    SvgCollection = new SvgCollection(parser.GetElemsList());
                }
                else
                {
                    SvgCollection = new SvgCollection(new List<SvgElement>());
                }
            }
        }

        public Int64 IloscWolnychMiejsc { get; set; }

        public SvgCollection SvgCollection { get; set; }

        public Wizualizacja(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("wiz_id", row);
            this.IdObiektu = DBHelper.GetIntVal("wiz_idobiektu", row);
            this.Nazwa = DBHelper.GetStringVal("wiz_nazwa", row);
            // These wdo_ columns belong to t_wizualizacjedostepnosci, which GetData joins only
            // when the filter contains IdDostepnosci.
            this.Szerokosc = DBHelper.GetIntVal("wdo_szerokoscokna", row);
            this.Wysokosc = DBHelper.GetIntVal("wdo_wysokoscokna", row);
            this.SzerokoscMiejsca = DBHelper.GetIntVal("wdo_szerokoscmiejsca", row);
            this.WysokoscMiejsca = DBHelper.GetIntVal("wdo_wysokoscmiejsca", row);
            this.Svg = DBHelper.GetStringVal("wiz_svg", row);

            this.IloscWolnychMiejsc = DBHelper.GetInt64Val("wolne", row);
        }

        public static WizualizacjaCollection GetData(DBFilterData filter)
        {
            WizualizacjaCollection result = new WizualizacjaCollection();
            DBQueryBuilder builder = new DBQueryBuilder();

            builder.AppendFrom("t_wizualizacje");
            builder.AppendOrderBy("wiz_idobiektu, wiz_nazwa");

            // Keys are handled in the filter's enumeration order, and keys not listed below are
            // ignored.
            foreach (KeyValuePair<String, Object> field in filter)
            {
                switch (field.Key)
                {
                    case "IdDostepnosci":
                        // A LEFT JOIN keeps visualizations that have no row for this availability
                        // id.
                        builder.AppendJoin(" LEFT JOIN t_wizualizacjedostepnosci ON wiz_id = wdo_idwizualizacji AND wdo_iddostepnosci = :IdDostepnosci ");
                        builder.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(field.Value));
                        break; 
                    case "IdTerminu":
                        // The :IdDostepnosci argument here receives a value only from the
                        // IdDostepnosci case, so a term filter depends on that key also being
                        // present.
                        builder.AppendJoin(" LEFT JOIN f_terminy_wolnemiejsca_wwizualizacjach(:IdTerminu,:IdDostepnosci) ON wiz_id = mie_idwizualizacji ");
                        builder.SetParamValue("IdTerminu", DBHelper.ParseIntToDB(field.Value));
                        break;
                    
                    case "KarnetObiektyIds":
                        // Matches visualizations whose object id appears in the supplied integer
                        // array.
                        builder.AppendWhere(" wiz_idobiektu = ANY(:obiekty) ");
                        builder.SetParamValue("obiekty", DBHelper.ParseIntArrayToDB(field.Value));
                        break;

                    case "IdObiektu":
                        // Adds both a join to t_obiekty and an equality condition on the
                        // visualization's own object id.
                        builder.AppendJoin(" LEFT JOIN t_obiekty ON wiz_id = obi_idwizualizacji ");
                        builder.AppendWhere(" wiz_idobiektu = :IdObiektu ");
                        builder.SetParamValue("IdObiektu", DBHelper.ParseIntToDB(field.Value));
                        break;
                }
            }

            // Writes the generated query text to the console before executing it.
            Console.WriteLine(builder.GetQuery(false));

            // Reading Result blocks until the query finishes, and the returned object is cast to a
            // DataSet expected to contain a table named "Wizualizacje".
            DataSet data = (DataSet)iDB.instance.Query(builder.GetQuery(false), "Wizualizacje").Result;
            // When that table is absent, an empty collection is returned.
            if (data.Tables.Contains("Wizualizacje"))
            {
                foreach (DataRow row in data.Tables["Wizualizacje"].Rows)
                {
                    Wizualizacja wizualizacja = new Wizualizacja(row);
                    result.Add(wizualizacja);
                }
            }

            return result;
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        public object Clone()
        {
            // MemberwiseClone copies references, so Miejsca, MiejscaSVG and SvgCollection are
            // shared with the original. The PropertyChanged subscribers are copied as well.
            return MemberwiseClone();
        }
    }
}
