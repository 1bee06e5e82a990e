/*
 * Holds the native unit pointer behind UnitBase. NativePtr reads and replaces it, NativeConstPtr
 * reads it without a setter, and IsNullptr tests it.
 */
#region Using

using SolroFen.Internal;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Internal.Model.Interfaces;

#endregion
  
namespace SolroFen.Internal
{
    unsafe public class UnitBaseNative
    {
        protected unsafe CSolroFen_UnitBase* m_pNative;
        /// <summary>
        /// Accepts null, which UnitBaseFactory passes before setting m_pNative on the new wrapper.
        /// </summary>
        public UnitBaseNative(CSolroFen_UnitBase* pNative)
        {
            m_pNative = pNative;
        }

        public unsafe CSolroFen_UnitBase* NativePtr
        {
            get
            {
                return m_pNative;
            }
            set
            {
                m_pNative = value;
            }
        }

        public unsafe CSolroFen_UnitBase* NativeConstPtr
        {
            get
            {
                return m_pNative;
            }
        }

        public unsafe bool IsNullptr
        {
            get
            {
                return (m_pNative == null);
            }
        }
    }
}
