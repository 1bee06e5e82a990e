/*
 * One row of the menu configuration file as LINQtoCSV maps it: five attributed columns plus a
 * Permissions object derived from the Buttons column. Assigning Buttons parses it at once into the
 * eight button settings. For that reason the constructor must create Permissions before the reader
 * sets any property.
 */
using System;
using LINQtoCSV;
using DataContractConverter.Models;

namespace pit.Converter
{
    class MenuConfig
    {
        /// <summary>
        /// Raw Buttons text, kept so the getter returns the value as it was read.
        /// </summary>
        private string buttons;

        [CsvColumn(FieldIndex = 1)]
        public string Classname { get; set; }
        [CsvColumn(FieldIndex = 2)]
        public string LanguageCode { get; set; }
        [CsvColumn(FieldIndex = 3)]
        public string Buttons
        {
            get
            {
                return buttons;
            }
            set
            {
                buttons = value;
                // Parsing inside the setter means every assignment replaces all eight Permissions
                // fields.
                ConvertButtonsToObject(value);
            }
        }
        [CsvColumn(FieldIndex = 4)]
        public string Filterfile { get; set; }
        [CsvColumn(FieldIndex = 5)]
        public int CreateDerived { get; set; }
        public Permissions Permissions { get; set; }
        public MenuConfig()
        {
            Permissions = new Permissions();
        }

        /// <summary>
        /// Only an element equal to exactly "1" counts as true. " 1", "true" or a missing element
        /// give false, so a short list leaves the later buttons disabled.
        /// </summary>
        public bool ConvertButtonToBool(string[] buttonArray, int index)
        {
            try
            {
                if (buttonArray.GetValue(index).ToString() == "1") return true;
            }
            catch (IndexOutOfRangeException) { }
            return false;
        }
        /// <summary>
        /// Removes square brackets from both ends and splits on commas: "[1,0,1]" gives save true,
        /// create false, remove true and the other five false. Positions map, in order, to save,
        /// create, remove, reload, writeableClient, addToCart, downloadCAD and clone. A null value
        /// makes Trim throw.
        /// </summary>
        public void ConvertButtonsToObject(string buttons)
        {
            char[] delChars = { '[', ']' };
            var buttonArray = buttons.Trim(delChars).Split(',');

            bool newValue = ConvertButtonToBool (buttonArray, 0);
            IconModel newIcon = new IconModel("icon-checkmark");
            EntityButtonModel newEntity = new EntityButtonModel(newValue, "##0001##", newIcon);
            Permissions.save = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 1);
            newIcon = new IconModel("icon-plus");
            newEntity = new EntityButtonModel(newValue, "##0002##", newIcon);
            Permissions.create = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 2);
            newIcon = new IconModel("icon-minus");
            newEntity = new EntityButtonModel(newValue, "##0004##", newIcon);
            Permissions.remove = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 3);
            newIcon = new IconModel("icon-loop");
            newEntity = new EntityButtonModel(newValue, "##0003##", newIcon);
            Permissions.reload = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 4);
            newIcon = new IconModel();
            newEntity = new EntityButtonModel(newValue, "##0010##", newIcon);
            Permissions.writeableClient = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 5);
            newIcon = new IconModel();
            newEntity = new EntityButtonModel(newValue, "##0030##", newIcon);
            Permissions.addToCart = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 6);
            newIcon = new IconModel();
            newEntity = new EntityButtonModel(newValue, "##0031##", newIcon);
            Permissions.downloadCAD = newEntity;

            newValue = ConvertButtonToBool (buttonArray, 7);
            newIcon = new IconModel("icon-copy");
            newEntity = new EntityButtonModel(newValue, "##0012##", newIcon);
            Permissions.clone = newEntity;
        }
    }
}
