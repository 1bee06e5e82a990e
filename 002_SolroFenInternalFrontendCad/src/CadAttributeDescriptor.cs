/*
 * Wraps a native attribute descriptor pointer and exposes its fields as managed properties, each
 * of which calls a CadNative function on that pointer every time it is read, so nothing is cached.
 * Integer results are cast to the nested enums, nonzero flags become true, and linked entity
 * descriptors come back as new CadEntityDescriptor wrappers. Dispose releases nothing and leaves
 * the pointer as it is.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using SolroFen.Internal.Model.Interfaces;

namespace SolroFen.Internal.Frontend.Cad
{
	/// <summary>
	/// This is the wrapper class for the cad attribute descriptor
	/// </summary>
	[Serializable]
	public partial class CadAttributeDescriptor : IDisposable, IAttributeDescriptor
	{
        /// <summary>
        /// Set once by the constructor and dereferenced by every property, so it has to stay valid
        /// for as long as the wrapper is used.
        /// </summary>
        public unsafe CSolroFenCad_AttributeDescriptor *    m_pUnmanaged;

        /// <summary>
        /// The pointer is stored without a null check.
        /// </summary>
        public unsafe CadAttributeDescriptor( CSolroFenCad_AttributeDescriptor * pCadAttributeDescriptor )
        {
            m_pUnmanaged = pCadAttributeDescriptor;
        }
        
        #region Properties

        public override string ToString()
        {
        	return Name;
        }

        // this is the wrapper for the read only property "semantic"
        public unsafe Semantic SemanticProp
        {
            // The cast maps the native integer onto Semantic by value, and a value with no
            // matching member still casts without error.
            [DisplayName("Semantik")]
            [Description("Die Semantik des AttributeDescriptors")]
            [Category("pit")]
            get {return (Semantic) CadNative.CSolroFenCad_AttributeDescriptor_Semantic(m_pUnmanaged);}
        }

        public unsafe Storage StorageProp
        {
            [DisplayName("Speicherung")]
            [Description("Das Attribut wird Abgespeichert als")]
            [Category("pit")]
            get {return (Storage) CadNative.CSolroFenCad_AttributeDescriptor_Storage(m_pUnmanaged);}
        }

        public virtual unsafe ushort Precision { get {return CadNative.CSolroFenCad_AttributeDescriptor_Precision(m_pUnmanaged);} }

        public virtual unsafe uint Length { get { return CadNative.CSolroFenCad_AttributeDescriptor_Length(m_pUnmanaged); } }

        /// <summary>
        /// Any nonzero native value reads as true, and MarshalAs U1 marks the result as a one-byte
        /// bool for interop.
        /// </summary>
        public virtual unsafe bool Needed { [return: MarshalAs(UnmanagedType.U1)] get{return (CadNative.CSolroFenCad_AttributeDescriptor_Needed(m_pUnmanaged) == 0) ? false : true;}}

        /// <summary>
        /// Unlike ForeignEntityDesc, this has no null check, so a fresh wrapper is built on every
        /// read.
        /// </summary>
        public virtual unsafe IEntityDescriptor EntityDesc { get { return new CadEntityDescriptor(CadNative.CSolroFenCad_AttributeDescriptor_EntityDesc(m_pUnmanaged)); } }

        /// <summary>
        /// An attribute without a foreign entity gives null rather than a wrapper over a null pointer.
        /// </summary>
        public virtual unsafe IEntityDescriptor ForeignEntityDesc { get { return (CadNative.CSolroFenCad_AttributeDescriptor_ForeignEntityDesc(m_pUnmanaged) == null) ? null : new CadEntityDescriptor(CadNative.CSolroFenCad_AttributeDescriptor_ForeignEntityDesc(m_pUnmanaged)); } }

        #endregion

        #region enums
        /// <summary>
        /// The values are the native codes, so renumbering a member would break the cast in
        /// SemanticProp.
        /// </summary>
        public enum Semantic
        {
            eDbEntity	= 8,
            eBoolean	= 14,
            eFloat		= 4,
            eInteger	= 3,
            ePoly		= 15,
            eInfoText	= 13,
            eType		= 12,
            eClassname	= 11,
            eId			= 10,
            eUnit		= 9,
            eEntity		= 7,
            eVoid		= 1,
            eDate		= 6,
            eTime		= 5,
            eString		= 2,
            eUnknown	= 0,
        }

        /// <summary>
        /// Only eUnknownStorage is negative; the other members hold native codes 0 to 2.
        /// </summary>
        public enum Storage
        {
        	eAttribute = 2,
        	eEEDString = 1,
            eEED = 0,
        	eUnknownStorage = -1,
        }
        #endregion
        
        #region descructor stuff

        /// <summary>
        /// Empty, so neither path frees anything.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion   
	}

}
