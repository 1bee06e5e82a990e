/*
 * Describes one entity class as a data contract: its class and display names, attribute
 * descriptors, base class names, root name and a bit field of properties and privileges. Both
 * constructors create the two lists, and the pointer constructor then passes the native record to
 * Init. Readers see the bits through Flags and GetFlag, while only code in the same assembly
 * changes them with SetFlag.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using SolroFen.Internal;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Internal.Model.Interfaces;

namespace SolroFen.Model.Metadata
{
	[DataContract]
	public partial class EntityDescriptor
	{
        /// <summary>
        /// Bit values for Flags. Entity properties sit in bits 0 and 1 and privileges in bits 8 to
        /// 10. A new value needs a bit that does not collide with these.
        /// </summary>
        public enum FLAGVALUE
        {
            Instanceable     = 1 << 0,
            MandantSpecific  = 1 << 1,

            HasReadPrivilege    = 1 << 8,
            HasWritePrivilege   = 1 << 9,
            HasCreatePrivilege  = 1 << 10
        };
		
		[DataMember(Name = "Classname")]
		internal String m_sClassname;
		
		[DataMember(Name = "Printname")]
		internal String m_sPrintname;

		[DataMember(Name = "PluralPrintname")]
        internal String m_sPluralPrintname;

		[DataMember(Name = "AttributeDescriptors")]
		internal AttributeDescriptorList	m_arrAttributeDescriptors;

		[DataMember(Name = "BaseClassnames")]
		internal StringList	m_arrBaseClassnames;

		[DataMember(Name = "Rootname")]
		internal String m_sRootname;

		/// <summary>
		/// Holds FLAGVALUE bits; for example, 0x301 means Instanceable, HasReadPrivilege and
		/// HasWritePrivilege.
		/// </summary>
		[DataMember(Name = "Flags")]
        internal int m_nFlags;

        internal unsafe EntityDescriptor(SolroFen.Internal.Native.EntityDescriptor* nativeDescriptor)
		{
			// The lists exist before Init runs, and they stay empty in objects made by the
			// parameterless constructor.
			m_arrAttributeDescriptors = new AttributeDescriptorList();
			m_arrBaseClassnames       = new StringList();

			// Das Nativ-Objekt wurde erstellt! Jetzt müssen noch die Unterobjekte ausgelesen werden...
				
			this.Init(nativeDescriptor);
		}

		internal EntityDescriptor()
		{
			m_arrAttributeDescriptors = new AttributeDescriptorList();
			m_arrBaseClassnames       = new StringList();
		}

		public string Classname
		{
			get
			{
				return m_sClassname;
			}
		}
		
		public string Printname
		{
			get
			{
				return m_sPrintname;
			}
		}

		public string PluralPrintname
		{
			get
			{
				return m_sPluralPrintname;
			}
		}

		public AttributeDescriptorList AttributeDescriptors
		{
			get
			{
				return m_arrAttributeDescriptors;
			}
		}

		public StringList BaseClassnames
		{
			get
			{
				return m_arrBaseClassnames;
			}
			}

		public string Rootname
		{
			get
			{
				return m_sRootname;
			}
            }

        public int Flags
        {
            get
            {
                return m_nFlags;
            }
        }

        /// <summary>
        /// True when any bit of flag is set. With Flags 0x301, HasWritePrivilege (0x200) gives true
        /// and HasCreatePrivilege (0x400) gives false, and a combined value passes if just one of
        /// its bits is set.
        /// </summary>
        public bool GetFlag(FLAGVALUE flag)
        {
            return ((m_nFlags & (int)flag) != 0);
        }

        /// <summary>
        /// Sets or clears only the given bits and leaves the others unchanged; clearing
        /// Instanceable on 0x301 gives 0x300.
        /// </summary>
        internal void SetFlag(FLAGVALUE flag, bool bSet)
        {
            if (bSet)
                m_nFlags |= (int)flag;
                else m_nFlags &= ~((int)flag);
            }
	} // class EntityDescriptor  
} // namespace SolroFen.Model.Metadata
