/*
 * Holds a terminal type's id and name, read from the tty_ columns of a joined row or left at
 * defaults.
 */
using System.Data;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Transakcje
{
    public class TerminalTyp
    {
        public TerminalTyp()
        {
            
        }

        public TerminalTyp(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("tty_id", row);
            this.Nazwa = DBHelper.GetStringVal("tty_nazwa", row);
        }

        public int Id { get; set; }
        public string Nazwa { get; set; }
    }
}
