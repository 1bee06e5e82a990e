/*
 * Wraps a native design-mode property page record for the designer. The constructor only stores
 * the pointer; Name builds a new managed string from the native page name on every read, and
 * ToString returns that same name, so a list of pages displays their names.
 */
using System;
using SolroFen.Internal.Frontend.Interfaces;

namespace SolroFen.Internal.Frontend.Cad
{
	/// <summary>
	/// The wrapper for the property page a control belongs to.
	/// </summary>
	[Serializable]
	public class CadDesignModePropertyPageDescriptor : IPropertyPageDescriptor
	{
        public unsafe CSolroFenCad_DesignModePropertyPageDescriptor *    m_pUnmanaged;

        public unsafe CadDesignModePropertyPageDescriptor( CSolroFenCad_DesignModePropertyPageDescriptor * pCadPropertyPageDescriptor )
        {
            m_pUnmanaged = pCadPropertyPageDescriptor;
        }

        public override string ToString()
        {
        	return Name;
        }

        public virtual unsafe string Name { get { return new String(CadNative.CSolroFenCad_DesignModePropertyPageDescriptor_Name(m_pUnmanaged)); } }
	}
}
