using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace SelleNo
{
    /// <summary>
    /// Layout-Designer: PropertyGrid über der GridDescription mit Klassen- und Attributauswahl über PropertyAction.
    /// Speichern meldet EvtConfigurationFormClosed(true), Abbrechen (false).
    /// </summary>
    public class ConfigurationForm : Form
    {
        /// <summary>
        /// The buttons only raise this event. Closing the form is left to the subscriber.
        /// </summary>
        public event DelegateFormClosed EvtConfigurationFormClosed;

        public PropertyGrid propertyGrid1;
        private Button buttonSelectClass;
        private Button buttonSelectAttribute;
        public Button buttonSave;
        public Button buttonCancel;
        /// <summary>
        /// Kept so that GetSection can tell whether a column belongs to the data columns.
        /// </summary>
        private GridDescription _GridDescription;

        public ConfigurationForm()
        {
            propertyGrid1 = new PropertyGrid();
            buttonSelectClass = new Button();
            buttonSelectAttribute = new Button();
            buttonSave = new Button();
            buttonCancel = new Button();

            // Fixed pixel layout for a 496 by 548 client area. The anchors keep the buttons on the
            // bottom edge and let the grid grow with the form.
            propertyGrid1.Location = new Point(8, 8);
            propertyGrid1.Size = new Size(480, 500);
            propertyGrid1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            buttonSelectClass.Text = "Klasse ...";
            buttonSelectClass.Location = new Point(8, 516);
            buttonSelectClass.Size = new Size(90, 24);
            buttonSelectClass.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonSelectClass.Click += new EventHandler(buttonSelectClass_Click);

            buttonSelectAttribute.Text = "Attribut ...";
            buttonSelectAttribute.Location = new Point(104, 516);
            buttonSelectAttribute.Size = new Size(90, 24);
            buttonSelectAttribute.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonSelectAttribute.Click += new EventHandler(buttonSelectAttribute_Click);

            buttonSave.Text = "Speichern";
            buttonSave.Location = new Point(312, 516);
            buttonSave.Size = new Size(85, 24);
            buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSave.Click += new EventHandler(buttonSave_Click);

            buttonCancel.Text = "Abbrechen";
            buttonCancel.Location = new Point(403, 516);
            buttonCancel.Size = new Size(85, 24);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);

            Text = "Konfiguration Plancontrol";
            ClientSize = new Size(496, 548);
            Controls.AddRange(new Control[] { propertyGrid1, buttonSelectClass, buttonSelectAttribute, buttonSave, buttonCancel });
        }

        public void SetConfiguration(GridDescription gridDescription)
        {
            _GridDescription = gridDescription;
            // The grid edits this object directly, so changes take effect before save or cancel is
            // raised.
            propertyGrid1.SelectedObject = gridDescription;
        }

        void buttonSave_Click(object sender, EventArgs e)
        {
            // Without a subscriber, the button does nothing.
            if (EvtConfigurationFormClosed != null)
                EvtConfigurationFormClosed(true);
        }

        void buttonCancel_Click(object sender, EventArgs e)
        {
            if (EvtConfigurationFormClosed != null)
                EvtConfigurationFormClosed(false);
        }

        /// <summary>
        /// Setzt die im PropertyGrid gewählte Klassen-Eigenschaft auf die Klasse, die der Host auswählt.
        /// </summary>
        void buttonSelectClass_Click(object sender, EventArgs e)
        {
            GridItem item = propertyGrid1.SelectedGridItem;
            // Only string properties can take a class name. With no selection or another property
            // type, the click is ignored.
            if (item == null || item.PropertyDescriptor == null || item.PropertyDescriptor.PropertyType != typeof(string))
                return;
            string className = PropertyAction.ShowSelectClassDialog();
            SetSelectedValue(item, className);
        }

        /// <summary>
        /// Setzt die gewählte Attribut-Eigenschaft auf das Attribut, das der Host für die Klasse des Bereichs auswählt.
        /// </summary>
        void buttonSelectAttribute_Click(object sender, EventArgs e)
        {
            GridItem item = propertyGrid1.SelectedGridItem;
            if (item == null || item.PropertyDescriptor == null || item.PropertyDescriptor.PropertyType != typeof(string))
                return;
            string attributeName = PropertyAction.ShowSelectClassAttributeDialog(GetSection(item));
            SetSelectedValue(item, attributeName);
        }

        private void SetSelectedValue(GridItem item, string value)
        {
            // An empty or cancelled choice leaves the property unchanged.
            if (String.IsNullOrEmpty(value))
                return;
            // The value is set on the object that owns the property, which is not always the
            // grid's top object. The grid is then refreshed to show it.
            item.PropertyDescriptor.SetValue(GetOwner(item), value);
            propertyGrid1.Refresh();
        }

        /// <summary>
        /// Bereich der Attributauswahl: Terminattribute der Zeitskala, die Datenklasse für Datenspalten,
        /// Zeitskala und Ressourcenverweis der Termine, oder sonst die Objektklasse.
        /// </summary>
        private PlanControlClassSection GetSection(GridItem item)
        {
            ColumnDescription cd = GetOwner(item) as ColumnDescription;
            // Checked first, so AppointItemContextMenu properties get their own section even on a
            // data column.
            if (item.PropertyDescriptor.Name.StartsWith("AppointItemContextMenu"))
                return PlanControlClassSection.APPOINTCONTEXTMENUCLASS;
            // Only columns in DataColumnDescriptionList count as data columns. Other columns fall
            // through to the next checks.
            if (cd != null && _GridDescription.DataColumnDescriptionList.Contains(cd))
                return PlanControlClassSection.DATACLASS;
            // Time scale properties and the resource reference name also choose from the data
            // class.
            if (GetOwner(item) is GridTimeScale || item.PropertyDescriptor.Name == "AppointRessourceReferenceName")
                return PlanControlClassSection.DATACLASS;
            return PlanControlClassSection.OBJECTCLASS;
        }

        private object GetOwner(GridItem item)
        {
            // A property under an expanded object belongs to that object. A top-level property
            // belongs to the selected object.
            if (item.Parent != null && item.Parent.GridItemType == GridItemType.Property && item.Parent.Value != null)
                return item.Parent.Value;
            return propertyGrid1.SelectedObject;
        }
    }

    /// <summary>
    /// Editor der Spaltenliste im PropertyGrid: legt neue Einträge als ColumnDescription an.
    /// </summary>
    public class ColumnDescriptionCollectionEditor : CollectionEditor
    {
        public ColumnDescriptionCollectionEditor(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// New entries added in the editor are always ColumnDescription.
        /// </summary>
        protected override Type CreateCollectionItemType()
        {
            return typeof(ColumnDescription);
        }

        protected override string GetDisplayText(object value)
        {
            // A null entry shows as empty text instead of throwing.
            return value != null ? value.ToString() : "";
        }
    }

    /// <summary>
    /// Zeigt die Ansichtsoptionen im PropertyGrid aufklappbar an.
    /// </summary>
    public class ViewOptionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The collapsed row shows (Ansicht) instead of the type name. Expanding it still lists
            // the sub-properties.
            if (destinationType == typeof(string) && value != null)
                return "(Ansicht)";
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
