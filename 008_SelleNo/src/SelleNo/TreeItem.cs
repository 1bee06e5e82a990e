namespace SelleNo
{
    /// <summary>
    /// Eintrag im AttributeBrowser: Klasse (Ordner) oder Attribut.
    /// </summary>
    public class TreeItem
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsFolder { get; set; }

        public TreeItem(string name, string displayName, bool isFolder)
        {
            Name = name;
            DisplayName = displayName;
            IsFolder = isFolder;
        }
    }
}
