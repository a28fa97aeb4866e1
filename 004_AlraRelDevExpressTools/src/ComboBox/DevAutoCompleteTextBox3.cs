/*
 * A DevExpress popup edit that shows autocomplete suggestions in a list box inside its popup. Text
 * typed into the mask box goes one of two ways: in CustomFilter mode it raises DataSourceRequest,
 * and otherwise it is filtered locally by FilterList. The resulting list is pushed through
 * ListBoxDataSource, which opens or closes the popup. While the popup is open its size is
 * recomputed whenever the list's data changes. Enter, or a click on a row, confirms the choice
 * through SelectAndClose, which sets SelectedItem and raises SelectionConfirmed. BeginInit must
 * come before EndInit, because EndInit puts the list into the popup and hooks the text handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using System.Linq;


namespace AlraRel.DevExpressTools.ComboBox {
	public class DevAutoCompleteTextBox3 : PopupContainerEdit, ISupportInitialize, INotifyPropertyChanged {
		bool _ShowComboButton = false;
		object _SelectedItem;
		PopupContainerControl popupContainerControl1;
		ListBoxControl listBoxControl1;
		/// <summary>
		/// Set only at the end of EndInit; before that, ShowComboButton just stores its value, and
		/// EndInit applies it.
		/// </summary>
		bool initialized;

		/// <summary>
		/// GetPopupWidth ignores any value of zero or below, not only -1.
		/// </summary>
		[Browsable(true), Category("DevAutoCompleteTextBox3"), Description("Minimalna szerokość okna podpowiedzi. -1 - oznacza szerokośc textboxa")]
		public int PopupMinWidth { get; set; } = -1;
		[Browsable(true), Category("DevAutoCompleteTextBox3"), Description("Maksymalna szerokość okna podpowiedzi. -1 - oznacza szerokośc textboxa")]
		public int PopupMaxWidth { get; set; } = -1;
		[Browsable(true), Category("DevAutoCompleteTextBox3"), Description("Maksymalna ilość wyświetlonych podpowiedzi bez przewijania")]
		public int MaxEntriesShown { get; set; } = 5;
		[Browsable(true), Category("DevAutoCompleteTextBox3"), Description("Maksymalna ilość podpowiedzi. Powyżej tej ilości podpowiedzi nie będą wyświetlone ( ShowWhenOverMax = false), lub będzie wyświetlone tylko tyle ( ShowWhenOverMax = true)")]
		public int MaxEntriesToSuggest { get; set; } = 20;
		/// <summary>
		/// Kept up to date by ListBoxControl1_SelectedIndexChanged1 so that a click can tell
		/// whether it landed on the row that was already selected.
		/// </summary>
		int lastSelectedIndex = -1;
		IContainer components;
		RepositoryItemPopupContainerEdit fProperties;

		public DevAutoCompleteTextBox3() {
			InitializeComponent();
			popupContainerControl1 = new PopupContainerControl();
			listBoxControl1 = new ListBoxControl();
			listBoxControl1.Click += ListBoxControl1_Click;
			listBoxControl1.SelectedIndexChanged += ListBoxControl1_SelectedIndexChanged1;
			base.Properties.TextEditStyle = TextEditStyles.Standard;
			base.Properties.ShowPopupCloseButton = false;
			base.Properties.PopupSizeable = false;
			// Focus stays in the text box, so arrow keys and Enter still reach the KeyDown handler
			// while the popup is open.
			base.Properties.FocusPopupControl = false;
			this.Popup += DevAutoCompleteTextBox3_Popup;
			CloseUp += DevAutoCompleteTextBox3_CloseUp;
			this.KeyDown += DevAutoCompleteTextBox3_KeyDown;
			this.LostFocus += DevAutoCompleteTextBox3_LostFocus;
			QueryPopUp += DevAutoCompleteTextBox3_QueryPopUp;


		}

		/// <summary>
		/// With empty text the list is refilled with the whole DataSource, unfiltered; the popup is
		/// cancelled whenever the list ends up empty, including when DataSource is null.
		/// </summary>
		private void DevAutoCompleteTextBox3_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (string.IsNullOrEmpty(this.Text))
			{
				listBoxControl1.DataSource = DataSource;
			}

			if (listBoxControl1.ItemCount == 0)
			{
				e.Cancel = true;
			}
		}

		public event EventHandler<DataSourceRequestEventArgs> DataSourceRequest;
		public event EventHandler<SelectionEventArgs> SelectionConfirmed;
		public new event PropertyChangedEventHandler PropertyChanged;

		public Font PopupFont {
			get {
				return listBoxControl1.Appearance.Font;
			}
			set {
				listBoxControl1.Appearance.Font = value;
			}
		}

		public bool ClearTextAfterSelection { get; set; }

		public bool AllowRegExSearch { get; set; }

		public object DataSource { get; set; }

		/// <summary>
		/// The popup stays open only when there are items and the text is not empty, so clearing
		/// the text hides the suggestions.
		/// </summary>
		public object ListBoxDataSource {
			set {
				listBoxControl1.DataSource = value;
				if(listBoxControl1.ItemCount > 0 && !string.IsNullOrEmpty(this.Text)) {
					ShowPopup();
				} else {
					ClosePopup();
				}
			}
		}

		public string DisplayMember {
			get {
				return listBoxControl1.DisplayMember;
			}
			set {
				listBoxControl1.DisplayMember = value;
			}
		}

		public string ValueMember {
			get {
				return listBoxControl1.ValueMember;
			}
			set {
				listBoxControl1.ValueMember = value;
			}
		}

		public DataSourceMode DataSourceMode { get; set; }

		public bool ShowComboButton {
			get {
				return _ShowComboButton;
			}
			set {
				_ShowComboButton = value;
				if(initialized) {
					if(((RepositoryItemButtonEdit)this.Properties).Buttons.Count > 0)
						((RepositoryItemButtonEdit)this.Properties).Buttons[0].Visible = ShowComboButton;
				}
			}
		}

		/// <summary>
		/// Maps to NullValuePrompt, the prompt the editor shows while it has no value.
		/// </summary>
		public string HintText {
			get {
				return ((RepositoryItemTextEdit)this.Properties).NullValuePrompt;
			}
			set {
				((RepositoryItemTextEdit)this.Properties).NullValuePrompt = value;
			}
		}

		/// <summary>
		/// Set only by SelectAndClose; PropertyChanged fires on every set, even when the value is
		/// unchanged.
		/// </summary>
		public object SelectedItem {
			get {
				return _SelectedItem;
			}
			private set {
				_SelectedItem = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedItem"));
			}
		}

		/// <summary>
		/// Focus moving into the list does not clear the text, so clicking a suggestion keeps what
		/// was typed.
		/// </summary>
		void DevAutoCompleteTextBox3_LostFocus(object sender, EventArgs e) {
			if(!listBoxControl1.Focused) {
				this.ResetText();
			}
		}



		/// <summary>
		/// Keys are handled only while the popup is open. Up and Down keep the index within 0 to
		/// ItemCount-1; with 3 items at index 2, Down leaves it at 2. Both are marked handled, so
		/// the caret does not move, but Return is not.
		/// </summary>
		void DevAutoCompleteTextBox3_KeyDown(object sender, KeyEventArgs e) {
			if(IsPopupOpen) {
				if(e.KeyData == Keys.Return) {
					SelectAndClose();
				} else if(e.KeyData == Keys.Down) {
					if(listBoxControl1.SelectedIndex < listBoxControl1.ItemCount - 1)
						listBoxControl1.SelectedIndex += 1;
					e.Handled = true;
				} else if(e.KeyData == Keys.Up) {
					if(listBoxControl1.SelectedIndex > 0)
						listBoxControl1.SelectedIndex -= 1;
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// The list's selection is read before the popup closes. CancelPopup is used when
		/// ClearTextAfterSelection is set and ClosePopup otherwise. SelectedItem is assigned before
		/// SelectionConfirmed fires, so its handlers already see the new value.
		/// </summary>
		private void SelectAndClose() {
			var si = listBoxControl1.SelectedItem;
			if(ClearTextAfterSelection) {
				CancelPopup();
			} else {
				ClosePopup();
			}
			SelectedItem = si;
			SelectionConfirmed?.Invoke(this, new SelectionEventArgs() { SelectedItem = si });
		}

		/// <summary>
		/// A click on the row that is already selected confirms at once. Otherwise a one-shot
		/// handler is attached, so the selection change that comes with the click does the
		/// confirming.
		/// </summary>
		void ListBoxControl1_Click(object sender, EventArgs e) {
			if(lastSelectedIndex == listBoxControl1.SelectedIndex) {
				SelectAndClose();
			} else {
				listBoxControl1.SelectedIndexChanged += ListBoxControl1_SelectedIndexChanged;
			}
		}

		void ListBoxControl1_SelectedIndexChanged1(object sender, EventArgs e) {
			this.lastSelectedIndex = listBoxControl1.SelectedIndex;
		}

		void ListBoxControl1_SelectedIndexChanged(object sender, EventArgs e) {
			// Unsubscribes itself first, so each subscription confirms only once.
			listBoxControl1.SelectedIndexChanged -= ListBoxControl1_SelectedIndexChanged;
			SelectAndClose();
		}

		void ListBoxControl1_DataSourceChanged(object sender, EventArgs e) {
			UpdateSize();
		}

		/// <summary>
		/// DataSourceChanged is watched only while the popup is open, so a refilled list resizes
		/// the visible popup. CloseUp removes the handler, so repeated openings do not stack copies
		/// of it.
		/// </summary>
		void DevAutoCompleteTextBox3_Popup(object sender, EventArgs e) {
			UpdateSize();
			listBoxControl1.DataSourceChanged += ListBoxControl1_DataSourceChanged;
		}

		void DevAutoCompleteTextBox3_CloseUp(object sender, CloseUpEventArgs e) {
			listBoxControl1.DataSourceChanged -= ListBoxControl1_DataSourceChanged;
		}

		/// <summary>
		/// Every change to the text restarts the lookup. In CustomFilter mode the event carries
		/// only the current text, and nothing from the handler is read back here.
		/// </summary>
		void MaskBox_TextChanged(object sender, EventArgs e)
		{
			if (DataSourceMode == DataSourceMode.CustomFilter)
			{
				DataSourceRequestEventArgs dataSourceRequestEventArgs = new DataSourceRequestEventArgs() { Text = this.Text };
				DataSourceRequest?.Invoke(this, dataSourceRequestEventArgs);
			}
			else
			{
				this.ListBoxDataSource = this.FilterList();
			}
		}


		void UpdateSize() {
			var form = ((IPopupControl)this).PopupWindow;
			var height = this.GetPopupHeight();
			var width = this.GetPopupWidth();
			Size size = new Size(width, height);
			form.Bounds = CalcPopupFormBounds(size);
		}

		/// <summary>
		/// Example: with Width 200, PopupMinWidth 150, BestColumnWidth 180 and PopupMaxWidth 160, w
		/// goes 150, then 180, then is clamped to 160. If PopupMaxWidth were 100, which is below
		/// the minimum, the width falls back to Width, 200.
		/// </summary>
		int GetPopupWidth() {
			BaseListBoxViewInfo bliv = (BaseListBoxViewInfo)listBoxControl1.GetViewInfo();
			int w = Width;
			if(PopupMinWidth > 0) { w = PopupMinWidth; }
			if(w < bliv.BestColumnWidth) w = bliv.BestColumnWidth;
			if(PopupMaxWidth > 0) {
				if(PopupMaxWidth < PopupMinWidth) {
					w = this.Width;
				}else if(w > PopupMaxWidth) { 
					w = PopupMaxWidth;
				}
			}
			
			return w;
		}

		int GetPopupHeight() {
			BaseListBoxViewInfo bliv = (BaseListBoxViewInfo)listBoxControl1.GetViewInfo();
			// Example: with ItemHeight 18, 12 items and MaxEntriesShown 5, the height is 18*5+5 =
			// 95.
			int items = Math.Min(listBoxControl1.ItemCount, MaxEntriesShown);
			return bliv.ItemHeight * items + 5; //we add 5 pixels to make sure a vertical scroll bar is not shown
		}

		/// <summary>
		/// An IList is used as is and an IListSource through GetList(); any other non-null source
		/// throws NotImplementedException.
		/// </summary>
		private IList GetDatasourceList()
		{
			if (DataSource == null)
				return null;

			IList arr;
			if (DataSource is IList)
			{
				arr = DataSource as IList;
			}
			else if (DataSource is IListSource)
			{
				arr = (DataSource as IListSource).GetList();
			}
			else
			{
				throw new NotImplementedException();
			}

			return arr;
		}

		/// <summary>
		/// An item matches on its ToString() or, failing that, on any of its IAutoCompleteEntry
		/// MatchStrings. It is added at most once, thanks to the inner break.
		/// </summary>
		protected object FilterList()
		{
			var arr = GetDatasourceList();

			if (arr == null)
				return null;


			int cnt = 0;
			List<object> ret = new List<object>();

			if (DataSourceMode == DataSourceMode.NoFilter)
			{
				if (MaxEntriesToSuggest < 0)
				{
					ret.AddRange(arr.Cast<object>());
				}
				else
				{
					var r = arr.Cast<object>().Take(MaxEntriesToSuggest);
					ret.AddRange(r);
				}

			}
			else if (AllowRegExSearch == false)
			{
				foreach (var o in arr)
				{
					// Case-insensitive prefix match done through ToUpper(); typing "ba" matches
					// "Banana" but "an" does not.
					if (o.ToString().ToUpper().StartsWith(this.Text.ToUpper()))
					{
						cnt++;
						ret.Add(o);
					}
					else if (o is IAutoCompleteEntry)
					{
						foreach (var s in (o as IAutoCompleteEntry).MatchStrings)
						{
							if (s.ToUpper().StartsWith(this.Text.ToUpper()))
							{
								cnt++;
								ret.Add(o);
								break;
							}
						}
					}
					// Checked after each item, so the loop stops as soon as the number of matches
					// reaches the cap.
					if (MaxEntriesToSuggest > 0)
						if (cnt >= MaxEntriesToSuggest) { break; }

				}
			}
			else
			{
				// Despite the flag's name, this branch does an ordinal, case-insensitive substring
				// search, so "an" does match "Banana".
				foreach (var o in arr)
				{
					if (o.ToString().IndexOf(this.Text, StringComparison.OrdinalIgnoreCase) >= 0)
					{ 
						cnt++;
						ret.Add(o);
					}
					else if (o is IAutoCompleteEntry)
					{
						foreach (var s in (o as IAutoCompleteEntry).MatchStrings)
						{
							if (s.IndexOf(this.Text, StringComparison.OrdinalIgnoreCase) >= 0)
							{ 
								cnt++;
								ret.Add(o);
								break;
							}
						}
					}
					if (MaxEntriesToSuggest > 0)
						if (cnt >= MaxEntriesToSuggest) { break; }

				}
			}

			return ret;
		}


		#region ISupportInitialize
		/// <summary>
		/// Must be paired with EndInit, which completes both controls' initialization.
		/// </summary>
		public void BeginInit() {
			((ISupportInitialize)popupContainerControl1).BeginInit();
			((ISupportInitialize)listBoxControl1).BeginInit();
			listBoxControl1.Dock = DockStyle.Fill;
		}
		public void EndInit() {
			// The text handler is attached only here, so typing never produces suggestions until
			// EndInit has run.
			this.MaskBox.TextChanged += MaskBox_TextChanged;

			base.Properties.PopupControl = popupContainerControl1;
			popupContainerControl1.Controls.Add(listBoxControl1);
			((ISupportInitialize)listBoxControl1).EndInit();
			((ISupportInitialize)popupContainerControl1).EndInit();
			if(((RepositoryItemButtonEdit)this.Properties).Buttons.Count > 0)
				((RepositoryItemButtonEdit)this.Properties).Buttons[0].Visible = ShowComboButton;
			initialized = true;
		}
		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Only the designer container is disposed here; the popup control and the list box are
			// left to the base Dispose.
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.fProperties = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
			((System.ComponentModel.ISupportInitialize)(this.fProperties)).BeginInit();
			this.SuspendLayout();
			// 
			// fProperties
			// 
			this.fProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.fProperties.Name = "fProperties";
			// 
			// DevAutoCompleteTextBox3
			// 
			((System.ComponentModel.ISupportInitialize)(this.fProperties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}

	public class DataSourceRequestEventArgs : EventArgs {
		public string Text { get; set; }
	}
}
