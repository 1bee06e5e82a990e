/*
 * Holds a named client group with its clients and nested client groups, exposed as a data contract
 * through read-only properties.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace SolroFen.Model.Metadata
{
    [DataContract()]
    public partial class ClientGroup
    {
        [DataMember(Name = "Name")]
        internal string m_sName;

        [DataMember(Name = "Printname")]
        internal string m_sPrintname;

        [DataMember(Name = "Clients")]
        internal ClientList m_arrClients;

        [DataMember(Name = "ClientGroups")]
        internal ClientGroupList m_arrClientGroups;

        /// <summary>
        /// Creates both lists before calling Init, so Init runs with them in place.
        /// </summary>
        internal unsafe ClientGroup(SolroFen.Internal.Native.ClientGroup* nativeClientGroup)
        {
            m_arrClients = new ClientList();
            m_arrClientGroups = new ClientGroupList();

            this.Init(nativeClientGroup);
        }

        /// <summary>
        /// Leaves both lists empty rather than null. DataContractSerializer does not run
        /// constructors, so deserialized groups take their lists from the data.
        /// </summary>
        internal ClientGroup()
        {
            m_arrClients = new ClientList();
            m_arrClientGroups = new ClientGroupList();
        }

        public string Name
        {
            get
            {
                return this.m_sName;
            }
        }

        public string Printname
        {
            get
            {
                return this.m_sPrintname;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by the caller alter this group.
        /// </summary>
        public ClientList Clients
        {
            get
            {
                return this.m_arrClients;
            }
        }

        public ClientGroupList ClientGroups
        {
            get
            {
                return this.m_arrClientGroups;
            }
        }
    } // class ClientGroup
} // namespace SolroFen.Model.Metadata
