using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.Tools.Forms
{
	/// <summary>
	/// Klasa opakowująca definicję listy. Format opakowania <b>[Nazwa](object)(int)(string)</b>.
	/// </summary>
	public class ComboBoxItem :  IComparable
	{
		#region Private Fields
		private string _Nazwa;
		private int _IntValue;
		private string _StringValue;
		private object _Tag;
		#endregion

		#region Constructor
		/// <summary>
		/// Tworzy nową instancje klasy <b>ComboBoxItem</b> z parametrami <i>nazwa</i>, <i>intValue</i> oraz <i>stringValue</i>.
		/// </summary>
		public ComboBoxItem(string nazwa, int intValue, string stringValue)
		{
			this.Nazwa = nazwa;
			this.IntValue = intValue;
			this.StringValue = stringValue;
		}
		
		/// <summary>
		/// Tworzy nową instancje klasy <b>ComboBoxItem</b> z parametrami <i>nazwa</i> oraz <i>intValue</i>.
		/// </summary>
		public ComboBoxItem(string nazwa, int intValue) : this(nazwa, intValue, "")
		{
		}

		/// <summary>
		/// Tworzy nową instancje klasy <b>ComboBoxItem</b> z parametrami <i>nazwa</i> oraz <i>stringValue</i>.
		/// </summary>
		public ComboBoxItem(string nazwa, string stringValue) : this(nazwa, 0, stringValue)
		{
		}

		/// <summary>
		/// Tworzy nową instancje klasy <b>ComboBoxItem</b>.
		/// </summary>
		public ComboBoxItem() : this(string.Empty, 0, string.Empty)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Ustawia i zwraca tekst opakowania. Tekst opakowania jest to tekst wpisywany do pola listy kolumny <b>stringValue</b>.
		/// </summary>
		public string StringValue
		{
			get
			{
				return this._StringValue;
			}
			set
			{
				this._StringValue = value;
			}
		}

		/// <summary>
		/// Ustawia i zwraca tekst opakowania. Tekst opakowania jest to tekst wpisywany do pola listy kolumny <b>intValue</b>.
		/// </summary>
		public int IntValue
		{
			get
			{ 
				return this._IntValue;
			}
			set
			{
				this._IntValue = value;
			}
		}

		/// <summary>
		/// Ustawia i zwraca tekst opakowania. Tekst opakowania jest to tekst wpisywany do pola listy kolumny <b>Nazwa</b>.
		/// </summary>
		public string Nazwa
		{
			get
			{
				return this._Nazwa;
			}
			set
			{
				this._Nazwa = value;
			}
		}

		/// <summary>
		/// Ustawia i zwraca dodatkowy obiekt powiązany z opakowaniem.
		/// </summary>
		public object Tag
		{
			get
			{
				return this._Tag;
			}
			set
			{
				this._Tag = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Zwraca tekst opakowania.
		/// </summary>
		public override string ToString()
		{
			// List controls show this text, and CompareTo sorts by it.
			return this.Nazwa;
		}

		/// <summary>
		/// Metoda generuje kolekcję typu <see cref="System.Collections.Generic.List<ComboBoxItem>"/> opakowujące dane z DataSet'a
		/// </summary>
		/// <param name="datasource">Źródło danych</param>
		/// <param name="dataMember">Tabela danych</param>
		/// <param name="nazwaColumnName">Kolumna, z której będzie pobiery dane dla kontrolky Nazwa ['Text'] opakowania</param>
		/// <param name="intValueColumnName">Kolumna, z której będzie pobiery dane dla intValue opakowania</param>
		/// <param name="stringValueColumnName">Kolumna, z której będzie pobiery dane dla stringValue opakowania</param>
		public static System.Collections.Generic.List<ComboBoxItem> GenerateFromDataSet(DataSet datasource, string dataMember,
			string nazwaColumnName, string intValueColumnName, string stringValueColumnName)
		{
			if (datasource == null)
				throw new NullReferenceException();
			// A missing table also throws here, because looking up a table by an unknown name
			// returns null.
			if (datasource.Tables[dataMember] == null)
				throw new NullReferenceException();

			System.Collections.Generic.List<ComboBoxItem> itms = new System.Collections.Generic.List<ComboBoxItem>();
			foreach(DataRow rw in datasource.Tables[dataMember].Rows)
			{
				ComboBoxItem itm = new ComboBoxItem();
				// An empty column name or a DBNull cell leaves the default ("" or 0). The casts
				// are direct, so the columns must hold exactly string and int values or an
				// InvalidCastException follows.
				if (!string.IsNullOrEmpty(nazwaColumnName) && !rw.IsNull(nazwaColumnName))
					itm.Nazwa = (string)rw[nazwaColumnName];
				if (!string.IsNullOrEmpty(intValueColumnName) && !rw.IsNull(intValueColumnName))
					itm.IntValue = (int)rw[intValueColumnName];
				if (!string.IsNullOrEmpty(stringValueColumnName) && !rw.IsNull(stringValueColumnName))
					itm.StringValue = (string)rw[stringValueColumnName];
				itms.Add(itm);
			}
			return itms;
		}

		public static System.Collections.Generic.List<ComboBoxItem> GenerateFromCollection(IComboBoxItemFactory[] items,
			ComboBoxItem zeroItem)
		{
			System.Collections.Generic.List<ComboBoxItem> itemCollection = new System.Collections.Generic.List<ComboBoxItem>();
			for (int i = 0; i < items.Length; ++i)
			{
				itemCollection.Add(items[i].GetComboBoxItem());
			}
			// zeroItem is inserted after the factory items are built, so it always ends up first.
			// Null means no leading entry.
			if (zeroItem != null)
				itemCollection.Insert(0, zeroItem);
			return itemCollection;
		}

		public static System.Collections.Generic.List<ComboBoxItem> GenerateFromCollection(IComboBoxItemFactory[] items)
		{
			return GenerateFromCollection(items, null);
		}

		/// <summary>
		/// Metoda przeciążająca Equals dla tego obiektu.
		/// </summary>
        public override bool Equals(object obj)
        {
            // Nazwa and Tag take no part in equality. Two items with different names but the same
            // IntValue and StringValue are equal.
            if (this == null || (obj as ComboBoxItem) == null) return false;
            return (this._IntValue == ((ComboBoxItem)obj)._IntValue) && (this.StringValue == ((ComboBoxItem)obj)._StringValue);
        }
		#endregion
		#region IComparable Members

		public int CompareTo(object obj)
		{
			// Compares the two objects' ToString text, which is Nazwa for items of this class. A
			// null obj throws.
			return this.ToString().CompareTo(obj.ToString());
		}
		#endregion
	}
}
