/*
 * Holds one chosen BaseObject for a report filter and shows its Nazwa in a button editor whose
 * first button opens a picker dialog and whose second clears the choice. Which picker opens, and
 * which lookup restores a saved value, both depend on DataName. Every change goes through the
 * Value setter, which refreshes the text and calls UpdateItem. When a value is set, GetFilterData
 * writes a header entry, the object's Id as both a JSON setting and a DB parameter, and an
 * optional SQL fragment. UpdateValuesJSON reads the same bare Id back.
 */
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class BaseObjectFilter : BaseFilter
    {
        /// <summary>
        /// Every assignment, whether from the dialog, the clear button or a JSON restore, runs this
        /// setter. That keeps the editor text in step with the object, using an empty text for
        /// null, and notifies the owner through UpdateItem.
        /// </summary>
        public BaseObject Value 
        {   get => _Value; 
            set 
            { 
                _Value = value;
                if (_Value != null)
                    buttonEdit1.Text = _Value.Nazwa;
                else
                    buttonEdit1.Text = string.Empty;
                UpdateItem();
            } 
        }
        private BaseObject _Value;

        public BaseObjectFilter()
        {
            InitializeComponent();
            // GetFilterData casts Settings to BaseObjectFilterSettings to read SQL, so the
            // settings object must be of that type.
            Settings = new BaseObjectFilterSettings();
        }

        public override void UpdateSettings()
        {
            
        }


        /// <summary>
        /// Writes nothing unless a value is chosen. Example: DataName "termin", SQL "t.id = $1" and
        /// Value.Id 12 give DB parameter termin = 12 and SQL entry "t.id = :termin".
        /// </summary>
        public override void GetFilterData(FilterData data)
        {
            if (IsSet())
            {
                // The header key joins the group and display names with a single space.
                data.HeaderParams.Add(Settings.GroupDisplayName + " " + Settings.DisplayName, Value.Nazwa);

                data.JSONSettings.Add(DataName, Value.Id);
                data.DBParams.Add(DataName, Value.Id);

                if (!string.IsNullOrEmpty((Settings as BaseObjectFilterSettings).SQL))
                {
                    data.SQL.Add(DataName, (Settings as BaseObjectFilterSettings).SQL.Replace("$1", ":" + DataName));
                }
            }
        }

        /// <summary>
        /// Expects a bare integer Id under DataName, not an object. A missing key clears Value. A
        /// non-integer token, or a DataName outside the listed cases, leaves Value unchanged.
        /// </summary>
        public override void UpdateValuesJSON(Newtonsoft.Json.Linq.JObject values)
        {
            Newtonsoft.Json.Linq.JToken token = new Newtonsoft.Json.Linq.JObject();

            if (values.TryGetValue(DataName, out token))
            {
                if (token.Type == Newtonsoft.Json.Linq.JTokenType.Integer)
                {
                    // If the lookup throws, the exception is caught and Value keeps its previous
                    // object.
                    try
                    {
                        switch (DataName)
                        {
                            case "termin":
                                Value = Termin.GetDataById((int)token);
                                break;
                            case "dokument_nabywca":
                            case "dokument_sprzedawca":
                            case "dokument_odbiorca":
                            case "dokument_platnik":
                            case "dokument_klient":
                            case "rezerwacja_odbiorca":
                            case "rezerwacja_klient":
                            case "rezerwacja_nabywca":
                                Value = Kontrahent.GetDataById((int)token);
                                break;
                            default:
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                Value = null;
            }
        }

        public override bool IsSet()
        {
            if (Value != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Index 0 is the " Wybierz " glyph button and any other index is the Delete button. The
        /// dialog starts from the current Value, and Value changes only when the dialog returns OK.
        /// </summary>
        private void buttonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Index == 0)
            {
                switch (DataName)
                {
                    case "termin":
                        using (TerminWyborForm frm = new TerminWyborForm())
                        {
                            // The as-cast gives the dialog null when the current value is not a
                            // Termin.
                            frm.Termin = Value as Termin;
                            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                Value = frm.Termin;
                        }
                        break;
                    case "dokument_nabywca":
                    case "dokument_sprzedawca":
                    case "dokument_odbiorca":
                    case "dokument_platnik":
                    case "dokument_klient":
                    case "rezerwacja_odbiorca":
                    case "rezerwacja_klient":
                    case "rezerwacja_nabywca":
                        using (KontrahentWyborForm frm = new KontrahentWyborForm())
                        {
                            frm.Kontrahent = Value as Kontrahent;
                            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                Value = frm.Kontrahent;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                Value = null;
            }
        }
    }

    /// <summary>
    /// SQL is a template in which every "$1" becomes a named parameter ":" + DataName.
    /// </summary>
    public class BaseObjectFilterSettings : BaseSettings
    {
        public string SQL { get; set; }
    }
}
