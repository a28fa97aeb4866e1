/*
 * Makes the DevExpress grid control open with a custom grid view by default, and registers two
 * extra view kinds, one plain and one banded, under string names. Each registrator pairs a name
 * with a constructor for its view class. The control asks for its default view by name, so that
 * name must match the one a registrator reports. Two small event-argument types carry a selected
 * item and a log text.
 */
using System;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.Utils.Menu;
using System.Windows.Forms;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Utils;

using Factory = DevExpress.XtraPrinting.PrintingSystem;
using MenuManager = DevExpress.XtraBars.BarManager;
using System.ComponentModel.Design;
using DevExpress.XtraGrid.Design;
using DevExpress.XtraEditors.Controls;
using AlraRel.DevExpressTools.Grid;


namespace AlraRel.DevExpressTools.Grid
{
    [ToolboxItem(true)]
    public class CustomGridControl : DevExpress.XtraGrid.GridControl
    {
        protected override BaseView CreateDefaultView()
        {
            return CreateView("SingleOrNoSelectionBindableGridView");
        }
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            // Calling the base method first keeps the standard DevExpress views available
            // alongside the two added here.
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new SingleOrNoSelectionBindableGridViewInfoRegistrator());
            collection.Add(new SingleOrNoSelectionBindableBandedGridViewInfoRegistrator());
        }
    }

    public class SingleOrNoSelectionBindableGridViewInfoRegistrator : DevExpress.XtraGrid.Registrator.GridInfoRegistrator
    {
        public override string ViewName
        {
            get { return "SingleOrNoSelectionBindableGridView"; }
        }
        public override BaseView CreateView(GridControl grid)
        {
            return new SingleOrNoSelectionBindableGridView(grid);
        }
    }
    public class SelectedItemChangedEventArgs : EventArgs
    {
        public object Item { get; set; }
    }
    public class SingleOrNoSelectionBindableBandedGridViewInfoRegistrator : DevExpress.XtraGrid.Registrator.BandedGridInfoRegistrator
    {
        public override string ViewName
        {
            // Only the non-banded view is the default, so this view is used only when it is
            // requested by this name.
            get { return "SingleOrNoSelectionBindableBandedGridView"; }
        }
        public override BaseView CreateView(GridControl grid)
        {
            return new SingleOrNoSelectionBindableBandedGridView(grid);
        }
    }
    public class LogArgs : EventArgs
    {
        /// <summary>
        /// Carries the message text for a log event.
        /// </summary>
        public string Text { get; set; }
    }
}
