/*
 * Fills an entity descriptor data contract from a native entity record. Names and base class names
 * are copied into managed strings, each native attribute pointer goes through the factory wrapper
 * into an AttributeDescriptor data contract, and the native flag fields set the contract's flags.
 */
using System;
using SolroFen.Internal.Model.Descriptor;

namespace SolroFen.Model.Metadata
{
	public partial class EntityDescriptor
	{
		/// <summary>
		/// Copies the names, base class names and flags, and one AttributeDescriptor data contract
		/// per native attribute descriptor.
		/// </summary>
		private unsafe void Init(SolroFen.Internal.Native.EntityDescriptor* nativeDescriptor)
		{
			m_sClassname       = new String(nativeDescriptor->sClassname);
			m_sPrintname       = new String(nativeDescriptor->sPrintname);
			m_sPluralPrintname = new String(nativeDescriptor->sPluralPrintname);
			m_sRootname        = new String(nativeDescriptor->sRootname);

			// Each count bounds its pointer array; a count of zero adds nothing to the list.
			for (int i = 0; i < nativeDescriptor->nBaseClassnames; i++)
				m_arrBaseClassnames.Add(new String(nativeDescriptor->ppBaseClassnames[i]));

			for (int i = 0; i < nativeDescriptor->nAttributes; i++)
				m_arrAttributeDescriptors.Add(new AttributeDescriptor(AttributeDescriptorFactory.GetObject(nativeDescriptor->ppAttributes[i])));

			// A native flag counts as set for any nonzero value, so 2 gives true just as 1 does.
			SetFlag(FLAGVALUE.Instanceable,       nativeDescriptor->bInstanceable != 0);
			SetFlag(FLAGVALUE.MandantSpecific,    nativeDescriptor->bMandantSpecific != 0);
			SetFlag(FLAGVALUE.HasReadPrivilege,   nativeDescriptor->bHasReadPrivilege != 0);
			SetFlag(FLAGVALUE.HasWritePrivilege,  nativeDescriptor->bHasWritePrivilege != 0);
			SetFlag(FLAGVALUE.HasCreatePrivilege, nativeDescriptor->bHasCreatePrivilege != 0);
		}
	} // class EntityDescriptor
} // namespace SolroFen.Model.Metadata
