/*
 * Holds one public, mutable name string for an icon.
 */
namespace DataContractConverter.Models
{
    class IconModel
    {
        public string name;

        public IconModel() 
        {
            // The parameterless constructor leaves name empty rather than null.
            name = "";
        }

        public IconModel(string name) 
        {
            this.name = name;
        }
    }
}
