/*
 * Reads product categories from t_towarykategorie, ordered by name, and turns them into combo box
 * items whose Tag holds the category object. The static Kategorie list is set only by
 * UpdateKategorie, so it stays null until that runs. GetData and GetComboBoxList query the
 * database on every call.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Towary
{
    public class TowarKategoria : BaseObject, IComboBoxItemFactory
    {
        public TowarKategoria(DataRow row)
        {
            Id = DBHelper.GetIntVal("tok_id", row);
            Nazwa = DBHelper.GetStringVal("tok_nazwa", row);
        }

        public static List<TowarKategoria> Kategorie { get; private set; }

        #region pobieranie danych

        public static List<TowarKategoria> GetData()
        {
            return GetData(new DBFilterData());
        }

        /// <summary>
        /// Only an "Id" filter key adds a condition. Other keys are ignored, and an empty filter
        /// returns every category.
        /// </summary>
        public static List<TowarKategoria> GetData(DBFilterData filter)
        {
            List<TowarKategoria> lista = new List<TowarKategoria>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_towarykategorie");
            qb.AppendOrderBy("tok_nazwa");

            foreach (var item in filter)
            {
                if (item.Key == "Id")
                {
                    qb.AppendWhere("tok_id = :Id");
                    qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                }
            }

            string query = qb.GetQuery();
            // Blocks on the query, and a result without a "TowaryKategorie" table gives an empty
            // list.
            DataSet ds = (DataSet)iDB.instance.Query(query, "TowaryKategorie").Result;
            if (ds.Tables.Contains("TowaryKategorie"))
            {
                foreach (DataRow row in ds.Tables["TowaryKategorie"].Rows)
                {
                    lista.Add(new TowarKategoria(row));
                }
            }

            return lista;
        }

        public static void UpdateKategorie()
        {
            Kategorie = GetData();
        }

        public static List<ComboBoxItem> GetComboBoxList()
        {
            var data = GetData();
            return ComboBoxItem.GenerateFromCollection(data.ToArray());
        }

        #endregion

        /// <summary>
        /// Built from Nazwa and Id, with this object kept in Tag so a selected item leads back to
        /// the category.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id) { Tag = this };
        }
    }
}
