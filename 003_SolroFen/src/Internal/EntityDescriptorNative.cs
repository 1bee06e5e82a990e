/*
 * Holds the native entity descriptor pointer behind EntityDescriptor wrappers. It is set through
 * the constructor, the field or the NativePtr setter, read through NativePtr or NativeConstPtr,
 * and tested by IsNullptr.
 */
#region Using

using SolroFen.Internal;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Internal.Model.Interfaces;

#endregion
  
namespace SolroFen.Internal
{
    unsafe public class EntityDescriptorNative
    {
        protected unsafe CSolroFen_EntityDescriptor* m_pNative;
        public EntityDescriptorNative(CSolroFen_EntityDescriptor* pNative)
        {
            m_pNative = pNative;
        }

        public unsafe CSolroFen_EntityDescriptor* NativePtr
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

        public unsafe CSolroFen_EntityDescriptor* NativeConstPtr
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
                // True for a wrapper built by the parameterless EntityDescriptor constructor until
                // a pointer is set.
                return (m_pNative == null);
            }
        }
    }
}
