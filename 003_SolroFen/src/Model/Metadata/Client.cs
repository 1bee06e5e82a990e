/*
 * Holds one client's number, name and comment as a data contract. When built from a pointer, these
 * values are copied out of a native Client record.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SolroFen.Model.Metadata
{
    [DataContract()]
    public class Client
    {
        [DataMember(Name = "Number")]
        internal int m_nNumber;

        [DataMember(Name = "Name")]
        internal string m_sName;

        [DataMember(Name = "Comment")]
        internal string m_sComment;

        /// <summary>
        /// The pointer must reference a valid record. new String copies each text into managed
        /// memory, so the object keeps no link to the native data afterwards.
        /// </summary>
        internal unsafe Client(SolroFen.Internal.Native.Client* nativeClient)
        {
            this.m_sName    = new String(nativeClient->sName);
            this.m_sComment = new String(nativeClient->sComment);
            this.m_nNumber  = nativeClient->nNumber;
        }

        internal Client() 
        {
        }

        public int Number
        {
            get
            {
                return this.m_nNumber;
            }
        }

        public string Name
        {
            get
            {
                return this.m_sName;
            }
        }

        public string Comment
        {
            get
            {
                return this.m_sComment;
            }
        }

        /// <summary>
        /// Does the same copying as the pointer constructor and overwrites all three fields.
        /// </summary>
        private unsafe void Init(SolroFen.Internal.Native.Client* nativeClient) 
        {
            this.m_sName    = new String(nativeClient->sName);
            this.m_sComment = new String(nativeClient->sComment);
            this.m_nNumber  = nativeClient->nNumber;
        }

    } // class Client
} // namespace SolroFen.Model.Metadata
