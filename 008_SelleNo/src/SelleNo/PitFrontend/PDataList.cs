/*
 * An empty class that has only a parameterless, empty constructor.
 */
namespace SelleNo.PitFrontend
{
   #region PDataList

    public class PDataList
    {
        #region Constructor

        public PDataList()
        {
            
        }
        #endregion
    }
    #endregion
}
