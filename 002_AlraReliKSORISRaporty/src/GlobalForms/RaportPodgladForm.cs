/*
 * Shows a generated report in a preview and lets the user print it to the default printer, print
 * it through a printer dialog, or export it to PDF, XLS or XLSX. Assigning RaportXR binds the
 * report's printing system to the preview control and builds the document. The print and save
 * buttons stay disabled until pages are built. Changing page orientation in the preview
 * regenerates the report through Raport.Generate. Window size and maximized state are read from
 * ConfigRaporty on construction and written back on each resize.
 */
using DevExpress.XtraPrinting.Preview;
using DevExpress.XtraReports.UI;
using log4net;
using AlraRel.DevExpressTools;
using AlraRel.DevExpressTools.Forms;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    public partial class RaportPodgladForm : DevForm
    {
		/// <summary>
		/// Must be set before the user changes orientation, because the page-settings handler calls
		/// Raport.Generate on it.
		/// </summary>
		private Raporty.Raport _Raport;
		public Raporty.Raport Raport
		{
			get { return _Raport; }
			set { _Raport = value; }
		}

		private DevExpress.XtraReports.UI.XtraReport _RaportXR;
		public DevExpress.XtraReports.UI.XtraReport RaportXR
		{
			get { return _RaportXR; }
			set
			{
				_RaportXR = value;
				// The preview control is switched to the new report's printing system before the
				// document is built, so the build shows in the preview.
				this.devPrintControl1.PrintControl.PrintingSystem = _RaportXR.PrintingSystem;
				_RaportXR.CreateDocument(true);
				devPrintControl1.PrintControl.PrintingSystem.AfterBuildPages += PrintingSystem_AfterBuildPages;
			}
		}

		/// <summary>
		/// Enables the three buttons that the designer leaves disabled.
		/// </summary>
		private void PrintingSystem_AfterBuildPages(object sender, System.EventArgs e)
		{
			btnDrukujDomyslna.Enabled = true;
			btnDrukujInna.Enabled = true;
			btnZapisz.Enabled = true;
		}

		public RaportPodgladForm()
		{
			InitializeComponent();
			if (ConfigRaporty.W_Podglad_Maximized)
				this.WindowState = FormWindowState.Maximized;
			else
			{
				// The saved size is used only if it fits the primary screen's working area;
				// otherwise the designer size stays.
				if (ConfigRaporty.W_Podglad_Height <= Screen.PrimaryScreen.WorkingArea.Height && ConfigRaporty.W_Podglad_Width <= Screen.PrimaryScreen.WorkingArea.Width)
					this.Size = new Size(ConfigRaporty.W_Podglad_Width, ConfigRaporty.W_Podglad_Height);
			}				
		}

		private void RaportPodgladForm_Load(object sender, System.EventArgs e)
		{
			// These handlers are attached in Load, so the size set in the constructor does not
			// fire Resize and write back to the config.
			devPrintControl1.PrintControl.PrintingSystem.PageSettingsChanged += PrintingSystem_PageSettingsChanged;
			this.Resize += RaportPodgladForm_Resize;
		}

		private void PrintingSystem_PageSettingsChanged(object sender, EventArgs e)
		{
			// The report is regenerated only when the preview's orientation differs from the
			// report's. Assigning RaportXR installs a new printing system, so the handler is
			// removed from the old one and then attached to the new one.
			if (RaportXR.Landscape != devPrintControl1.PrintControl.PrintingSystem.PageSettings.Landscape)
			{
				devPrintControl1.PrintControl.PrintingSystem.PageSettingsChanged -= PrintingSystem_PageSettingsChanged;
				RaportXR = Raport.Generate(new Dictionary<string, object> { { "landscape", devPrintControl1.PrintControl.PrintingSystem.PageSettings.Landscape } });
				devPrintControl1.PrintControl.PrintingSystem.PageSettingsChanged += PrintingSystem_PageSettingsChanged;
			}

		}

		private void btnZamknij_Click(object sender, System.EventArgs e)
		{
			// Closing always returns OK.
			DialogResult = DialogResult.OK;
		}

		private void btnZapisz_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (sfDialog.ShowDialog(this) == DialogResult.OK)
				{
					// FilterIndex is 1-based and follows the filter order PDF, XLS, XLSX. The
					// extension must match the chosen type; for example, "a.pdf" saved with the
					// XLS entry selected throws.
					switch (sfDialog.FilterIndex)
					{
						case (1):
							if (Path.GetExtension(sfDialog.FileName).ToLower() != ".pdf")
								throw new iKsorisException("Nieprawidłowe rozszerzenie");
							devPrintControl1.PrintControl.PrintingSystem.ExportToPdf(sfDialog.FileName);
							break;
						case (2):
							if (Path.GetExtension(sfDialog.FileName).ToLower() != ".xls")
								throw new iKsorisException("Nieprawidłowe rozszerzenie");
							devPrintControl1.PrintControl.PrintingSystem.ExportOptions.Xls.ShowGridLines = true;
							devPrintControl1.PrintControl.PrintingSystem.ExportOptions.Xls.RawDataMode = true;
							devPrintControl1.PrintControl.PrintingSystem.ExportToXls(sfDialog.FileName);
							break;
						case (3):
							if (Path.GetExtension(sfDialog.FileName).ToLower() != ".xlsx")
								throw new iKsorisException("Nieprawidłowe rozszerzenie");
							devPrintControl1.PrintControl.PrintingSystem.ExportToXlsx(sfDialog.FileName);
							break;
						default:
							throw new iKsorisException("Nieznany format pliku");
					}
				}
			}
			catch (iKsorisException ex)
			{
				ex.log();
				ex.Show(this);
			}
			catch (IOException ex)
			{
				// File-system and access errors are wrapped so they are logged and shown like the
				// application's own errors.
				iKsorisException ex2 = new iKsorisException("Błąd zapisu pliku", ex.Message, ex);
				ex2.log();
				ex2.Show(this);
			}
			catch (UnauthorizedAccessException ex)
			{
				iKsorisException ex2 = new iKsorisException("Błąd zapisu pliku", ex.Message, ex);
				ex2.log();
				ex2.Show(this);
			}
		}

		private void btnDrukujDomyslna_Click(object sender, EventArgs e)
		{
			try
			{
				RaportXR.Print();
			}
			catch(iKsorisException ex)
			{
				ex.Show(this);
				ex.log();
			}
			catch (Exception ex)
			{
				// Any other printing failure is wrapped, with its message appended.
				var iex = new iKsorisException("Błąd podczas wydruku", "Błąd podczas wydruku - " + ex.Message, ex);
				iex.Show(this);
				iex.log();
			}
		}

		private void btnDrukujInna_Click(object sender, EventArgs e)
		{
			try
			{
				// Sets the system print dialog as the dialog that PrintDialog uses.
				PrintDialogRunner.Instance = new SystemPrintDialogRunner();
				RaportXR.PrintDialog();
			}
			catch (iKsorisException ex)
			{
				ex.Show(this);
				ex.log();
			}
			catch (Exception ex)
			{
				var iex = new iKsorisException("Błąd podczas wydruku", "Błąd podczas wydruku - " + ex.Message, ex);
				iex.Show(this);
				iex.log();
			}
		}

		private void RaportPodgladForm_Resize(object sender, EventArgs e)
		{
			// When the window is maximized, the stored width and height are the maximized
			// dimensions.
			ConfigRaporty.W_Podglad_Maximized = this.WindowState == FormWindowState.Maximized;
			ConfigRaporty.W_Podglad_Height = this.Height;
			ConfigRaporty.W_Podglad_Width = this.Width;
		}
	}
}
