/*
 * Maps native unit pointers to UnitBase wrappers, one per address, in a private static pool.
 * GetObject forwards to LookupUnitBase, which reuses a wrapper or creates and registers one, while
 * NewObject always creates one. A zero pointer gives null.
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
    unsafe public class UnitBaseFactory: UnitBaseNative
    {
        /// <summary>
        /// Only this class adds to the pool, it adds only UnitBase objects, and nothing here
        /// removes entries, so the cast in LookupUnitBase holds.
        /// </summary>
        private readonly static Dictionary<IntPtr, UnitBaseFactory> m_Pool = new Dictionary<IntPtr, UnitBaseFactory>();

        protected UnitBaseFactory() : base(null)
        {
        }
        
        public static UnitBase GetObject(CSolroFen_UnitBase* pNative)
        {
            return LookupUnitBase(pNative);
        }

        public static UnitBase LookupUnitBase(CSolroFen_UnitBase* pNative)
        {
            UnitBaseFactory xWrapper = null;
            IntPtr native = new IntPtr(pNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            // Das zugehörige UnitBase aussuchen.
            if (!m_Pool.TryGetValue(native, out xWrapper))
            {
                // The pointer is set before the wrapper is pooled, so no pooled wrapper is left
                // without one.
                UnitBase xObject = new UnitBase();
                xObject.m_pNative = pNative;

                xWrapper = xObject;

                m_Pool.Add(native, xObject);
            }

            return (UnitBase)xWrapper;
        }

        /// <summary>
        /// Only for addresses not pooled yet, because Dictionary.Add throws ArgumentException on an
        /// existing key.
        /// </summary>
        public static UnitBase NewObject(CSolroFen_UnitBase* pNewNative)
        {
            IntPtr native = new IntPtr(pNewNative);

            // Prüfen der Eingabeparameter.
            if (native == IntPtr.Zero)
            {
                new ArgumentNullException();
                return null;
            }

            UnitBase xObject = new UnitBase();
            xObject.m_pNative = pNewNative;

            m_Pool.Add(native, xObject);

            return xObject;
        }
    }
}
