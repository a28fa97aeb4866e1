/*
 * Loads place display styles from the t_miejscastyle table and keeps them in one static list
 * shared by the whole process. The Style property runs GetData on its first read and then keeps
 * returning the same list object. Each table row becomes one StylMiejsca through the DataRow
 * constructor, which reads the free-place colours, the rotations, the corner rounding and the
 * description font size from "mst_" columns.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    public class StylMiejsca : BaseObject
    {
        #region Static declaration

        /// <summary>
        /// Backing cache for Style; it stays null until the first read, and nothing in this class
        /// sets it again afterwards.
        /// </summary>
        private static List<StylMiejsca> _Style;
        /// <summary>
        /// Lazily filled. An empty list is also cached, so if the table came back missing, GetData
        /// is not retried on later reads.
        /// </summary>
        public static List<StylMiejsca> Style
        {
            get
            {
                if (_Style == null)
                {
                    _Style = StylMiejsca.GetData();
                }
                return _Style;
            }
        }

        #endregion

        #region Private variables

        private string _WolneTloKolor;
        private string _WolneFontKolor;
        private string _WolneRamkaKolor;
        private string _Opis;
        private int _MiejsceRotacja;
        private int _MiejsceZaokraglenie;
        private int _OpisRotacja;
        private int _OpisFontSize;

        #endregion

        #region Properties

        #region Parameter properties

        #endregion

        #region Data properties

        public string WolneTloKolor
        {
            get
            {
                return _WolneTloKolor;
            }
            set
            {
                _WolneTloKolor = value;
            }
        }

        public string WolneFontKolor
        {
            get
            {
                return _WolneFontKolor;
            }
            set
            {
                _WolneFontKolor = value;
            }
        }

        public string WolneRamkaKolor
        {
            get
            {
                return _WolneRamkaKolor;
            }
            set
            {
                _WolneRamkaKolor = value;
            }
        }

        public string Opis
        {
            get
            {
                return _Opis;
            }
            set
            {
                _Opis = value;
            }
        }
        
        public int MiejsceRotacja
        {
            get
            {
                return _MiejsceRotacja;
            }
            set
            {
                _MiejsceRotacja = value;
            }
        }

        public int MiejsceZaokraglenie
        {
            get
            {
                return _MiejsceZaokraglenie;
            }
            set
            {
                _MiejsceZaokraglenie = value;
            }
        }

        public int OpisRotacja
        {
            get
            {
                return _OpisRotacja;
            }
            set
            {
                _OpisRotacja = value;
            }
        }

        public int OpisFontSize
        {
            get
            {
                return _OpisFontSize;
            }
            set
            {
                _OpisFontSize = value;
            }
        }

        #endregion

        #endregion

        #region Constructors

        public StylMiejsca()
        {
        }

        /// <summary>
        /// Delegates with an empty prefix, so the columns are read under their plain names, e.g.
        /// "mst_id".
        /// </summary>
        public StylMiejsca(DataRow row) : this(row, "")
        {
        }

        /// <summary>
        /// The prefix is prepended to every column name, so the same mapping can read a row whose
        /// style columns carry an extra prefix. For example, prefix "s_" reads "s_mst_id" and
        /// "s_mst_nazwa".
        /// </summary>
        public StylMiejsca(DataRow row, String prefix)
        {
            // Id and Nazwa are not declared here; they are set on the base object from the row.
            Id = DBHelper.GetIntVal(prefix + "mst_id", row);
            Nazwa = DBHelper.GetStringVal(prefix + "mst_nazwa", row);
            _WolneTloKolor = DBHelper.GetStringVal(prefix + "mst_wolnetlokolor", row);
            _WolneFontKolor = DBHelper.GetStringVal(prefix + "mst_wolnefontkolor", row);
            _WolneRamkaKolor = DBHelper.GetStringVal(prefix + "mst_wolneramkakolor", row);
            _Opis = DBHelper.GetStringVal(prefix + "mst_opis", row);
            _MiejsceRotacja = DBHelper.GetIntVal(prefix + "mst_miejscerotacja", row);
            _MiejsceZaokraglenie = DBHelper.GetIntVal(prefix + "mst_miejscezaokraglenie", row);
            _OpisRotacja = DBHelper.GetIntVal(prefix + "mst_opisrotacja", row);
            _OpisFontSize = DBHelper.GetIntVal(prefix + "mst_opisfontsize", row);
        }

        #endregion

        #region Static Functions

        /// <summary>
        /// Runs an unfiltered query on the whole style table and turns each row into one
        /// StylMiejsca.
        /// </summary>
        public static List<StylMiejsca> GetData()
        {
            List<StylMiejsca> style = new List<StylMiejsca>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_miejscastyle");

            // Blocks on the query task through Result. The second argument names the result table,
            // and the Contains check below looks it up by that same name.
            DataSet dataSet = (DataSet)iDB.instance.Query(qb.GetQuery(), "MiejscaStyle").Result;

            // When the named table is absent, an empty list is returned rather than null.
            if (dataSet.Tables.Contains("MiejscaStyle"))
            {
                foreach (var item in dataSet.Tables["MiejscaStyle"].Rows)
                {
                    StylMiejsca styl = new StylMiejsca((DataRow)item);

                    style.Add(styl);
                }
            }
            return style;
        }

        #endregion

        #region SerializeJson and DeserializeJson

        #endregion

        #region IsEqual and Copy

        #endregion
    }
}
