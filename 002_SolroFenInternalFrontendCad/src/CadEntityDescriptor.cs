/*
 * Wraps a native entity descriptor pointer and reads the layer color, the id and class attribute
 * descriptors, and two flags from CadNative on every access. The attribute descriptors come back
 * as new CadAttributeDescriptor wrappers. Both GetComplexAttributeDesc overloads return null, and
 * Dispose runs Dispose(true) into an empty ReleaseManaged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SolroFen.Internal.Model.Interfaces;

namespace SolroFen.Internal.Frontend.Cad
{
	/// <summary>
	/// This is the wrapper class for the cad entity descriptor
	/// </summary>
	[Serializable]
	public partial class CadEntityDescriptor : IEntityDescriptor, IDisposable
    {
    	    	
    	public unsafe CSolroFenCad_EntityDescriptor *    m_pUnmanaged;

        public unsafe CadEntityDescriptor( CSolroFenCad_EntityDescriptor * pCadEntityDescriptor )
        {
            m_pUnmanaged = pCadEntityDescriptor;
        }
        #region Properties

        // Additional Wrapper stuff
        public override string ToString()
        {
        	return Name;
        }

        private static readonly List<IEntityDescriptor>  m_Pool = new System.Collections.Generic.List<IEntityDescriptor>();

        /// <summary>
        /// Returns null for every name, so callers can only treat it as "no complex attribute".
        /// </summary>
        public virtual IComplexAttributeDescriptor GetComplexAttributeDesc(string csName)
        {   return null;    }

        public virtual IComplexAttributeDescriptor GetComplexAttributeDesc(IComplexAttributeDescriptor compAttDesc, IAttributeDescriptor attDesc)
        {   return null;    }

        public virtual unsafe int LayerColor {get{return CadNative.CSolroFenCad_EntityDescriptor_LayerColor(m_pUnmanaged);}}

        /// <summary>
        /// Unlike the control descriptor's links, this has no null check: a wrapper is returned
        /// even for a null native pointer.
        /// </summary>
        public virtual unsafe IAttributeDescriptor IdAttributeDesc { get { return new CadAttributeDescriptor(CadNative.CSolroFenCad_EntityDescriptor_IdAttributeDesc(m_pUnmanaged)); } }

        public virtual unsafe IAttributeDescriptor ClassAttributeDesc { get { return new CadAttributeDescriptor(CadNative.CSolroFenCad_EntityDescriptor_ClassAttributeDesc(m_pUnmanaged)); } }  

        /// <summary>
        /// Nonzero native values read as true.
        /// </summary>
        public virtual unsafe bool Instanceable { [return: MarshalAs(UnmanagedType.U1)] get { return (CadNative.CSolroFenCad_EntityDescriptor_Instanceable(m_pUnmanaged) == 0) ? false : true; } }

        public virtual unsafe bool SelfIncluding { [return: MarshalAs(UnmanagedType.U1)] get { return (CadNative.CSolroFenCad_EntityDescriptor_SelfIncluding(m_pUnmanaged) == 0) ? false : true; } }
  
        #endregion

        #region descructor stuff

        private void ReleaseManaged()
        {
        }

        /// <summary>
        /// With disposing false nothing runs; with true it calls ReleaseManaged, which is empty,
        /// and then returns.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
                return;
            }
        }

        //
        // Implemented methods from IDisposable
        //
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
   }

}
