using System.Diagnostics;

namespace SourceGrid.Conditions
{
   /// <summary>
   /// Condition base on cell datasource
   /// For now, the class is read only, because we cannot create a new datasource from a cell.
   /// </summary>
   [DebuggerDisplay("{Cell}")]
   public class ConditionCell : ICondition
   {
       /// <summary>
       /// Checker signature: the grid column, the grid row index and the bound item of that row.
       /// </summary>
       public delegate bool EvaluateFunctionDelegate(DataGridColumn column, int gridRow, object itemRow);
       private SourceGrid.Cells.ICellVirtual mCell;

       /// <summary>
       /// Optional assign a function checker(column, gridRow, itemRow) where you can check the itemRow. Return true if the condition is true, false otherwise.
       /// </summary>
       public EvaluateFunctionDelegate EvaluateFunction;

       /// <summary>
       /// create a condition based on a cell
       /// </summary>
       public ConditionCell(SourceGrid.Cells.ICellVirtual cell)
       {
           mCell = cell;
       }

       /// <summary>
       /// The condition cell
       /// </summary>
       public SourceGrid.Cells.ICellVirtual Cell
       {
           get
           {
               return mCell;
           }
       }

       /// <summary>
       /// Check if the condition is true for the specified value.
       /// Return True or False.
       /// </summary>
       public bool Evaluate(DataGridColumn column, int gridRow, object itemRow)
       {
           // With no checker assigned, the condition is always false.
           if (EvaluateFunction == null)
               return false;
           
           return EvaluateFunction(column, gridRow, itemRow);
       }

       /// <summary>
       /// Apply the condition to the cell
       /// </summary>
       public SourceGrid.Cells.ICellVirtual ApplyCondition(SourceGrid.Cells.ICellVirtual cell)
       {
           // The passed cell is ignored; the stored condition cell is returned whatever cell is
           // given.
           return Cell;
       }
   }
}
