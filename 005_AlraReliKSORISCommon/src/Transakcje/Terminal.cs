/*
 * Holds a payment terminal's id, name, MID, TID, creation date and type. It is read from the tpl_
 * columns of a row, or left empty by the default constructor.
 */
using System;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Transakcje
{
    public class Terminal
    {
        public Terminal()
        {
            // A default terminal always has a non-null, empty type.
            Typ = new TerminalTyp();
        }

        public Terminal(DataRow row)
        {
            Id = DBHelper.GetIntVal("tpl_id", row);
            Nazwa = DBHelper.GetStringVal("tpl_nazwa", row);

            // The type is built only when the column exists and is not null; otherwise Typ stays
            // null in this constructor.
            if(DBHelper.ConstainsColumn("tpl_idtyputerminala", row))
                if(DBHelper.GetIntNullableVal("tpl_idtyputerminala", row).HasValue)
                    Typ = new TerminalTyp(row);
            
            Tid = DBHelper.GetStringVal("tpl_tid", row);
            Mid = DBHelper.GetStringVal("tpl_mid", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("tpl_datautworzenia", row);
        }

        public int Id { get; set; }
        public string Nazwa { get; set; }
        public TerminalTyp Typ { get; set; }
        public string Mid { get; set; }
        public string Tid { get; set; }
        public DateTime DataUtworzenia { get; set; }
    }
}
