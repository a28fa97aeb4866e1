/*
 * Holds one combo box entry: the text to show, the underlying value and an optional tag, each kept
 * in its own backing field.
 */
using System;


namespace AlraRel.DevExpressTools.ComboBox
{
    public class DevBindableComboBoxItem
    {
        public string _DisplayValue;
        public object _Value;
        private object _Tag;
        public virtual string DisplayValue { get => _DisplayValue; set => _DisplayValue = value;  }
        public virtual object Value { get => _Value; set => _Value = value; }
        public Object Tag { get => _Tag; set => _Tag = value; }
    }
}
