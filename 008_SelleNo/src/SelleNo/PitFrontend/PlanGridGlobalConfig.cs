/*
 * A class with no fields and only an empty parameterless constructor.
 */
namespace SelleNo.PitFrontend
{
    #region PlanGridGlobalConfig

    public class PlanGridGlobalConfig
    {
        
        public PlanGridGlobalConfig()
        {
            
        }
    }
    #endregion
}
