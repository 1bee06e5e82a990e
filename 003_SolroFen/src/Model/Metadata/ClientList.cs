/*
 * A List of Client; the int constructor only reserves capacity, so new ClientList(10) starts with
 * Count 0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;

namespace SolroFen.Model.Metadata
{
	[
	Serializable, 
	DefaultMember("Item")
	]
	public class ClientList : System.Collections.Generic.List<Client>
	{
		public ClientList(Client[] arr) : base(arr) { }
		public ClientList() : base() {  }
		public ClientList(int nSize) : base(nSize) {  }
	} // class ClientList
} // namespace SolroFen.Model.Metadata
