/*
 * Wraps a raw pointer to a native attribute descriptor for the managed descriptor classes.
 * NativePtr reads and replaces the pointer, NativeConstPtr reads it without a setter, and
 * IsNullptr tests it.
 */
using SolroFen.Internal;

namespace SolroFen.Internal
{
    unsafe public class AttributeDescriptorNative
    {
        /// <summary>
        /// This class neither allocates nor frees the memory this points at.
        /// </summary>
        protected unsafe CSolroFen_AttributeDescriptor* m_pNative;
        public AttributeDescriptorNative(CSolroFen_AttributeDescriptor* pNative)
        {
            m_pNative = pNative;
        }

        public unsafe CSolroFen_AttributeDescriptor* NativePtr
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

        public unsafe CSolroFen_AttributeDescriptor* NativeConstPtr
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
