/*
 * Holds a raw pointer to a native variant list. NativePtr reads and replaces it, NativeConstPtr
 * and GetNativePtr both return the same address without changing it, and IsNullptr tests for null.
 */
#region Using

using System.Runtime.CompilerServices;
using SolroFen.Internal;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Internal.Model.Interfaces;

#endregion
  
namespace SolroFen.Internal
{
    unsafe public class VariantListNative
    {
        /// <summary>
        /// The pointer is only stored and returned here; this class neither allocates nor frees the
        /// native list.
        /// </summary>
        protected unsafe CSolroFen_VariantList* m_pNative;

        public VariantListNative(CSolroFen_VariantList* pNative)
          {
            m_pNative = pNative;
        }

        public unsafe CSolroFen_VariantList* NativePtr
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

        public unsafe CSolroFen_VariantList* NativeConstPtr
        {
            get
            {
                return m_pNative; 
            }
        }

        public unsafe CSolroFen_VariantList* GetNativePtr()
        {
            return m_pNative;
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
