/*
 * Reads product groups from t_grupytowarow, ordered by name, and turns them into combo box items
 * whose Tag holds the group object. The static Grupy list is set only by UpdateGrupy, so it stays
 * null until that runs. GetData and GetComboBoxList query the database on every call.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Towary
{
    public class TowarGrupa : BaseObject, IComboBoxItemFactory
    {
        public TowarGrupa(DataRow row)
        {
            Id = DBHelper.GetIntVal("gto_id", row);
            Nazwa = DBHelper.GetStringVal("gto_nazwa", row);
        }

        public static List<TowarGrupa> Grupy { get; private set; }

        #region pobieranie danych

        public static List<TowarGrupa> GetData()
        {
            return GetData(new DBFilterData());
        }

        /// <summary>
        /// Only an "Id" filter key adds a condition. Other keys are ignored, and an empty filter
        /// returns every group.
        /// </summary>
        public static List<TowarGrupa> GetData(DBFilterData filter)
        {
            List<TowarGrupa> lista = new List<TowarGrupa>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_grupytowarow");
            qb.AppendOrderBy("gto_nazwa");

            foreach (var item in filter)
            {
                if (item.Key == "Id")
                {
                    qb.AppendWhere("gto_id = :Id");
                    qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                }
            }

            string query = qb.GetQuery();
            // Blocks on the query, and a result without a "TowaryGrupy" table gives an empty list.
            DataSet ds = (DataSet)iDB.instance.Query(query, "TowaryGrupy").Result;
            if (ds.Tables.Contains("TowaryGrupy"))
            {
                foreach (DataRow row in ds.Tables["TowaryGrupy"].Rows)
                {
                    lista.Add(new TowarGrupa(row));
                }
            }

            return lista;
        }

        public static List<ComboBoxItem> GetComboBoxList()
        {
            var data = GetData();
            return ComboBoxItem.GenerateFromCollection(data.ToArray());
        }

        public static void UpdateGrupy()
        {
            Grupy = GetData();
        }

        #endregion

        /// <summary>
        /// Built from Nazwa and Id, with this object kept in Tag so a selected item leads back to
        /// the group.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id) { Tag = this };
        }

    }
}
