/*
 * Forwards LoadAll and ClearAll to static native calls that take no unit pointer, so which
 * instance they are called on does not matter.
 */
using SolroFen.Internal.Model.Interfaces;

namespace SolroFen.Internal.Model.Descriptor
{
	public class UnitBase : UnitBaseFactory
    {
        protected string s_csDefaultUnit;

        public void LoadAll()
        {
            Native.S_UnitBase.LoadAll();
        }

        public void ClearAll()
        {
            Native.S_UnitBase.ClearAll();
        }
    }
}
