/*
 * Maps native complex attribute descriptor pointers to ComplexAttributeDescriptor wrappers through
 * a private static pool that holds one wrapper per address. GetObject forwards to
 * LookupComplexAttributeDescriptor, which returns the pooled wrapper or creates, fills and
 * registers a new one. NewObject always creates one. A zero pointer yields null from each.
 */
#region Using

using System;
using System.Collections.Generic;
using SolroFen.Internal;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Internal.Model.Interfaces;

#endregion
  
namespace SolroFen.Internal.Model.Descriptor
{
    [Serializable()]
    unsafe public class ComplexAttributeDescriptorFactory: ComplexAttributeDescriptorNative
    {
        /// <summary>
        /// Only this class adds to the pool and nothing here removes entries. Every value is a
        /// ComplexAttributeDescriptor, so the cast on return holds.
        /// </summary>
        private readonly static Dictionary<IntPtr, ComplexAttributeDescriptorFactory> m_Pool = new Dictionary<IntPtr, ComplexAttributeDescriptorFactory>();

        protected ComplexAttributeDescriptorFactory() : base(null)
        {
        }
        
        public static ComplexAttributeDescriptor GetObject(CSolroFen_ComplexAttributeDescriptor* pNative)
        {
            return LookupComplexAttributeDescriptor(pNative);
        }

        public static ComplexAttributeDescriptor LookupComplexAttributeDescriptor(CSolroFen_ComplexAttributeDescriptor* pNative)
        {
            ComplexAttributeDescriptorFactory xWrapper = null;
            IntPtr native = new IntPtr(pNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            // Das zugehörige ComplexAttributeDescriptor aussuchen.
            if (!m_Pool.TryGetValue(native, out xWrapper))
            {
                // On a miss, the new wrapper gets its pointer before it enters the pool, so later
                // lookups never receive a wrapper with no pointer.
                ComplexAttributeDescriptor xObject = new ComplexAttributeDescriptor();
                xObject.m_pNative = pNative;

                xWrapper = xObject;

                m_Pool.Add(native, xObject);
            }

            return (ComplexAttributeDescriptor)xWrapper;
        }

        /// <summary>
        /// Meant for addresses that are not pooled yet; Add throws ArgumentException for an address
        /// already registered.
        /// </summary>
        public static ComplexAttributeDescriptor NewObject(CSolroFen_ComplexAttributeDescriptor* pNewNative)
        {
            IntPtr native = new IntPtr(pNewNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            ComplexAttributeDescriptor xObject = new ComplexAttributeDescriptor();
            xObject.m_pNative = pNewNative;

            m_Pool.Add(native, xObject);

            return xObject;
        }
    }
}
