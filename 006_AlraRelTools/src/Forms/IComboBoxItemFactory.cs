namespace AlraRel.Tools.Forms
{
    /// <summary>
    /// Obiekt, który potrafi przedstawić się jako pozycja listy (ComboBoxItem.GenerateFromCollection).
    /// </summary>
    public interface IComboBoxItemFactory
    {
        ComboBoxItem GetComboBoxItem();
    }
}
