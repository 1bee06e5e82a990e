namespace DataGridProvider
{
    /// <summary>
    /// The values are ordinal, so inserting a member shifts the numbers of those after it.
    /// </summary>
    public enum ShowOption
    {
        ShowAsWeek,
        ShowAsmonth
    }

    public enum ItemType
    {
        TextItem,
        CheckboxItem
    }
}
