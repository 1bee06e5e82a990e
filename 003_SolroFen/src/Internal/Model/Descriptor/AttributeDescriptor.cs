/*
 * Gives managed access to one native attribute descriptor. Each property calls
 * Native.S_AttributeDescriptor with the stored pointer at the moment it is read, so nothing is
 * cached here. Numeric semantic codes are mapped onto the Semantic enum, and related entity
 * descriptors come back through EntityDescriptorFactory, which hands out one shared wrapper per
 * native address. Instances get their pointer from AttributeDescriptorFactory, not from the
 * constructor.
 */
using System;
using System.ComponentModel;
using SolroFen.Internal.Model.Interfaces;

namespace SolroFen.Internal.Model.Descriptor
{
    [Serializable]
    public unsafe partial class AttributeDescriptor : AttributeDescriptorFactory, IAttributeDescriptor
    {
        /// <summary>
        /// Makes the descriptor appear by its Name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Members are matched by number against the native semantic codes, so the numbers must not
        /// change. Declaration order does not matter, and each code from 0 to 79 is used exactly
        /// once.
        /// </summary>
        public enum Semantic
        {
            eUnknown = 0,
            eVoid = 1,
            eDateTime_YMDhms = 5,
            eDateTime_YMDhm = 6,
            eDateTime_YMD = 7,
            eDateTime_YM = 8,
            eDateTime_MD = 9,
            eDateTime_MDhms = 10,
            eDateTime_MDhm = 11,
            eDateTime_hms = 12,
            eDateTime_hm = 13,
            eId = 18,
            eEntity = 14,
            eEntityList = 15,
            eUnit = 16,
            eFile = 17,
            eHirachykey = 19,
            eHirachyentitylist = 20,
            eClassname = 21,
            eCreatedByUser = 22,
            eCreatedAtTime = 23,
            eLastModifiedByUser = 24,
            eLastModifiedAtTime = 25,
            eType = 26,
            eTypeReference = 27,
            eMandant = 28,
            eTimestamp = 29,
            eAuto = 30,
            eAutoEdit = 31,
            eMandantList = 32,
            eUsergroupList = 33,
            ePrivilege = 34,
            eMetadata = 35,
            eDisplayName = 36,
            eInfoText = 37,
            eBoolean = 38,
            eRichText = 39,
            eInternationalString = 40,
            eRedundantString = 41,
            eLocaleString = 42,
            eDisplayColor = 43,
            eBlob = 44,
            eClob = 45,
            eDeletedFlag = 46,
            eHistoryDateFrom = 47,
            eHistoryDateTo = 48,
            eReferenceToHistorySource = 49,
            eHistoryObjectId = 50,
            eWeakReference = 51,
            eActivatePrivilegeFlag = 53,
            eVoidReference = 52,
            ePoly = 54,
            eIntegerInString = 55,
            eFloatInString = 56,
            eCurrencySet_TCS = 57,
            eCurrencySet_TC = 58,
            eDisplayCurrencyAmount = 59,
            eDisplayCurrencyCode = 60,
            eSystemCurrencyAmount = 61,
            eSystemCurrencyCode = 62,
            eSystemCurrencyRate = 63,
            eContextCurrencyAmount = 64,
            eContextCurrencyCode = 65,
            eContextCurrencyRate = 66,
            eTransactionCurrencyAmount = 67,
            eTransactionCurrencyCode = 68,
            eUnusedDecimal = 69,
            eTypedVoidReference = 70,
            eCurrencySet_TCC = 71,
            eContextCurrency2Amount = 72,
            eContextCurrency2Code = 73,
            eContextCurrency2Rate = 74,
            eDateTime_Y = 75,
            eSlaveLastModifiedAtTime = 76,
            eSlaveCreatedAtTime = 77,
            eLastModifiedBySlave = 78,
            eCreatedBySlave = 79,
            eInteger = 3,
            eFloat = 4,
            eString = 2
        };

        public virtual string Type
        {
            get
            {
                // Casts the native code to Semantic and returns the member name, so code 38 gives
                // "eBoolean". A code with no member comes back as its digits, so 80 would give
                // "80".
                return ((AttributeDescriptor.Semantic)Native.S_AttributeDescriptor.Semantic(m_pNative)).ToString();
            }
        }
        public enum Storage
        {
            eUnknownStorage = -1,
            eEED = 0,
            eEEDString = 1,
            eAttribute = 2
        };
        /// <summary>
        /// Description, DisplayName and Category control how System.ComponentModel tools such as
        /// PropertyGrid label and group this value.
        /// </summary>
        [Description("Die Semantik des AttributeDescriptors")]
        [DisplayName("Semantik")]
        [Category("pit")]
        public Semantic SemanticProp
        {
            get
            {
                return (Semantic)Native.S_AttributeDescriptor.Semantic(m_pNative);
            }
        }
        public virtual IEntityDescriptor EntityDesc
        {
            get
            {
                // The factory returns the pooled wrapper for this entity, so repeated reads give
                // the same object. If the native call yields no entity, the result is null.
                return EntityDescriptorFactory.GetObject(Native.S_AttributeDescriptor.Entity(m_pNative));
            }
        }

        public virtual IEntityDescriptor ForeignEntityDesc
        {
            get
            {
                return EntityDescriptorFactory.GetObject(Native.S_AttributeDescriptor.ForeignEntity(m_pNative));
            }

        }

        #region Construction
        /// <summary>
        /// Leaves the native pointer null. Usable instances come from AttributeDescriptorFactory,
        /// which sets the pointer right after construction.
        /// </summary>
        public AttributeDescriptor()
        {
        }
        #endregion
    }
}
