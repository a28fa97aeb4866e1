/*
 * Wraps a DevExpress LookUpEdit as a bindable combo box. Setting DataSource turns each source
 * object into a DevBindableComboBoxItem that holds a display text, a key value and the object
 * itself as Tag, optionally preceded by an empty item, and gives that list to the editor.
 * EditValue holds the selected key. SelectedValue, SelectedItem, SelectedItemTag and SelectedIndex
 * are all derived from it, and each EditValue change raises PropertyChanged for those four names
 * so bindings refresh.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Data.Filtering;
using System.Reflection;
using DevExpress.XtraEditors.Controls;

namespace AlraRel.DevExpressTools.ComboBox
{
   public class DevBindableComboBox : LookUpEdit, INotifyPropertyChanged
   {
     /// <summary>
     /// Keeps the caller's sequence as given; the editor itself is bound only to the wrapped list
     /// below.
     /// </summary>
     private IEnumerable _DataSourceBase;

     public bool ScrollEnabled { get; set; } = true;
     public string EmptyLabel { get; set; } = "Wybierz";
     /// <summary>
     /// Key of the leading empty item; the default is a boxed int 0, so it should match the key
     /// type of the real items.
     /// </summary>
     public object EmptyValue { get; set; } = 0;
     public bool EnableEmptyValue { get; set; }  = true;
     private List<DevBindableComboBoxItem> _DataSourceOut = new List<DevBindableComboBoxItem>();

     public DevBindableComboBox()
     {
        // The editor is bound to the wrapper's members, not to the caller's objects; DisplayMember
        // and ValueMember below pick members of the source objects instead.
        Properties.DisplayMember = "DisplayValue";
        Properties.ValueMember = "Value";
        Properties.Columns.Clear();
        Properties.ShowHeader = false;
        ((RepositoryItemButtonEdit) Properties).TextEditStyle = TextEditStyles.HideTextEditor;
        Properties.ShowFooter = false;
        // Stays at one row until DataSource is set and resizes the drop-down.
        Properties.DropDownRows = 1;
        EditValueChanged += new EventHandler(DevBindableComboBox_EditValueChanged);
     }

     public event PropertyChangedEventHandler PropertyChanged;

     private void DevBindableComboBox_EditValueChanged(object sender, EventArgs e)
     {
       Console.WriteLine("DevBindableComboBox_EditValueChanged");
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedIndex"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedItem"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedItemTag"));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedValue"));
     }

     protected override void OnMouseWheel(MouseEventArgs e)
     {
        if (ScrollEnabled)
           base.OnMouseWheel(e);
     }

     /// <summary>
     /// Read only while DataSource is being set, so set these first; changing them later does not
     /// rebuild the items.
     /// </summary>
     public string DisplayMember { get; set; }
     public string ValueMember { get; set; }

     public IEnumerable DataSource
     {
        get
        {
           return _DataSourceBase;
        }
        set
        {
           _DataSourceBase = value;
           _DataSourceOut.Clear();
           // On null the editor keeps the same list instance, now empty, and EditValue is not
           // reset.
           if (_DataSourceBase == null)
              return;
            if (this.EnableEmptyValue)
            {
                // The empty item has no Tag, so SelectedItemTag reads null for it.
                DevBindableComboBoxItem empty = new DevBindableComboBoxItem();
                empty.Value = EmptyValue;
                empty.DisplayValue = EmptyLabel;
                _DataSourceOut.Add(empty);
            }
           foreach (object obj in _DataSourceBase)
           {
              DevBindableComboBoxItem output = new DevBindableComboBoxItem();
              output.Tag = obj;
              // An enum member shows its ComboEnumAttribute name, or its ToString text without
              // one, and is its own key.
              if (obj.GetType().IsEnum)
              {
                 ComboEnumAttribute attribute = GetAttribute<ComboEnumAttribute>((Enum)obj);
                 output.DisplayValue = attribute?.Name ?? obj.ToString();
                 output.Value = obj;
              }
              else
              {
                 if (!string.IsNullOrEmpty(DisplayMember))
                    output.DisplayValue = GetPropertyValue(obj, DisplayMember) as string;
                 else
                    output.DisplayValue = obj.ToString();
                 if (string.IsNullOrEmpty(ValueMember))
                    output.Value = obj;
                 else
                    output.Value = GetPropertyValue(obj, ValueMember);
              }
              _DataSourceOut.Add(output);
           }

           Properties.DataSource = _DataSourceOut;
           // Selects the first item, which is the empty item when it is enabled. For example,
           // three objects with the empty item give four items, and EditValue becomes EmptyValue.
           EditValue = _DataSourceOut.Count > 0 ? GetPropertyValue(_DataSourceOut[0], "Value") : null;

           Properties.Columns.Clear();
           Properties.Columns.Add(new LookUpColumnInfo("DisplayValue"));

           // For example, 4 items give 4 visible rows and 15 items give 10.
           if (_DataSourceOut.Count > 10)
              Properties.DropDownRows = 10;
           else
              Properties.DropDownRows = _DataSourceOut.Count;
        }
     }

      private static TAttribute GetAttribute<TAttribute>(Enum value) where TAttribute : Attribute
      {
        // Matches the enum's constant fields by value and takes the first match, so an alias
        // resolves to the first declared member. A value such as a combined flag with no field of
        // its own gives null.
        var memInfo = value.GetType().GetFields().Where(tField => tField.IsLiteral && tField.GetValue(null).Equals(value)).FirstOrDefault();
        if (memInfo == null) return null;

        return (TAttribute) memInfo.GetCustomAttribute(typeof(TAttribute));
      }

      public object SelectedValue
     {
        get
        {
           if (EditValue == null)
              return null;
           // Null also when EditValue is not the key of any item in the list.
           if (Properties.GetDataSourceRowByKeyValue(EditValue) == null)
              return null;
           else
              return (Properties.GetDataSourceRowByKeyValue(EditValue) as DevBindableComboBoxItem).Value;
        }
        set
        {
           EditValue = value;
        }
     }

     public object SelectedItem
     {
        get
        {
           // Returns the DevBindableComboBoxItem wrapper. Use SelectedItemTag for the source
           // object.
           return GetSelectedDataRow();
        }
     }

     public object SelectedItemTag
     {
       get
       {
            if (this.GetSelectedDataRow() == null)
                return null;
            else
                return (GetSelectedDataRow() as DevBindableComboBoxItem).Tag;

         }
        set
        {
            if (value != null)
            {
                // Expects an original source object and reads its ValueMember; an enum item, or
                // any item when ValueMember is empty, is its own value, as in DataSource. Null
                // selects EmptyValue.
                object newSelectedValue = value.GetType().IsEnum || string.IsNullOrEmpty(ValueMember) ? value : GetPropertyValue(value, ValueMember);
                if (newSelectedValue != EditValue)
                    EditValue = newSelectedValue;
            }
            else
            {
                if (EditValue != EmptyValue)
                    EditValue = EmptyValue;
            }
        }
     }

     public int SelectedIndex
     {
        get
        {
            // The empty item counts as index 0 when present, since its value is not null.
            if(SelectedValue == null)
                return -1;
           object selectedValue = SelectedValue;
           return _DataSourceOut.FindIndex(item => Equals(item.Value, selectedValue));
        }
        set
        {
           // An index at or past the count throws, while a negative index is ignored and leaves
           // the selection unchanged.
           if (_DataSourceOut.Count <= value)
              throw new IndexOutOfRangeException();
           if (value >= 0)
              EditValue = _DataSourceOut[value].Value;
        }
     }

     public int ItemsCount
     {
        get
        {
           return _DataSourceOut.Count;
        }
     }

     private object GetPropertyValue(object ob, string propertyName)
     {
       // Single throws when the type has no public property with this name, so a wrong
       // DisplayMember or ValueMember fails while DataSource is being set.
       return
          ob.GetType().GetProperties()
          .Single(pi => pi.Name == propertyName).GetValue(ob, null);
     }
  }
}
