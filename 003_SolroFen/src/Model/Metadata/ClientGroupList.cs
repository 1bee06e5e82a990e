/*
 * A List of ClientGroup with array, empty and capacity constructors; DefaultMember names the
 * indexer Item as the default member for reflection.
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
	public class ClientGroupList : System.Collections.Generic.List<ClientGroup>
	{
		public ClientGroupList(ClientGroup[] arr) : base(arr) { }
		public ClientGroupList() : base() { }
		public ClientGroupList(int nSize) : base(nSize) { }
	} // class ClientGroupList
} // namespace SolroFen.Model.Metadata
