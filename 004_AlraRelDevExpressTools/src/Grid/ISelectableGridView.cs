/*
 * Exposes a view's selected item and selected detail object, both settable.
 */
namespace AlraRel.DevExpressTools.Grid
{
    public interface ISelectableGridView
    {
        object SelectedItem { get; set; }
        object SelectedDetail { get; set; }
    }
}
