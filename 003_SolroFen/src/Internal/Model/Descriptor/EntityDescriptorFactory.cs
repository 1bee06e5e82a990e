/*
 * Maps native entity descriptor pointers to EntityDescriptor wrappers, one per address, in a
 * private static pool. GetObject does the lookup and creation, and LookupEntityDescriptor forwards
 * to it. NewObject always creates and registers a wrapper. A zero pointer gives null.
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
    unsafe public class EntityDescriptorFactory: EntityDescriptorNative
    {
        protected EntityDescriptorFactory() : base(null)
        {
        }

        /// <summary>
        /// Returns the pooled wrapper when the address is known. Otherwise it builds a wrapper,
        /// sets its pointer and adds it, so a second call with the same pointer returns the same
        /// object.
        /// </summary>
        public static EntityDescriptor GetObject(CSolroFen_EntityDescriptor* pNative)
        {
            EntityDescriptorFactory xWrapper = null;
            IntPtr native = new IntPtr(pNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            // Das zugehörige EntityDescriptor aussuchen.
            if (!m_Pool.TryGetValue(native, out xWrapper))
            {
                EntityDescriptor xObject = new EntityDescriptor();
                xObject.m_pNative = pNative;

                xWrapper = xObject;

                m_Pool.Add(native, xObject);
            }

            return (EntityDescriptor)xWrapper;
        }
        /// <summary>
        /// Although declared below GetObject, static initializers run before any static method, so
        /// the pool exists on the first call.
        /// </summary>
        private readonly static Dictionary<IntPtr, EntityDescriptorFactory> m_Pool = new Dictionary<IntPtr, EntityDescriptorFactory>();

        public static EntityDescriptor LookupEntityDescriptor(CSolroFen_EntityDescriptor* pNative)
        {
            return GetObject(pNative);
        }

        /// <summary>
        /// Add throws ArgumentException if the address is already pooled, so this method is only
        /// for new addresses.
        /// </summary>
        public static EntityDescriptor NewObject(CSolroFen_EntityDescriptor* pNewNative)
        {
            IntPtr native = new IntPtr(pNewNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            EntityDescriptor xObject = new EntityDescriptor();
            xObject.m_pNative = pNewNative;

            m_Pool.Add(native, xObject);

            return xObject;
        }
    }
}
