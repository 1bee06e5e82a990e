using System;

namespace SolroFen.Internal.Frontend.Cad
{
	/// <summary>
	/// The wrapper for a control descriptor in the designer (a base or main control). The native
	/// design-mode descriptor begins with the control descriptor, so every property reads as for
	/// any control.
	/// </summary>
	[Serializable]
	public class CadDesignModeControlDescriptor : CadControlDescriptor
	{
        public unsafe CadDesignModeControlDescriptor( CSolroFenCad_DesignModeControlDescriptor * pCadDesignModeControlDescriptor )
            : base(&pCadDesignModeControlDescriptor->m_Control)
        {
        }
	}
}
