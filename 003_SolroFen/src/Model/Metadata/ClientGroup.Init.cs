using System;

namespace SolroFen.Model.Metadata
{
    public partial class ClientGroup
    {
        /// <summary>
        /// Copies names, clients and child groups from the native group; the child groups are
        /// copied the same way, each with its own clients and groups.
        /// </summary>
        private unsafe void Init(SolroFen.Internal.Native.ClientGroup* nativeClientGroup)
        {
            this.m_sName      = new String(nativeClientGroup->sName);
            this.m_sPrintname = new String(nativeClientGroup->sPrintname);

            for (int i = 0; i < nativeClientGroup->nClients; i++)
                this.m_arrClients.Add(new Client(nativeClientGroup->ppClients[i]));

            for (int i = 0; i < nativeClientGroup->nClientGroups; i++)
                this.m_arrClientGroups.Add(new ClientGroup(nativeClientGroup->ppClientGroups[i]));
        }
    } // class ClientGroup
} // namespace SolroFen.Model.Metadata
