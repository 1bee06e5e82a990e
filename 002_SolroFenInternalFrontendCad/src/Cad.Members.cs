using System;
using System.Drawing;
using SolroFen.Internal.Model.Descriptor;

namespace SolroFen.Internal.Frontend.Cad
{
	public partial class CadAttributeDescriptor
	{
        public virtual unsafe string Name { get { return new String(CadNative.CSolroFenCad_AttributeDescriptor_Name(m_pUnmanaged)); } }

        public virtual unsafe string PrintName { get { return new String(CadNative.CSolroFenCad_AttributeDescriptor_PrintName(m_pUnmanaged)); } }

        public virtual unsafe string HelpText { get { return new String(CadNative.CSolroFenCad_AttributeDescriptor_HelpText(m_pUnmanaged)); } }

        /// <summary>
        /// The name of the semantic, as AttributeDescriptor.Type gives it.
        /// </summary>
        public virtual string Type { get { return SemanticProp.ToString(); } }

        /// <summary>
        /// The pooled unit wrapper; null when the attribute has no unit or the units are not loaded.
        /// </summary>
        public virtual unsafe UnitBase Unit { get { return UnitBaseFactory.GetObject(CadNative.CSolroFenCad_AttributeDescriptor_Unit(m_pUnmanaged)); } }
	}

	public partial class CadEntityDescriptor
	{
        public virtual unsafe string Name { get { return new String(CadNative.CSolroFenCad_EntityDescriptor_Name(m_pUnmanaged)); } }
	}

	public partial class CadControlDescriptor
	{
        public virtual unsafe string Label { get { return new String(CadNative.CSolroFenCad_ControlDescriptor_Label(m_pUnmanaged)); } }

        /// <summary>
        /// Position and size of the control on its form.
        /// </summary>
        public virtual unsafe Rectangle Coordinates { get { return CadNative.CSolroFenCad_ControlDescriptor_Coordinates(m_pUnmanaged); } }
	}
}
