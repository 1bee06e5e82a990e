using System;
using System.IO;
using SelleNo;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>PB8: the layout designer writes the edited layout back; pickers go through PropertyAction.</summary>
    public class DesignerTests
    {
        [Fact]
        public void FormLoaderDesigner_Save_WritesEditedLayoutToTheFile()
        {
            string layout = BoardDriver.CopyLayout(BoardDriver.NewTempDir());

            SortGroupTests.OnDialog<ConfigurationForm>(form =>
            {
                ((GridDescription)form.propertyGrid1.SelectedObject).FormCaption = "Neuer Plan";
                form.buttonSave.PerformClick();
            });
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

            Assert.Equal(before, File.ReadAllText(layout));
        }

        [Fact]
        public void AttributePicker_AsksTheHostForTheClassOfTheSection()
        {
            string layout = BoardDriver.CopyLayout(BoardDriver.NewTempDir());
            string askedClass = null;
            string picked = null;
            DelegateNativeWrapperShowSelectClassAttributeDialog host = className =>
            {
                askedClass = className;
                PropertyAction.SetAttributeName("Datum");
            };
            ConfigurationFormLoader.EvtShowSelectClassAttributeDialog += host;
            try
            {
                SortGroupTests.OnDialog<ConfigurationForm>(form =>
                {
                    picked = PropertyAction.ShowSelectClassAttributeDialog(PlanControlClassSection.DATACLASS);
                    form.buttonSave.PerformClick();
                });
                ConfigurationFormLoader.LoadConfigurationForm(layout);
            }
            finally
            {
                ConfigurationFormLoader.EvtShowSelectClassAttributeDialog -= host;
            }

            Assert.Equal("Termin", askedClass);
            Assert.Equal("Datum", picked);
        }
    }
}
