/*
 * Presents a native entity descriptor. Each member calls Native.S_EntityDescriptor with the stored
 * pointer and turns the native descriptors it returns into pooled wrappers through the attribute
 * and complex attribute factories.
 */
using System;
using SolroFen.Internal.Model.Interfaces;


namespace SolroFen.Internal.Model.Descriptor
{
    [Serializable]
    public unsafe partial class EntityDescriptor : EntityDescriptorFactory, IEntityDescriptor
    {
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// The arguments must be the concrete ComplexAttributeDescriptor and AttributeDescriptor
        /// classes, or the casts throw InvalidCastException. A null argument makes the NativePtr
        /// read throw NullReferenceException.
        /// </summary>
        public virtual IComplexAttributeDescriptor GetComplexAttributeDesc(IComplexAttributeDescriptor compAttDesc, IAttributeDescriptor attDesc)
        {
            // The native lookup runs twice, once to test for null and once to get the wrapper, so
            // it must give the same result for the same inputs.
            if (Native.S_EntityDescriptor.GetComplexAttributeDesc(m_pNative, 
                                                                  ((ComplexAttributeDescriptor)compAttDesc).NativePtr,
                                                                  ((AttributeDescriptor)attDesc).NativePtr) != null)
            {
                return ComplexAttributeDescriptorFactory.GetObject(Native.S_EntityDescriptor.GetComplexAttributeDesc(m_pNative,
                                                                      ((ComplexAttributeDescriptor)compAttDesc).NativePtr,
                                                                      ((AttributeDescriptor)attDesc).NativePtr));
            }

            return null;
        }

        public virtual IAttributeDescriptor IdAttributeDesc
        {
            get
            {
                // Null when the native call returns no descriptor, because the factory maps a zero
                // pointer to null.
                return AttributeDescriptorFactory.GetObject(Native.S_EntityDescriptor.IDAttributeDesc(m_pNative));
            }
        }

        public virtual IAttributeDescriptor ClassAttributeDesc
        {
            get
            {
                return AttributeDescriptorFactory.GetObject(Native.S_EntityDescriptor.ClassAttributeDesc(m_pNative));
            }
        }

        public virtual bool Instanceable
        {
            get
            {
                // Convert.ToBoolean turns the native result into bool; a numeric nonzero result
                // means true.
                return System.Convert.ToBoolean(Native.S_EntityDescriptor.Instanceable(m_pNative));
            }
        }

        public virtual string Id
        {
            get
            {
                return "Hier kommt die ID hin";
            }
        }


        #region Construction
        public EntityDescriptor()
        {
        }
        #endregion

    }
}
