/*
 * Describes one toolbar button as an enabled flag, a title and an icon. The parameterless
 * constructor gives a disabled button with a fixed title text and a default IconModel.
 */
using Newtonsoft.Json;

namespace DataContractConverter.Models
{
    class EntityButtonModel
    {
        public bool enable;
        public string title;
        public IconModel icon;
        public EntityButtonModel()
        {
            enable = false;
            title = "########";
            icon = new IconModel();
        }
        public EntityButtonModel(bool enable, string title, IconModel icon)
        {
            this.enable = enable;
            this.title = title;
            this.icon = icon;
        }
    }
}
