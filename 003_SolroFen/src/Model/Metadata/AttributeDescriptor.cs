/*
 * Turns an internal attribute descriptor wrapper into a serializable data contract. The internal
 * constructor reads each wrapper property once and stores it in a field marked as a DataMember, so
 * the contract carries plain values and holds no native pointer; the public getters only return
 * those fields. The list types let service operations return several descriptors at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroFen.Model.Metadata
{
    /// <summary>
    /// Read-only data contract for an attribute. The values are copied from the descriptor
    /// wrapper when it is built.
    /// </summary>
    [DataContract()]
    public class AttributeDescriptor
    {
        [DataMember(Name = "Name")]
        internal string m_sName;

        /// <summary>
        /// The wire name is "Printname", spelled differently from the wrapper's PrintName property;
        /// serialized clients see this DataMember name.
        /// </summary>
        [DataMember(Name = "Printname")]
        internal string m_sPrintname;

        [DataMember(Name = "HelpText")]
        internal string m_sHelpText;

        [DataMember(Name = "Type")]
        internal string m_sType;

        [DataMember(Name = "Precision")]
        internal int m_nPrecision;

        [DataMember(Name = "Length")]
        internal long m_nLength;

        [DataMember(Name = "Needed")]
        internal bool m_bNeeded;

        /// <summary>
        /// Classname of the referenced class; null when the attribute refers to none.
        /// </summary>
        [DataMember(Name = "ForeignClassname")]
        internal string m_sForeignClassname;

        internal AttributeDescriptor(SolroFen.Internal.Model.Descriptor.AttributeDescriptor xDescriptor)
        {
            m_sName             = xDescriptor.Name;
            m_sPrintname        = xDescriptor.PrintName;
            m_sHelpText         = xDescriptor.HelpText;
            m_sType             = xDescriptor.Type;
            // Precision is ushort and Length uint on the wrapper; int and long hold their full
            // ranges, so for example a Length of 4294967295 stays exact.
            m_nPrecision        = xDescriptor.Precision;
            m_nLength           = xDescriptor.Length;
            m_bNeeded           = xDescriptor.Needed;
            // ForeignEntityDesc is read twice; when it is null the field stays null and
            // ForeignClassname reports that no class is referenced.
            m_sForeignClassname = (xDescriptor.ForeignEntityDesc == null) ? null : xDescriptor.ForeignEntityDesc.Name;
        }

        public string Name { get { return m_sName; } }
        public string Printname { get { return m_sPrintname; } }
        public string HelpText { get { return m_sHelpText; } }
        public string Type { get { return m_sType; } }
        public int Precision { get { return m_nPrecision; } }
        public long Length { get { return m_nLength; } }
        public bool Needed { get { return m_bNeeded; } }
        public string ForeignClassname { get { return m_sForeignClassname; } }
    } // class AttributeDescriptor

    [Serializable]
    public class AttributeDescriptorList : List<AttributeDescriptor> { }

    [DataContract()]
    public class ComplexAttributeDescriptor { }

    [Serializable]
    public class ComplexAttributeDescriptorList : List<ComplexAttributeDescriptor> { }
} // namespace SolroFen.Model.Metadata
