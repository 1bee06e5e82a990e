/*
 * Carries a flag that marks the row as a group and an untyped reference to a native resource, each
 * through a plain get/set property.
 */
using SourceGrid;

namespace SelleNo
{
    public class SolroFen_RessourceRow
    {
        private bool _IsGroup;

        public bool IsGroup
        {
            get { return _IsGroup; }
            set { _IsGroup = value; }
        }

        private object _PitNativeRessourcePointer;

        /// <summary>
        /// Typed as object, so callers must cast it back to its concrete type.
        /// </summary>
        public object PitNativeRessourcePointer
        {
            get { return _PitNativeRessourcePointer; }
            set { _PitNativeRessourcePointer = value; }
        }

        private GridRow _GridRow;
        public void Test()
        {
            
        }


    }
}
