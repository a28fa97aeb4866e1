/*
 * Holds one contractor photo as an Image together with its category id and owning Kontrahent, and
 * stores or removes it through database functions. The DataRow constructor decodes the kzd_zdjecie
 * bytes into an Image. Save turns the image back into bytes and calls f_kontrahencizdjecia_dodaj,
 * while Delete calls f_kontrahencizdjecia_usun. Both pass an action id looked up by name and the
 * logged-in employee's id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using AlraRel.Tools;
using AlraRel.Tools.Common;
using AlraRel.Tools.Images;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class Zdjecie : BaseObject
    {
        /// <summary>
        /// Zdjęcie
        /// </summary>
        public Image Dane { get; set; }

        /// <summary>
        /// Id kategorii, do jakiej należy zdjęcie
        /// </summary>
        public Int32 IdKategoriiZdjec { get; set; }

        /// <summary>
        /// Must be set before Save, which reads Kontrahent.Id.
        /// </summary>
        public Kontrahent Kontrahent { get; set; }

        public Zdjecie()
        {
        }

        public Zdjecie(DataRow row)
        {
            Byte[] image_byte = DBHelper.GetByteArrayVal("kzd_zdjecie", row);
            Dane = ImageHelper.ByteArrayToImage(image_byte);
            IdKategoriiZdjec = DBHelper.GetIntVal("kzd_idkategoriizdjec", row);
            Id = DBHelper.GetIntVal("kzd_id", row);
        }

        public void Save()
        {
            // Save only inserts: a photo that already has an Id is left untouched, so changes to
            // Dane or to the category of a stored photo are not written here.
            if (this.Id == 0)
            {                
                DBQueryBuilder builder = new DBQueryBuilder();
                builder.AppendFrom("f_kontrahencizdjecia_dodaj(:id_akcji, :id_wykonawcy, :id_kontrahenta, :id_kategorii_zdjec_kontrahenta, :zdjecie) ");
                // The action id is looked up by module and action name on each save.
                builder.SetParamValue("id_akcji", DBHelper.ParseIntToDB(Akcja.GetByName("kontrahenci", "dodanie-zdjecia").Id));                
                builder.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));                        
                builder.SetParamValue("id_kontrahenta", DBHelper.ParseIntToDB(Kontrahent.Id));
                builder.SetParamValue("id_kategorii_zdjec_kontrahenta", DBHelper.ParseIntToDB(IdKategoriiZdjec));                
                // With no image the photo column is sent as database NULL.
                if (Dane != null)
                {
                    builder.SetParamValue("zdjecie", DBHelper.ParseByteArrayToDB(ImageHelper.ImageToByteArray(Dane)));
                }
                else
                {
                    builder.SetParamValue("zdjecie", DBNull.Value);
                }
                
                Dictionary<string, string> return_types = new Dictionary<string, string>();
                // Declares the integer result of the insert function to Exec2; this method does
                // not read the returned value.
                return_types.Add("id_zdjecia", "integer");                

                String dbQuery = builder.GetQuery(false);                
                Database.iDB.instance.Exec2(dbQuery, return_types);
            }            
        }

        public void Delete()
        {
            // An Id of 0 marks a photo never stored, so there is nothing to delete.
            if (this.Id != 0)
            {
                DBQueryBuilder builder = new DBQueryBuilder();
                builder.AppendFrom("f_kontrahencizdjecia_usun(:id_akcji, :id_wykonawcy, :id_zdjecia) ");
                // Deletion is recorded under the edycja-zdjecia action, not a separate delete
                // action.
                builder.SetParamValue("id_akcji", DBHelper.ParseIntToDB(Akcja.GetByName("kontrahenci", "edycja-zdjecia").Id));                
                builder.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));                
                builder.SetParamValue("id_zdjecia", DBHelper.ParseIntToDB(Id));

                // Left empty because the delete function's result is not needed.
                Dictionary<string, string> return_types = new Dictionary<string, string>();
                                
                String dbQuery = builder.GetQuery(false);
                Database.iDB.instance.Exec2(dbQuery, return_types);             
            }            
        }
    }
}
