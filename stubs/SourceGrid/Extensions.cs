// Stand-in for the parts of SourceGrid's Conditions and PingGrids extensions that the vendored files
// in 008_SelleNo/src/SourceGrid build on (ConditionCell, ReflectionPropertyResolver, PingGrids CheckBox).
namespace SourceGrid.Conditions
{
    /// <summary>
    /// A condition that can restyle a cell; implemented by the vendored ConditionCell.
    /// </summary>
    public interface ICondition
    {
    }
}

namespace SourceGrid.Extensions.PingGrids
{
    /// <summary>
    /// Reads a value from a bound object by property name.
    /// </summary>
    public interface IPropertyResolver
    {
    }

    /// <summary>
    /// Value model of a ping-grid cell.
    /// </summary>
    public class PingGridValueModel : SourceGrid.Cells.Models.IModel
    {
        public PingGridValueModel()
        {
        }
    }
}
