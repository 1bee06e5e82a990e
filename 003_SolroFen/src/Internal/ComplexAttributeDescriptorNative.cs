/*
 * Wraps a raw pointer to a native complex attribute descriptor. NativePtr reads and replaces it,
 * NativeConstPtr returns the same address without a setter, and IsNullptr is true until a non-null
 * pointer is stored.
 */
#region Using

using SolroFen.Internal;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Internal.Model.Interfaces;

#endregion
  
namespace SolroFen.Internal
{
    unsafe public class ComplexAttributeDescriptorNative
    {
        protected unsafe CSolroFen_ComplexAttributeDescriptor* m_pNative;
        /// <summary>
        /// Accepts null, which the factory subclass passes here before it sets the field itself.
        /// </summary>
        public ComplexAttributeDescriptorNative(CSolroFen_ComplexAttributeDescriptor* pNative)
        {
            m_pNative = pNative;
        }

        public unsafe CSolroFen_ComplexAttributeDescriptor* NativePtr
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

        public unsafe CSolroFen_ComplexAttributeDescriptor* NativeConstPtr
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
