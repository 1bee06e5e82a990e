/*
 * Maps native attribute descriptor pointers to AttributeDescriptor wrappers and keeps at most one
 * wrapper per address in a static pool. GetObject and GetOrCreate reuse a pooled wrapper, or
 * create and register a new one. NewObject always creates and registers a wrapper. A zero pointer
 * gives null from each.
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
    unsafe public class AttributeDescriptorFactory: AttributeDescriptorNative
    {
        /// <summary>
        /// Keyed by native address. The pool is private and this class only adds to it, so a pooled
        /// wrapper lives as long as the process, and every value is an AttributeDescriptor.
        /// </summary>
        private readonly static Dictionary<IntPtr, AttributeDescriptorFactory> m_Pool = new Dictionary<IntPtr, AttributeDescriptorFactory>();

        /// <summary>
        /// The wrapper starts with a null pointer, and the static methods set m_pNative right after
        /// construction.
        /// </summary>
        protected AttributeDescriptorFactory() : base(null)
        {
        }

        public static AttributeDescriptor GetObject(CSolroFen_AttributeDescriptor* pNative)
        {
            return GetOrCreate(pNative);
        }

        public static AttributeDescriptor GetOrCreate(CSolroFen_AttributeDescriptor* pNative)
        {
            AttributeDescriptorFactory xWrapper = null;
            IntPtr native = new IntPtr(pNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            // Das zugehörige AttributeDescriptor aussuchen.
            if (!m_Pool.TryGetValue(native, out xWrapper))
            {
                AttributeDescriptor xObject = new AttributeDescriptor();
                xObject.m_pNative = pNative;

                xWrapper = xObject;

                m_Pool.Add(native, xObject);
            }

            return (AttributeDescriptor)xWrapper;
        }

        /// <summary>
        /// Only for addresses not yet pooled, because Dictionary.Add throws ArgumentException when
        /// the address is already a key.
        /// </summary>
        public static AttributeDescriptor NewObject(CSolroFen_AttributeDescriptor* pNewNative)
        {
            IntPtr native = new IntPtr(pNewNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            AttributeDescriptor xObject = new AttributeDescriptor();
            xObject.m_pNative = pNewNative;

            m_Pool.Add(native, xObject);

            return xObject;
        }
    }
}
