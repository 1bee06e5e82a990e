/*
 * Holds grid-wide display settings plus simple data types for attributes and row entities. The
 * constructor fills in defaults: row numbers shown, a fixed caption, grouping by column 1 and a
 * default group style.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SelleNo
{
    /// <summary>
    /// Hält gridspezifische Konfigurationen, werden nicht mit gespeichert!
    /// </summary>
    public class SolroFen_GridConfiguration
    {
        [Category("Grid")]
        public bool ShowRowNumber { get; set; }

        [Category("Grid")]
        public string FormCaptionText { get; set; }

        [Category("RowGroup")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public AtteViewDescription GroupView { get; set; }

        [Category("RowGroup")]
        public int GroupByColumn { get; set; }

        public SolroFen_GridConfiguration()
        { 
            // nur für Debug 
            ShowRowNumber = true;
            FormCaptionText = "Hallo Jonas";
            GroupByColumn = 1;
            GroupView = new AtteViewDescription();
        }
            
     


           
    }


 public class AttributeDescription
 {
     public string DisplayName { get; set; }
      public SolroFen_CellTypen CellType {get; set; }
     public bool Hidden {get; set; }
 }    


public class AttributeValue
{
     public object Value { get; set;}
}


public class Entity
{
    public string ID { get; set; }
    public string GroupValue { get; set; }
    /// <summary>
    /// Created with each Entity, so a new instance never has a null attribute list.
    /// </summary>
    public List<AttributeValue> AttributList = new List<AttributeValue>(); 
}

}
