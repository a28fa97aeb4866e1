/*
 * Loads parking tickets (BiletParkingowy) and their BiletParkingowyRabat records from the parking
 * schema, and prints a ticket. Each BiletParkingowy is built from one row that joins
 * t_biletyparkingowe with t_wjazdyjednorazowe. The same row also fills its WjazdJednorazowy, whose
 * IdWzorcaWydruku selects the print template. Each GetData turns the recognised filter keys into
 * parameterised WHERE conditions, runs the query, blocks for the result and maps every returned
 * row through the row constructor. Print resolves the template and sends the ticket to its
 * configured printers. GetPattern and PodmienZnacznik hand the template text and the marker values
 * to ParserZnacznikow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.IKSORIS.Printers;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Wydruki;

namespace AlraRel.iKSORIS.Common.Parking
{
    public class BiletParkingowy : BaseObject, IPrintableTicket
    {
        public int IdParkingu { get; set; }
        public int IdWjazduJednorazowego { get; set; }

        public DateTime DataUtworzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }

        public string Numer { get; set; }

        public int Status { get; set; }

        public string StatusString
        {
            get
            {
                // Looks Status up in BiletParkingowyStatus.Statusy on every read; a status with no
                // entry there yields an empty string rather than null.
                var status = BiletParkingowyStatus.Statusy.Where(s => s.Id == Status).FirstOrDefault();
                if (status != null)
                {
                    return status.Nazwa;
                }
                return "";
            }
        }

        public string NumerRejestracyjny { get; set; }

        public int IdAktualnejStrefy { get; set; }

        public decimal ZaplaconaKwotaBrutto { get; set; }

        public DateTime? Wjazd { get; set; }
        public DateTime? WyjazdDo { get; set; }
        public DateTime? DataWydania { get; set; }

        //wskazania
        public Parking Parking
        {
            // Resolved on each access by a linear search of Parking.Parkingi; it returns null when
            // no parking has IdParkingu.
            get => AlraRel.iKSORIS.Common.Parking.Parking.Parkingi.Where(p => p.Id == IdParkingu).FirstOrDefault();
        }

        public WjazdJednorazowy WjazdJednorazowy { get; set; }

        /// <summary>
        /// The row must carry both bpa_ and wje_ columns, as the join in GetData produces, because
        /// the nested WjazdJednorazowy is read from this same row.
        /// </summary>
        public BiletParkingowy(DataRow row)
        {
            Id = DBHelper.GetIntVal("bpa_id", row);
            IdParkingu = DBHelper.GetIntVal("bpa_idparkingu", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("bpa_datautworzenia", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("bpa_datamodyfikacji", row);

            Nazwa = DBHelper.GetStringVal("bpa_nazwa", row);
            Numer = DBHelper.GetStringVal("bpa_numer", row);
            Status = DBHelper.GetIntVal("bpa_status", row);
            NumerRejestracyjny = DBHelper.GetStringVal("bpa_numerrejestracyjny", row);
            IdAktualnejStrefy = DBHelper.GetIntVal("bpa_idaktualnejstrefy", row);
            // The amount is read as a decimal, so any fractional part stored in the column is
            // kept.
            ZaplaconaKwotaBrutto = row["bpa_zaplaconakwotabrutto"] is DBNull ? 0m : Convert.ToDecimal(row["bpa_zaplaconakwotabrutto"]);
            Wjazd = DBHelper.GetDateTimeNullableVal("bpa_wjazd", row);
            WyjazdDo = DBHelper.GetDateTimeNullableVal("bpa_wyjazddo", row);
            DataWydania = DBHelper.GetDateTimeNullableVal("bpa_datawydania", row);

            // Built from the same joined row, so Print and GetIdWzorcaWydruku can use the template
            // id without another query.
            WjazdJednorazowy = new WjazdJednorazowy(row);
        }

        public static List<BiletParkingowy> GetData(DBFilterData filter)
        {
            var lst = new List<BiletParkingowy>();
            var queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom($"parking.t_biletyparkingowe");
            // Being an INNER JOIN, a ticket row with no matching wje_id is left out of the result
            // altogether.
            queryBuilder.AppendJoin("INNER JOIN parking.t_wjazdyjednorazowe ON bpa_idwjazdujednorazowego = wje_id");
            // Each recognised key appends one WHERE condition with its own named parameter; keys
            // not listed in the switch are skipped silently.
            foreach (var kvp in filter)
            {
                switch (kvp.Key)
                {
                    case "Id":
                        {
                            queryBuilder.AppendWhere($"bpa_id = :Id");
                            queryBuilder.SetParamValue("Id", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                    case "IdParkingu":
                        {
                            queryBuilder.AppendWhere($"bpa_idparkingu = :IdParkingu");
                            queryBuilder.SetParamValue("IdParkingu", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                    case "Status":
                        {
                            // A single int gives an equality test, and a List<int> or int[] gives
                            // =ANY over an array parameter. Any other value type adds no
                            // condition, so the status filter is dropped.
                            if (kvp.Value is int)
                            {
                                queryBuilder.AppendWhere($"bpa_status= :Status");
                                queryBuilder.SetParamValue("Status", DBHelper.ParseIdToDB(kvp.Value));
                            }
                            else if (kvp.Value is List<int> || kvp.Value is int[])
                            {
                                queryBuilder.AppendWhere($"bpa_status =ANY(:Status)");
                                queryBuilder.SetParamValue("Status", DBHelper.ParseIntArrayToDB(kvp.Value));
                            }
                            break;
                        }
                    case "DataWydaniaOd":
                        {
                            // Both sides are cut to date(), so the From and To bounds include
                            // whole days: a ticket issued late on the To day still matches.
                            queryBuilder.AppendWhere($"date(bpa_datawydania) >= date(:DataWydaniaOd)");
                            queryBuilder.SetParamValue("DataWydaniaOd", DBHelper.ParseDateToDB(kvp.Value));
                            break;
                        }
                    case "DataWydaniaDo":
                        {
                            queryBuilder.AppendWhere($"date(bpa_datawydania) <= date(:DataWydaniaDo)");
                            queryBuilder.SetParamValue("DataWydaniaDo", DBHelper.ParseDateToDB(kvp.Value));
                            break;
                        }
                    case "Numer":
                        {
                            queryBuilder.AppendWhere($"bpa_numer = :Numer");
                            queryBuilder.SetParamValue("Numer", DBHelper.ParseStringToDB(kvp.Value));
                            break;
                        }
                    case "NumerLike":
                        {
                            queryBuilder.AppendWhere($"bpa_numer ILIKE :Numer");
                            // The value is wrapped in % for a case-insensitive substring match. A
                            // null value gives the pattern "%%", which matches every non-null
                            // number.
                            queryBuilder.SetParamValue("Numer", DBHelper.ParseStringToDB("%" + kvp.Value?.ToString() + "%"));
                            break;
                        }
                    case "NumerRejestracyjny":
                        {
                            queryBuilder.AppendWhere($"bpa_numerrejestracyjny = :NumerRejestracyjny");
                            queryBuilder.SetParamValue("NumerRejestracyjny", DBHelper.ParseStringToDB(kvp.Value));
                            break;
                        }
                    case "NumerRejestracyjnyLike":
                        {
                            queryBuilder.AppendWhere($"bpa_numerrejestracyjny ILIKE :NumerRejestracyjny");
                            queryBuilder.SetParamValue("NumerRejestracyjny", DBHelper.ParseStringToDB("%" + kvp.Value?.ToString() + "%"));
                            break;
                        }
                }
            }
            var sql = queryBuilder.GetQuery();
            // Blocks on the query task. If the named table is absent from the DataSet, an empty
            // list is returned instead of throwing.
            var data = (DataSet)Database.iDB.instance.Query(sql, "BiletyParkingowe").Result;
            if (data.Tables.Contains("BiletyParkingowe"))
            {
                foreach (DataRow row in data.Tables["BiletyParkingowe"].Rows)
                {
                    var p = new BiletParkingowy(row);
                    lst.Add(p);
                }
            }
            return lst;
        }
        /// <summary>
        /// Returns null both when no ticket has this id and when more than one row comes back.
        /// </summary>
        public static BiletParkingowy GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", id);

            var biletParkingowy = GetData(filter);
            if (biletParkingowy.Count == 1)
            {
                return biletParkingowy[0];
            }
            return null;
        }

        /// <summary>
        /// Checks run in a fixed order before anything is printed. A template id of 0 throws, an
        /// unknown template throws, and a template with none of its printer numbers registered
        /// throws. Only TicketPrinterException is rewrapped, keeping its message and developer
        /// message. Other exceptions pass through unchanged.
        /// </summary>
        public void Print()
        {
            try
            {
                if (WjazdJednorazowy.IdWzorcaWydruku == 0)
                {
                    throw new iKsorisException("Nie wybrano wzorca wydruku dla tej kategorii", null);
                }

                var wzorzec = PrinterManager.GetWzorzecWydruku(WjazdJednorazowy.IdWzorcaWydruku);
                if (wzorzec == null)
                {
                    throw new iKsorisException("Nieznaleziono wzorca wydruku", null);
                }

                // At least one listed printer must exist. For example, numbers {1,3} with only
                // printer 3 registered passes this check, and the loop then prints on printer 3
                // alone.
                if (!PrinterManager.TicketPrinters.Keys.Any(k => wzorzec.NumeryDrukarek.Contains(k)))
                {
                    throw new iKsorisException("Nieustawiona drukarka numer " + string.Join(",", wzorzec.NumeryDrukarek), null);
                }

                foreach (var id in wzorzec.NumeryDrukarek)
                {
                    if (PrinterManager.TicketPrinters.ContainsKey(id))
                    {
                        ITicketPrinter p = PrinterManager.TicketPrinters[id];
                        // Clearing before adding keeps earlier buffered tickets from printing with
                        // this one; clearing afterwards leaves the shared printer empty for the
                        // next caller.
                        p.Clearbuffer();
                        p.AddTicketToPrintBuffer(this);
                        p.PrintTickets();
                        p.Clearbuffer();

                    }
                }
            }
            catch (TicketPrinterException e)
            {
                throw new iKsorisException(e.Message, e.DeveloperMessage, e);
            }
        }

        public System.Drawing.Bitmap GetSystemImage(int number)
        {
            return null;
        }


        /// <summary>
        /// Returns the WjazdJednorazowy template id whatever alternative number is passed.
        /// </summary>
        public int GetIdWzorcaWydruku(int wzorzecalternatywny)
        {
            return WjazdJednorazowy.IdWzorcaWydruku;
        }

        public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, System.Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {

            // Fetches the raw pattern for this driver and template id, then lets ParserZnacznikow
            // replace its markers using this ticket.
            return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, GetIdWzorcaWydruku(wzorzecalternatywny)), this);
        }

        /// <summary>
        /// Returns a 1-based line of value after removing carriage returns. For example, value
        /// "A\r\nB" with line "2" gives "B". A non-numeric line, or one past the last line, gives
        /// "".
        /// </summary>
        private string GetLine(string value, string line)
        {
            int num = 0;
            if (!int.TryParse(line, out num))
            {
                return "";
            }
            string[] array = value.Replace("\r", "").Split('\n');
            if (array.Length >= num)
            {
                return array[num - 1];
            }
            return "";
        }

        /// <summary>
        /// Missing or non-numeric regex groups leave their numbers at 0. Only KOD is answered here;
        /// every other marker goes to ParserZnacznikow.podmienZnacznik.
        /// </summary>
        public string PodmienZnacznik(System.Text.RegularExpressions.Match m)
        {

            var znacznik = m.Groups["name"].Value;
            int numerPola = 0;
            int.TryParse(m.Groups["numerpola"].Value, out numerPola);
            int numerLini = 0;
            int.TryParse(m.Groups["numerlinii"].Value, out numerLini);
            int maxLen = 0;
            int.TryParse(m.Groups["max_len"].Value, out maxLen);
            string value = "";

            if (znacznik == "KOD")
            {
                value = Numer.ToString();
            }
            else
            {
                return ParserZnacznikow.podmienZnacznik(this, m);
            }
            // A max_len of 0 means no limit. For example, Numer "ABC12345" with max_len 4 gives
            // "ABC1", while max_len 10 returns the whole value.
            if (maxLen > 0 && maxLen < value.Length)
            {
                return value.Substring(0, maxLen);
            }
            return value;
        }
    }

    public class BiletParkingowyRabat : BaseObject
    {
        /// <summary>
        /// These three values are the ones StatusString names; any other Status shows as "-".
        /// </summary>
        public const int STATUS_ZAPISANY = 1;
        public const int STATUS_TYMCZASOWY = 2;
        public const int STATUS_ANULOWANY = 3;
        
        public int IdBiletuParkingowego { get; set; }
        public List<int> IdStref { get; set; }
        public int IdRabatu { get; set; }
        public int IdKoduRabatowego { get; set; }
        public int LiczbaMinut { get; set; }
        public int IdRozliczenia { get; set; }
        public int Status { get; set; }
        public int IdStanowiska { get; set; }
        public int IdPracownika { get; set; }


        //wskazania
        public Rabaty.Rabat Rabat { get; set; }

        public string StatusString
        {
            get
            {
                switch (Status)
                {
                    case STATUS_ZAPISANY:
                        return "ZAPISANY";
                    case STATUS_TYMCZASOWY:
                        return "TYMCZASOWY";
                    case STATUS_ANULOWANY:
                        return "ANULOWANY";

                }

                return "-";
            }
        }

        /// <summary>
        /// The row must also carry the t_rabaty columns from the join in GetData, because Rabat is
        /// read from the same row. IdStref comes from an integer-array column.
        /// </summary>
        public BiletParkingowyRabat(DataRow row)
        {
            Id = DBHelper.GetIntVal("bpr_id", row);
            IdBiletuParkingowego = DBHelper.GetIntVal("bpr_idbiletuparkingowego", row);
            IdStref = DBHelper.GetIntArrayVal("bpr_idstref", row).ToList();
            IdRabatu = DBHelper.GetIntVal("bpr_idrabatu", row);
            IdKoduRabatowego = DBHelper.GetIntVal("bpr_idkodurabatowego", row);
            LiczbaMinut = DBHelper.GetIntVal("bpr_liczbaminut", row);
            IdRozliczenia = DBHelper.GetIntVal("bpr_idrozliczenia", row);
            Status = DBHelper.GetIntVal("bpr_status", row);
            IdStanowiska = DBHelper.GetIntVal("bpr_idstanowiska", row);
            IdPracownika = DBHelper.GetIntVal("bpr_idpracownika", row);
            Rabat = new Rabaty.Rabat(row);
        }

        public static List<BiletParkingowyRabat> GetData(DBFilterData filter)
        {
            var lst = new List<BiletParkingowyRabat>();
            var queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom($"parking.t_biletyparkingowerabaty");
            queryBuilder.AppendJoin("INNER JOIN t_rabaty ON rab_id = bpr_idrabatu");

           // By default only statuses 1 and 2 are loaded, so ANULOWANY rows appear only when a
           // Status filter includes 3.
           List<int> statusy= new List <int>{STATUS_ZAPISANY,STATUS_TYMCZASOWY};

            foreach (var kvp in filter)
            {
                switch (kvp.Key)
                {
                    case "Id":
                        {
                            queryBuilder.AppendWhere($"bpr_id = :Id");
                            queryBuilder.SetParamValue("Id", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                    case "IdBiletuParkingowego":
                        {
                            queryBuilder.AppendWhere($"bpr_idbiletuparkingowego = :IdBiletuParkingowego");
                            queryBuilder.SetParamValue("IdBiletuParkingowego", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                    case "Status":
                        {
                            // A single int, a List<int> or an int[] is accepted; any other value
                            // becomes null and the Count check below throws.
                            statusy = kvp.Value is int s ? new List<int> { s } : (kvp.Value as IEnumerable<int>)?.ToList();
                            break;
                        }
                }
            }
            // A Status filter with an empty list leaves Count at 0. No status condition is then
            // added, so rows of every status, ANULOWANY included, are returned.
            if (statusy.Count > 0)
            {
                queryBuilder.AppendWhere($"bpr_status =ANY(:Statusy)");
                queryBuilder.SetParamValue("Statusy", DBHelper.ParseIntArrayToDB(statusy.ToArray()));
            }
            
            // Ordering by bpr_id keeps the list in ascending id order between calls.
            queryBuilder.AppendOrderBy("bpr_id");
            var sql = queryBuilder.GetQuery();
            var data = (DataSet)Database.iDB.instance.Query(sql, "BiletyParkingoweRabaty").Result;
            if (data.Tables.Contains("BiletyParkingoweRabaty"))
            {
                foreach (DataRow row in data.Tables["BiletyParkingoweRabaty"].Rows)
                {
                    var p = new BiletParkingowyRabat(row);
                    lst.Add(p);
                }
            }
            return lst;
        }
    }
}
