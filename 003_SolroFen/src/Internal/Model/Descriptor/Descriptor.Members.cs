/*
 * Adds name, text and format properties to the model's attribute, complex attribute and entity
 * descriptor wrappers. Each getter calls the native accessor with the stored m_pNative pointer on
 * every read and keeps nothing cached here, so a value always reflects the native record at the
 * moment of the call.
 */
using System;
using SolroFen.Internal.Model.Interfaces;

namespace SolroFen.Internal.Model.Descriptor
{
    public unsafe partial class AttributeDescriptor
    {
        /// <summary>
        /// new String over a native character pointer copies the characters up to the terminating
        /// null into a new managed string on each read.
        /// </summary>
        public virtual string Name { get { return new String(Native.S_AttributeDescriptor.Name(m_pNative)); } }

        public virtual string PrintName { get { return new String(Native.S_AttributeDescriptor.PrintName(m_pNative)); } }

        public virtual string HelpText { get { return new String(Native.S_AttributeDescriptor.HelpText(m_pNative)); } }

        /// <summary>
        /// Precision and Length pass through as the native unsigned types; the metadata data
        /// contract later widens them to int and long.
        /// </summary>
        public virtual ushort Precision { get { return Native.S_AttributeDescriptor.Precision(m_pNative); } }

        public virtual uint Length { get { return Native.S_AttributeDescriptor.Length(m_pNative); } }

        public virtual bool Needed { get { return System.Convert.ToBoolean(Native.S_AttributeDescriptor.Needed(m_pNative)); } }

        /// <summary>
        /// Null when the attribute has no unit, or the units are not loaded (UnitBase.LoadAll).
        /// </summary>
        public virtual UnitBase Unit { get { return UnitBaseFactory.GetObject(Native.S_AttributeDescriptor.Unit(m_pNative)); } }
    }

    public unsafe partial class ComplexAttributeDescriptor
    {
        /// <summary>
        /// The attribute path, for example "Customer.Name".
        /// </summary>
        public virtual string Name { get { return new String(Native.S_ComplexAttributeDescriptor.Name(m_pNative)); } }
    }

    public unsafe partial class EntityDescriptor
    {
        public virtual string Name { get { return new String(Native.S_EntityDescriptor.Name(m_pNative)); } }
    }
}
