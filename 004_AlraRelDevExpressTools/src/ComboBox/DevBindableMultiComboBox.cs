/*
 * Wraps each source object in a DevBindableComboBoxItem that holds the object in Tag along with a
 * display text and a value. The editor is bound to this wrapper list, so its EditValue is a list
 * of wrapper values. SelectedItems translates between those checked values and the source objects.
 * When Multiple is false, the EditValueChanged handler enforces a single choice by comparing the
 * current values with those remembered from the previous change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace AlraRel.DevExpressTools.ComboBox
{
    /// <summary>
    /// Lista wielokrotnego wyboru wiązana z kolekcją: EditValue to lista wartości (ValueMember)
    /// zaznaczonych pozycji, SelectedItems to zaznaczone obiekty źródła.
    /// </summary>
    public class DevBindableMultiComboBox : CheckedComboBoxEdit
    {
        private IEnumerable _DataSourceBase;
        /// <summary>
        /// The wrapper list bound as Properties.DataSource. It is rebuilt every time DataSource is
        /// assigned.
        /// </summary>
        private List<DevBindableComboBoxItem> _DataSourceOut = new List<DevBindableComboBoxItem>();
        /// <summary>
        /// Checked values after the last accepted change; used to find which value the user has
        /// just checked.
        /// </summary>
        private List<object> _PreviousValues = new List<object>();
        private string _EmptyLabel = "Wybierz";

        public bool ScrollEnabled { get; set; } = true;

        /// <summary>
        /// Przy false zostaje zaznaczona tylko ostatnio wybrana pozycja.
        /// </summary>
        public bool Multiple { get; set; } = true;

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }

        public DevBindableMultiComboBox()
        {
            // These fixed names point at the wrapper's properties. DisplayMember and ValueMember
            // on this class instead pick properties of the source objects.
            Properties.DisplayMember = "DisplayValue";
            Properties.ValueMember = "Value";
            Properties.EditValueType = EditValueTypeCollection.List;
            Properties.NullText = _EmptyLabel;
            EditValueChanged += new EventHandler(DevBindableMultiComboBox_EditValueChanged);
        }

        /// <summary>
        /// Tekst pokazywany, gdy nic nie jest zaznaczone.
        /// </summary>
        public string EmptyLabel
        {
            get { return _EmptyLabel; }
            set
            {
                _EmptyLabel = value;
                Properties.NullText = value;
                RefreshEditValue();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (ScrollEnabled)
                base.OnMouseWheel(e);
        }

        public IEnumerable DataSource
        {
            get
            {
                return _DataSourceBase;
            }
            set
            {
                // DisplayMember and ValueMember are read only here, so they must be set before
                // DataSource. Without DisplayMember, ToString is used; without ValueMember, the
                // object itself is the value. A display property that is not a string gives null
                // text. Every assignment clears the selection.
                _DataSourceBase = value;
                _DataSourceOut = new List<DevBindableComboBoxItem>();
                if (_DataSourceBase != null)
                {
                    foreach (object obj in _DataSourceBase)
                    {
                        DevBindableComboBoxItem output = new DevBindableComboBoxItem();
                        output.Tag = obj;
                        output.DisplayValue = string.IsNullOrEmpty(DisplayMember) ? obj.ToString() : GetPropertyValue(obj, DisplayMember) as string;
                        output.Value = string.IsNullOrEmpty(ValueMember) ? obj : GetPropertyValue(obj, ValueMember);
                        _DataSourceOut.Add(output);
                    }
                }
                Properties.DataSource = _DataSourceOut;
                EditValue = new List<object>();
            }
        }

        /// <summary>
        /// Zaznaczone obiekty źródła danych, w kolejności źródła. Null czyści zaznaczenie.
        /// </summary>
        public List<object> SelectedItems
        {
            get
            {
                List<object> values = CheckedValues;
                // Results follow source order, not the order of checking. Values are compared with
                // Equals, so several items with equal values are all returned.
                return _DataSourceOut.Where(item => values.Any(v => Equals(v, item.Value))).Select(item => item.Tag).ToList();
            }
            set
            {
                if (value == null)
                {
                    EditValue = new List<object>();
                    return;
                }
                // Source objects are matched with List.Contains, which uses Equals; objects that
                // are not in the source are ignored.
                EditValue = _DataSourceOut.Where(item => value.Contains(item.Tag)).Select(item => item.Value).ToList();
            }
        }

        /// <summary>
        /// With Multiple false and more than one value checked, the handler keeps the first value
        /// that was not in _PreviousValues, or the last value if all of them were. For example,
        /// previous [A], then the user checks B: values [A, B], newest is B, EditValue becomes [B].
        /// That assignment runs this handler again with one value, which is then stored. The early
        /// return keeps [A, B] from being stored.
        /// </summary>
        private void DevBindableMultiComboBox_EditValueChanged(object sender, EventArgs e)
        {
            List<object> values = CheckedValues;
            if (!Multiple && values.Count > 1)
            {
                object newest = values.FirstOrDefault(v => !_PreviousValues.Contains(v)) ?? values.Last();
                EditValue = new List<object>() { newest };
                return;
            }
            _PreviousValues = values;
        }

        private List<object> CheckedValues
        {
            // A null or non-enumerable EditValue gives an empty list.
            get { return (EditValue as IEnumerable)?.Cast<object>().ToList() ?? new List<object>(); }
        }

        /// <summary>
        /// Single throws when the type has no public property with that name.
        /// </summary>
        private object GetPropertyValue(object ob, string propertyName)
        {
            return
               ob.GetType().GetProperties()
               .Single(pi => pi.Name == propertyName).GetValue(ob, null);
        }
    }
}
