/*
 * Presents a native complex attribute descriptor that points at a selected attribute descriptor.
 * Most display properties forward to that selected descriptor, which is fetched fresh through the
 * native call and AttributeDescriptorFactory on every read. The values shown are therefore those
 * of the selected attribute. EntityDesc and IsSimpleAttribute read the complex descriptor itself.
 */
using System;
using SolroFen.Internal.Model.Interfaces;
using System.ComponentModel;

namespace SolroFen.Internal.Model.Descriptor
{
    [Serializable]
    public unsafe partial class ComplexAttributeDescriptor : ComplexAttributeDescriptorFactory, IComplexAttributeDescriptor
    {
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Hidden from property grids. This is the complex descriptor's own entity, while
        /// AttEntityDesc gives the entity of the selected attribute.
        /// </summary>
        [Browsable(false)]
        public virtual IEntityDescriptor EntityDesc
        {
            get
            {
                return EntityDescriptorFactory.GetObject(Native.S_ComplexAttributeDescriptor.Entity(m_pNative));
            }
        }

        public virtual bool IsSimpleAttribute
        {
            get
            {
                // Convert.ToBoolean maps the native result to bool; for a numeric result, any
                // nonzero value gives true.
                return System.Convert.ToBoolean(Native.S_ComplexAttributeDescriptor.IsSimpleAttribute(m_pNative));
            }
        }

        [Browsable(false)]
        public virtual IAttributeDescriptor SelAttributeDesc
        {
            get
            {
                return AttributeDescriptorFactory.GetObject(Native.S_ComplexAttributeDescriptor.SelAttributeDesc(m_pNative));
            }
        }

        /// <summary>
        /// This property and all the forwarding properties below need a selected attribute. When
        /// SelAttributeDesc is null, reading them throws NullReferenceException.
        /// </summary>
        public virtual UnitBase Unit
        {
            get
            {
                return SelAttributeDesc.Unit;
            }
        }

        /// <summary>
        /// Shows the selected attribute's semantic member name, such as "eBoolean", under the label
        /// Semantik.
        /// </summary>
        [Description("Die Semantik des AttributeDescriptors")]
        [DisplayName("Semantik")]
        [Category("pit")]
        public virtual String Type 
        {
            get
            {
                return SelAttributeDesc.Type;
            }
        }

        [DisplayName("Attributename")]
        [Category("pit")]
        [Description("Der Name des AttributeDescriptors")]
        public String AttName
        {
            get
            {
                return SelAttributeDesc.Name;
            }
        }

        [Category("pit")]
        [DisplayName("Anzeigename")]
        [Description("Der Printname des AttributeDescriptors")]
        public virtual String PrintName
        {
            get
            {
                return SelAttributeDesc.PrintName;
            }
        }

        [Description("Der Hilfetext des AttributeDescriptors")]
        [Category("pit")]
        [DisplayName("Toolbox")]
        public String HelpText
        {
            get
            {
                return SelAttributeDesc.HelpText;
            }
        }

        [Category("pit")]
        [DisplayName("Nachkomma-Anzahl")]
        [Description("Die Nachkommaanzahl AttributeDescriptors")]
        public UInt16 Precision
        {
            get
            {
                return SelAttributeDesc.Precision;
            }
        }

        [Description("Die Länge des AttributeDescriptors")]
        [Category("pit")]
        [DisplayName("Länge")]
        public uint Length
        {
            get
            {
                return SelAttributeDesc.Length;
            }
        }

        [Description("Ist das Attribute ein Pflichtfeld?")]
        [Category("pit")]
        [DisplayName("Pflichtfeld")]
        public bool Needed
        {
            get
            {
                return SelAttributeDesc.Needed;
            }
        }

        /// <summary>
        /// Unlike EntityDesc, this entity is visible in property grids.
        /// </summary>
        [DisplayName("EntityDescriptor")]
        [Description("Der EntityDescriptor des AttributeDescriptors")]
        [Category("pit")]
        public IEntityDescriptor AttEntityDesc
        {
            get
            {
                return SelAttributeDesc.EntityDesc;
            }
        }

        

    }
}
