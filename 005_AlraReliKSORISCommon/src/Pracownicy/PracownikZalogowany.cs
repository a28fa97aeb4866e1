/*
 * Represents the signed-in employee. It loads one employee row together with its authorization and
 * authorization-type data, verifies and enrols TOTP two-factor codes, and decides whether a
 * password change or a second factor is required. Enrolment runs in order: generate a temporary
 * key, show the QR code built from it, then verify a code with PodwojnaAutentykacjaGoogle, which
 * stores the key and clears the temporary one. Without a temporary key, codes are checked against
 * the stored PodwojnaAutentykacjaKlucz. Logout ends the identity-provider session where
 * applicable, records the logout in the database, and always replaces Pracownik.Zalogowany with an
 * empty instance.
 */
using AlraRel.Tools.Common;
using OtpNet;
using QRCoder;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje;
using AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje.Klient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Pracownicy
{
    public class PracownikZalogowany : Pracownik
    {
        /// <summary>
        /// Non-empty only during enrolment; while set, both verification and the QR code use it
        /// instead of the stored key.
        /// </summary>
        public string PodwojnaAutentykacjaKluczTymczasowy { get; set; }

        public PracownikZalogowany() { }
        public PracownikZalogowany(DataRow row) : base(row) { }

        #region STATIC METODY


        /// <summary>
        /// Returns null unless exactly one row matches the id.
        /// </summary>
        public static PracownikZalogowany GetDataById(int id)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_pracownicy");
            qb.AppendOrderBy("pra_aktywny desc,pra_nazwisko,pra_imie,pra_id");
            qb.AppendJoin("LEFT JOIN t_pracownicyautoryzacje ON pra_idautoryzacji = pau_id ");
            qb.AppendJoin("LEFT JOIN t_pracownicyautoryzacjetypy ON pau_idtypu = pat_id");
            qb.AppendWhere(" pra_id = :Id");
            qb.AddParamName("Id", DBHelper.ParseIdToDB(id));
            qb.GetQuery();

            // .Result blocks the calling thread until the query task finishes.
            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "Pracownicy").Result;
            List<PracownikZalogowany> pli = new List<PracownikZalogowany>();

            if (ds.Tables.Contains("Pracownicy"))
            {
                foreach (DataRow row in ds.Tables["Pracownicy"].Rows)
                {
                    PracownikZalogowany p = new PracownikZalogowany(row);
                    pli.Add(p);
                }
            }

            // Both zero rows and more than one row give null.
            if (pli.Count == 1)
                return pli[0];

            return null;
        }

        #endregion


        public void PodwojnaAutentykacjaGoogle(string kod)
        {
            if (!string.IsNullOrEmpty(this.PodwojnaAutentykacjaKluczTymczasowy))
            {
                var totp = new Totp(Base32Encoding.ToBytes(this.PodwojnaAutentykacjaKluczTymczasowy));
                long timeWindowUsed;
                // VerificationWindow(5, 5) accepts codes up to five time steps before or after
                // now; with OtpNet's default 30-second step, that is about ±150 seconds.
                var valid = totp.VerifyTotp(kod, out timeWindowUsed, new VerificationWindow(5, 5));

                if (valid)
                {
                    // The key is persisted before the temporary key is cleared, so later codes are
                    // checked against the stored key.
                    this.UstawKluczPodwojnejAutentykacji(this.PodwojnaAutentykacjaKluczTymczasowy);
                    this.PodwojnaAutentykacjaKluczTymczasowy = "";
                    return;
                }
                else
                {
                    throw new iKsorisException("Błędny kod");
                }
            }
            else
            {
                // Normal sign-in path: the code is checked against the stored key, and a mismatch
                // throws the same error as during enrolment.
                var totp = new Totp(Base32Encoding.ToBytes(this.PodwojnaAutentykacjaKlucz));
                long timeWindowUsed;
                var valid = totp.VerifyTotp(kod, out timeWindowUsed, new VerificationWindow(5, 5));

                if (valid)
                {
                    return;
                }
                else
                {
                    throw new iKsorisException("Błędny kod");
                }
            }
        }

        public void PodwojnaAutentykacjaGenerujKluczTymczasowy()
        {
            // 10 random bytes give an 80-bit secret, which encodes to 16 Base32 characters.
            this.PodwojnaAutentykacjaKluczTymczasowy = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(10));
        }

        public Image PodwojnaAutentykacjaGoogleQR()
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();

            QRCodeData qrCodeData;

            if (string.IsNullOrEmpty(this.PodwojnaAutentykacjaKluczTymczasowy))
            {
                // Builds an otpauth URI with the label IKSORIS2 and 6 digits, in the format
                // authenticator apps read. The stored key is used when no enrolment is in
                // progress.
                qrCodeData = qrGenerator.CreateQrCode("otpauth://totp/IKSORIS2?secret=" + this.PodwojnaAutentykacjaKlucz + "&digits=6", QRCodeGenerator.ECCLevel.Q);
            }
            else
            {
                qrCodeData = qrGenerator.CreateQrCode("otpauth://totp/IKSORIS2?secret=" + this.PodwojnaAutentykacjaKluczTymczasowy + "&digits=6", QRCodeGenerator.ECCLevel.Q);
            }

            // GetGraphic(20) below draws each QR module as 20×20 pixels.
            QRCode qrCode = new QRCode(qrCodeData);

            // Sizing option
            return qrCode.GetGraphic(20);
        }

        #region Autoryzacja 

        /// <summary>
        /// Checks run in order: an explicit flag, no authorization, password policy off, then
        /// password age.
        /// </summary>
        public bool KoniecznaZmianaHasla()
        {
            if (this.WymaganaZmianaHasla)
            {
                return true;
            }

            if (this.Autoryzacja == null)
            {
                return false;
            }

            if (this.Autoryzacja.Typ.PolitykaHasel == false)
            {
                return false;
            }

            // A value of 0 or less turns off expiry. Example: limit 30, last change 31 days ago
            // gives true; no recorded change date gives false.
            if (this.Autoryzacja.HaslaZmianaLiczbaDni > 0)
            {
                if (this.OstatniaZmianaHasla != null)
                {
                    var r = DateTime.Now - this.OstatniaZmianaHasla.Value;

                    if (r.TotalDays >= this.Autoryzacja.HaslaZmianaLiczbaDni)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool KoniecznaPodwojnaAutentykacja()
        {
            // Checking IdAutoryzacji first means Autoryzacja is only dereferenced when an
            // authorization is assigned.
            if (this.IdAutoryzacji > 0)
            {
                if (this.Autoryzacja.PodwojnaAutoryzacja > 0)
                {
                    // A null or empty module list means two-factor authentication applies in every
                    // module; otherwise only in the listed ones, including Config.ID_MODULU.
                    if (this.Autoryzacja.PodwojnaAutoryzacjaModuly == null || this.Autoryzacja.PodwojnaAutoryzacjaModuly.Count() == 0 || this.Autoryzacja.PodwojnaAutoryzacjaModuly.Contains(Config.ID_MODULU))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Wylogowywanie tego pracownika z aplikacji iKSORIS2
        /// </summary>
        public void Logout()
        {
            try
            {
                // Any error here, including a null Autoryzacja, is swallowed so that the database
                // logout below still runs.
                if (this.Autoryzacja.IdTypu == 3)
                {
                    // wylogowanie z Microsoft OAuth (np. Azure AD)
                    PracownikAutoryzacjaClientMSOauth.Wyloguj();
                }
            }
            catch { }

            try
            {
                DBQueryBuilder qb = new DBQueryBuilder();
                qb.AppendSelect(" * ");

                // For module 10 the two-argument form is called, and no module or workstation id
                // is passed.
                if (Config.ID_MODULU == 10)
                {
                    qb.AppendFrom(" f_pracownicy_wyloguj(:IdAkcji, :IdPracownika); ");
                }
                else
                {
                    qb.AppendFrom(" f_pracownicy_wyloguj(:IdAkcji, :IdPracownika,:IdModulu,:IdStanowiska); ");
                }

                qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("index", "wylogowanie").Id));
                qb.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(this.Id));
                qb.SetParamValue("IdModulu", DBHelper.ParseIntToDB(Config.ID_MODULU));

                // The workstation parameter is set only when the query references it.
                if (Config.ID_MODULU != 10)
                {
                    qb.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(AlraRel.iKSORIS.Common.Stanowisko.Aktualne.Id));
                }

                string query = qb.GetQuery();

                // Declares the function's komunikat result column as a string for Exec.
                Dictionary<string, string> rtd = new Dictionary<string, string>();
                rtd.Add("komunikat", "string");

                iDB.instance.Exec(query, rtd);
            }
            catch (Exception ex)
            {
                // On failure the session is cleared before the rethrow; finally also clears it on
                // every path.
                Pracownik.Zalogowany = new PracownikZalogowany();
                throw ex;
            }
            finally
            {
                Pracownik.Zalogowany = new PracownikZalogowany();
            }
        }
    }
}
