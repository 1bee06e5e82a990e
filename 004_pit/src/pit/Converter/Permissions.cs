/*
 * Eight button settings of one menu row, all set by MenuConfig.ConvertButtonsToObject.
 */
namespace pit.Converter
{
    class Permissions
    {
        /// <summary>
        /// The global prefix is needed because inside pit.Converter the name DataContractConverter
        /// resolves to the converter class, not to the models namespace.
        /// </summary>
        public global::DataContractConverter.Models.EntityButtonModel save;
        public global::DataContractConverter.Models.EntityButtonModel create;
        public global::DataContractConverter.Models.EntityButtonModel clone;
        public global::DataContractConverter.Models.EntityButtonModel remove;
        public global::DataContractConverter.Models.EntityButtonModel reload;
        public global::DataContractConverter.Models.EntityButtonModel writeableClient;
        public global::DataContractConverter.Models.EntityButtonModel addToCart;
        public global::DataContractConverter.Models.EntityButtonModel downloadCAD;
    }
}
