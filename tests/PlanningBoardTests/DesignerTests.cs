/*
 * Checks that the layout designer saves edits to the file and discards them on Cancel. It also
 * checks that the attribute picker passes through the host's class-attribute dialog. Each test
 * copies the layout into a fresh folder and registers a callback for the ConfigurationForm dialog.
 * The callback edits the GridDescription shown in the property grid and presses Save or Cancel.
 * After the designer is opened on the copy, the file is read back through
 * GridDescription.ReadFromXml.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelleNo;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>The layout designer writes the edited layout back; pickers go through PropertyAction.</summary>
    public class DesignerTests
    {
        [Fact]
        public void FormLoaderDesigner_Save_WritesEditedLayoutToTheFile()
        {
            string layout = BoardDriver.CopyLayout(BoardDriver.NewTempDir());

            // The callback is registered before the designer opens. The load call below only comes
            // back once the callback has closed the dialog.
            SortGroupTests.OnDialog<ConfigurationForm>(form =>
            {
                ((GridDescription)form.propertyGrid1.SelectedObject).FormCaption = "Neuer Plan";
                form.buttonSave.PerformClick();
            });
            // This test opens the designer through a FormLoader instance, while the other two
            // tests use the static ConfigurationFormLoader entry point.
            Assert.True(new FormLoader().LoadConfigurationForm(layout));

            Assert.Equal("Neuer Plan", GridDescription.ReadFromXml(File.ReadAllText(layout)).FormCaption);
        }

        [Fact]
        public void Designer_Cancel_LeavesTheFileUnchanged()
        {
            string layout = BoardDriver.CopyLayout(BoardDriver.NewTempDir());
            string before = File.ReadAllText(layout);

            SortGroupTests.OnDialog<ConfigurationForm>(form =>
            {
                ((GridDescription)form.propertyGrid1.SelectedObject).FormCaption = "Verworfen";
                form.buttonCancel.PerformClick();
            });
            ConfigurationFormLoader.LoadConfigurationForm(layout);

            // The file text must match byte for byte, so Cancel must not write the file at all,
            // not even unchanged content.
            Assert.Equal(before, File.ReadAllText(layout));
        }

        [Fact]
        public void AttributePicker_ForTheAppointmentsResourceReference_AsksForTheDataClass()
        {
            string layout = BoardDriver.CopyLayout(BoardDriver.NewTempDir());
            string askedClass = null;
            // This stands in for the host's dialog: it records the class it was asked about and
            // answers through PropertyAction.SetAttributeName. The picker reads its result from
            // there, not from a return value.
            DelegateNativeWrapperShowSelectClassAttributeDialog host = className =>
            {
                askedClass = className;
                PropertyAction.SetAttributeName("Person");
            };
            ConfigurationFormLoader.EvtShowSelectClassAttributeDialog += host;
            try
            {
                SortGroupTests.OnDialog<ConfigurationForm>(form =>
                {
                    GridItem root = form.propertyGrid1.SelectedGridItem;
                    // Climbs to the root item so that every category can be searched, whichever
                    // item the property grid selected first.
                    while (root.Parent != null)
                        root = root.Parent;
                    // Single throws unless exactly one property in all categories has this label.
                    form.propertyGrid1.SelectedGridItem = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>())
                        .Single(item => item.Label == "AppointRessourceReferenceName");
                    form.Controls.OfType<Button>().Single(button => button.Text == "Attribut ...").PerformClick();
                    form.buttonSave.PerformClick();
                });
                ConfigurationFormLoader.LoadConfigurationForm(layout);
            }
            finally
            {
                // The event is static, so the handler is removed even if an assertion fails.
                // Otherwise later designer tests would still call it.
                ConfigurationFormLoader.EvtShowSelectClassAttributeDialog -= host;
            }

            Assert.Equal("Termin", askedClass);
            Assert.Equal("Person", GridDescription.ReadFromXml(File.ReadAllText(layout)).AppointRessourceReferenceName);
        }
    }
}
