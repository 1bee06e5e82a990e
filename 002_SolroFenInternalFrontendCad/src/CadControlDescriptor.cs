/*
 * Wraps a native control descriptor pointer for UI code that builds controls at runtime. Each
 * property calls CadNative on that pointer and converts the result: nonzero becomes true, integers
 * become IControlDescriptor.Type, and non-null linked pointers become new wrapper objects. The
 * base control, main control and property page links are cast to design-mode native types before
 * wrapping, while the entity and attribute links use the plain Cad wrappers. A null native link
 * yields null instead of a wrapper, and Dispose frees nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;

using SolroFen.Internal.Model.Interfaces;
using SolroFen.Internal.Frontend.Interfaces;

namespace SolroFen.Internal.Frontend.Cad
{
	[Serializable]
	public partial class CadControlDescriptor : IControlDescriptor, IDisposable
	{
        /// <summary>
        /// This pointer is the only state the properties read, and it has to stay valid while they
        /// are used.
        /// </summary>
        public unsafe CSolroFenCad_ControlDescriptor *    m_pUnmanaged;
        private string m_csControlName;
		
        public unsafe CadControlDescriptor( CSolroFenCad_ControlDescriptor * pCadControlDescriptor )
        {
            m_pUnmanaged = pCadControlDescriptor;
        }
        
        #region properties

        public override string ToString()
        {
        	return Label;
        }

        public CadControlDescriptor op_Assign (CadControlDescriptor other)
        {
            return this;
        }

        /// <summary>
        /// Hands out the stored pointer itself as void*, so callers can pass it back to native
        /// code.
        /// </summary>
        public virtual unsafe void * GetUnmanagedPtrX () { return (void *)m_pUnmanaged; }

        //Used for creating Controls Dynamically
        public virtual unsafe IControlDescriptor.Type Controltype {get{return (IControlDescriptor.Type) CadNative.CSolroFenCad_ControlDescriptor_Controltype(m_pUnmanaged);}}

        public virtual unsafe bool UnitLabel { [return: MarshalAs(UnmanagedType.U1)] get{return (CadNative.CSolroFenCad_ControlDescriptor_UnitLabel(m_pUnmanaged) == 0) ? false : true;}}

        public virtual unsafe bool Visible { [return: MarshalAs(UnmanagedType.U1)] get{return (CadNative.CSolroFenCad_ControlDescriptor_Visible(m_pUnmanaged) == 0) ? false : true;}}

        public virtual unsafe bool ReadOnly { [return: MarshalAs(UnmanagedType.U1)] get{return (CadNative.CSolroFenCad_ControlDescriptor_ReadOnly(m_pUnmanaged) == 0) ? false : true;}}

        public virtual unsafe bool DataControl { [return: MarshalAs(UnmanagedType.U1)] get{return (CadNative.CSolroFenCad_ControlDescriptor_DataControl(m_pUnmanaged) == 0) ? false : true;}}

        public virtual unsafe bool Needed { [return: MarshalAs(UnmanagedType.U1)] get{return (CadNative.CSolroFenCad_ControlDescriptor_Needed(m_pUnmanaged) == 0) ? false : true;}} 

        /// <summary>
        /// Uses integer division by 10: a native 35 gives 3, and -15 gives -1 because C# truncates
        /// toward zero.
        /// </summary>
        public virtual unsafe int TabPosition { get { return CadNative.CSolroFenCad_ControlDescriptor_TabPosition(m_pUnmanaged) / 10;} }

        public virtual unsafe IControlDescriptor BaseControlDesc { 
        	get {
        	    // The native call runs twice, once for the null test and once for the wrapper, so
        	    // both calls are expected to return the same pointer.
        	    if (CadNative.CSolroFenCad_ControlDescriptor_BaseControlDesc(m_pUnmanaged) == null)
        	        return null;
        	    else
        			return new CadDesignModeControlDescriptor((CSolroFenCad_DesignModeControlDescriptor *) CadNative.CSolroFenCad_ControlDescriptor_BaseControlDesc(m_pUnmanaged) ); 
        	}
         }

        public virtual unsafe IControlDescriptor MainControlDesc { 
        	get {
        	    if (CadNative.CSolroFenCad_ControlDescriptor_MainControlDesc(m_pUnmanaged) == null)
        	        return null;
        	    else
        			return new CadDesignModeControlDescriptor((CSolroFenCad_DesignModeControlDescriptor *) CadNative.CSolroFenCad_ControlDescriptor_MainControlDesc(m_pUnmanaged) );
			    }
		}
                
        public virtual unsafe IEntityDescriptor EntityDesc { 
        	get {
				if (CadNative.CSolroFenCad_ControlDescriptor_EntityDesc(m_pUnmanaged) == null)
				    return null;
				else
					return new CadEntityDescriptor(CadNative.CSolroFenCad_ControlDescriptor_EntityDesc(m_pUnmanaged)); }
		}
        
        public virtual unsafe IAttributeDescriptor AttributeDesc { 
			get {
			    // Returns null for a missing attribute, whereas CadAttributeDescriptor.EntityDesc
			    // wraps its pointer without checking.
			    if (CadNative.CSolroFenCad_ControlDescriptor_AttributeDesc(m_pUnmanaged) == null)
				    return null;
				else
					return new CadAttributeDescriptor(CadNative.CSolroFenCad_ControlDescriptor_AttributeDesc(m_pUnmanaged)); 
			}
		} 

        public virtual unsafe IPropertyPageDescriptor PropPageDesc { 
   			get { 
   			    if (CadNative.CSolroFenCad_ControlDescriptor_PropPageDesc(m_pUnmanaged) == null)
				    return null;
				else
					return new CadDesignModePropertyPageDescriptor((CSolroFenCad_DesignModePropertyPageDescriptor *) CadNative.CSolroFenCad_ControlDescriptor_PropPageDesc(m_pUnmanaged) );} 
		} 

        /// <summary>
        /// Reads Coordinates twice, once for Left and once for Top; for example, Left 10 and Top 20
        /// give the point (10, 20).
        /// </summary>
        public virtual Point Location { get { return new Point(Coordinates.Left, Coordinates.Top);} }
        #endregion

        #region destructor stuff

        /// <summary>
        /// Empty, so neither path frees anything.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
