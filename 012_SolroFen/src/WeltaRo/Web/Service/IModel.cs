/*
 * Declares a WCF service contract that exposes the model as HTTP endpoints taking and returning
 * JSON. Each operation accepts exactly one request object and returns one response object, both
 * from DataDefinition, and every operation is bound to POST with JSON in both directions. The
 * interface fixes only the wire shape and the faults a caller may see; the implementing class
 * decides what each call does and any order in which calls must come. Five operations declare no
 * fault contract, GetDatabaseVersion declares only GetSessionFault, OpenSession declares
 * NativeFault with CallbackQueryPendingFault, and every other operation declares GetSessionFault
 * together with CallbackQueryPendingFault.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace WeltaRo.Web.Service {
	/// <summary>
	/// With no Name or Namespace given, the contract takes its name from the interface and the
	/// default WCF namespace, so renaming the interface changes the contract name that clients and
	/// metadata see. Every WebInvoke leaves BodyStyle at its default, Bare, which allows only one
	/// body parameter; that is why each method takes a single request object, and a second
	/// parameter would need a wrapped body style.
	/// </summary>
	[ServiceContract]
	public interface IModel {
		// ********************************
		// *  Interface & Kernel Version  *
		// ********************************

		[OperationContract]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetInterfaceVersionResponse GetInterfaceVersion(
			DataDefinition.GetInterfaceVersionRequest request
		);

		/// <summary>
		/// Like GetInterfaceVersion above it, this declares no fault contract, so no typed fault
		/// detail is part of its contract. No UriTemplate is set, so the route defaults to the
		/// method name: a client posts the JSON form of GetKernelVersionRequest to the service base
		/// address followed by /GetKernelVersion and gets back a bare JSON
		/// GetKernelVersionResponse.
		/// </summary>
		[OperationContract]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetKernelVersionResponse GetKernelVersion(
			DataDefinition.GetKernelVersionRequest request
		);

		/// <summary>
		/// Also has no declared fault. OperationContract leaves Name unset, so the method name is
		/// the operation name on the wire as well as the route; renaming the method breaks callers
		/// built against the current name.
		/// </summary>
		[OperationContract]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetRuntimeInfoResponse GetRuntimeInfo(
			DataDefinition.GetRuntimeInfoRequest request
		);

		/// <summary>
		/// Unlike the three calls before it, this one declares GetSessionFault, but it does not
		/// declare CallbackQueryPendingFault. Its implementation can therefore return a typed
		/// GetSessionFault detail, while a pending-callback fault is not part of this operation's
		/// contract.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetDatabaseVersionResponse GetDatabaseVersion(
			DataDefinition.GetDatabaseVersionRequest request
		);

		// *********************
		// *  Session Handling *
		// *********************

		[OperationContract]
		[FaultContract( typeof( NativeFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.OpenSessionResponse OpenSession(
			DataDefinition.OpenSessionRequest request
		);

		/// <summary>
		/// OpenSession above lists NativeFault with CallbackQueryPendingFault, and NativeFault
		/// appears on no other operation. From this operation on, almost every call declares the
		/// GetSessionFault and CallbackQueryPendingFault pair instead.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetSessionResponse GetSession(
			DataDefinition.GetSessionRequest request
		);

		/// <summary>
		/// Callers should treat FaultException&lt;GetSessionFault&gt; and
		/// FaultException&lt;CallbackQueryPendingFault&gt; as separate typed faults. Anything the
		/// implementation throws outside these two declared details reaches the client only as an
		/// untyped fault.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CloseSessionResponse CloseSession(
			DataDefinition.CloseSessionRequest request
		);

		/// <summary>
		/// Has a matching getter, GetActiveClients, just below, but the two use separate request
		/// and response types. The JSON each accepts is therefore set by its own DataDefinition
		/// classes, and changing one does not reshape the other.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SetActiveClientsResponse SetActiveClients(
			DataDefinition.SetActiveClientsRequest request
		);

		/// <summary>
		/// Every operation, reads such as this one included, is bound to POST. A plain GET to its
		/// route does not match, and a caller must send a JSON body even when asking for data.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetActiveClientsResponse GetActiveClients(
			DataDefinition.GetActiveClientsRequest request
		);

		/// <summary>
		/// Getter half of another get and set pair. It declares the same fault set as its setter
		/// below, so a client can handle failures from both calls through one path.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetCurrentWriteableClientResponse GetCurrentWriteableClient(
			DataDefinition.GetCurrentWriteableClientRequest request
		);

		/// <summary>
		/// Setter that pairs with GetCurrentWriteableClient. Nothing in the contract orders the two
		/// calls; any rule about which must come first lives in the implementation.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SetCurrentWriteableClientResponse SetCurrentWriteableClient(
			DataDefinition.SetCurrentWriteableClientRequest request
		);

		/// <summary>
		/// Takes its input only through ChangePasswordRequest, so which fields travel in the JSON
		/// body is defined by that type rather than by this signature.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ChangePasswordResponse ChangePassword(
			DataDefinition.ChangePasswordRequest request
		);

		/// <summary>
		/// A separate operation from ChangePassword, with its own route and request type. Changing
		/// either contract leaves the other's wire shape and route as they are.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ChangePasswordSecurelyResponse ChangePasswordSecurely(
			DataDefinition.ChangePasswordSecurelyRequest request
		);

		/// <summary>
		/// Last of the session-group calls. It shares the default fault pair, so a failure shows up
		/// as one of the two declared details or as an untyped fault.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetCurrentUserEntityDataResponse GetCurrentUserEntityData(
			DataDefinition.GetCurrentUserEntityDataRequest request
		);

		// *****************************
		// *  Work With Entity Handles *
		// *****************************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CommitResponse Commit(
			DataDefinition.CommitRequest request
		);

		/// <summary>
		/// Declared next to Commit above it, with the same fault pair. The contract does not tie
		/// the two together, so whether a rollback needs an earlier commit or edit is up to the
		/// implementation.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.RollbackResponse Rollback(
			DataDefinition.RollbackRequest request
		);

		/// <summary>
		/// Like every operation here, it returns a response object rather than void. Even a call
		/// that only clears state sends back a JSON body the client must accept.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ClearHandlesResponse ClearHandles(
			DataDefinition.ClearHandlesRequest request
		);

		/// <summary>
		/// Creation has its own request type, separate from CloneEntity below. The two operations
		/// can change shape independently of each other.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CreateEntityResponse CreateEntity(
			DataDefinition.CreateEntityRequest request
		);

		/// <summary>
		/// Has its own CloneEntityRequest rather than reusing CreateEntityRequest, so a clone is a
		/// distinct route and JSON body even though it sits beside creation.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CloneEntityResponse CloneEntity(
			DataDefinition.CloneEntityRequest request
		);

		/// <summary>
		/// Selecting a handle and reading its data are two separate operations here, GetEntityData
		/// being the second. A caller that uses both makes two POST round trips.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SelectEntityHandleResponse SelectEntityHandle(
			DataDefinition.SelectEntityHandleRequest request
		);

		/// <summary>
		/// Reads data through its own request type. That type, not this signature, decides which
		/// identifying values the caller must supply.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntityDataResponse GetEntityData(
			DataDefinition.GetEntityDataRequest request
		);

		/// <summary>
		/// Offers in one POST what SelectEntityHandle and GetEntityData take two calls to do. It
		/// has its own request and response types, so changes to those two operations' types do not
		/// alter its JSON.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SelectEntityHandleAndGetDataResponse SelectEntityHandleAndGetData(
			DataDefinition.SelectEntityHandleAndGetDataRequest request
		);

		/// <summary>
		/// Writes go through SetEntityAttributesRequest. With the Bare body style, that object is
		/// the whole JSON body, with no wrapper element around it.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SetEntityAttributesResponse SetEntityAttributes(
			DataDefinition.SetEntityAttributesRequest request
		);

		/// <summary>
		/// Deletion declares the same fault pair as the read and write calls around it, so the
		/// contract gives it no fault type of its own.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.DeleteEntityResponse DeleteEntity(
			DataDefinition.DeleteEntityRequest request
		);

		/// <summary>
		/// BeginEditEntity, CanStoreEntity and SetEntityAttributes are independent operations. The
		/// contract imposes no call order among them.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.BeginEditEntityResponse BeginEditEntity(
			DataDefinition.BeginEditEntityRequest request
		);

		/// <summary>
		/// Returns a full CanStoreEntityResponse object rather than a bare boolean, so whatever
		/// result it carries sits inside that response type.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CanStoreEntityResponse CanStoreEntity(
			DataDefinition.CanStoreEntityRequest request
		);

		/// <summary>
		/// The list counterpart of GetEntityData. It has its own request and response types, so
		/// list reads and single-entity reads can change independently.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntityListDataResponse GetEntityListData(
			DataDefinition.GetEntityListDataRequest request
		);

		/// <summary>
		/// Mirrors SelectEntityHandle for lists, keeping the same split between selecting a handle
		/// and fetching its data.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SelectEntityListHandleResponse SelectEntityListHandle(
			DataDefinition.SelectEntityListHandleRequest request
		);

		/// <summary>
		/// The list-side combined call, matching SelectEntityHandleAndGetData for single entities.
		/// It saves one round trip over calling SelectEntityListHandle and then GetEntityListData.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SelectEntityListHandleAndGetDataResponse SelectEntityListHandleAndGetData(
			DataDefinition.SelectEntityListHandleAndGetDataRequest request
		);

		// ***********************
		// *   Work With Model   *
		// ***********************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetAllClassNamesResponse GetAllClassNames(
			DataDefinition.GetAllClassNamesRequest request
		);

		/// <summary>
		/// GetAllClassNames above and the descriptor calls from here on all carry the default fault
		/// pair, so reading model metadata can raise the same typed faults as working with data.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntityDescriptorResponse GetEntityDescriptor(
			DataDefinition.GetEntityDescriptorRequest request
		);

		/// <summary>
		/// Single-item form; its array form follows directly. Each one is a separate route with its
		/// own request type.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetAttributeDescriptorResponse GetAttributeDescriptor(
			DataDefinition.GetAttributeDescriptorRequest request
		);

		/// <summary>
		/// The array variant of GetAttributeDescriptor. Because it is a separate operation, one
		/// POST can return several descriptors instead of one call per item.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetAttributeDescriptorArrayResponse GetAttributeDescriptorArray(
			DataDefinition.GetAttributeDescriptorArrayRequest request
		);

		/// <summary>
		/// Same single-item and array split as the attribute descriptor calls, applied here to
		/// complex attribute descriptors.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetComplexAttributeDescriptorResponse GetComplexAttributeDescriptor(
			DataDefinition.GetComplexAttributeDescriptorRequest request
		);

		/// <summary>
		/// The array form of GetComplexAttributeDescriptor, using its own request and response
		/// pair.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetComplexAttributeDescriptorArrayResponse GetComplexAttributeDescriptorArray(
			DataDefinition.GetComplexAttributeDescriptorArrayRequest request
		);

		/// <summary>
		/// The last of the model-metadata group. Its request and response types alone define what a
		/// caller sends and gets back.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.FindSearchableDisplaynameItemResponse FindSearchableDisplaynameItem(
			DataDefinition.FindSearchableDisplaynameItemRequest request
		);

		// *********************
		// *   Work With ACM   *
		// *********************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetAvailableClientsResponse GetAvailableClients(
			DataDefinition.GetAvailableClientsRequest request
		);

		/// <summary>
		/// Follows GetAvailableClients, and like it takes a request object even if that object
		/// carries no fields. A client still posts a JSON body, at least an empty object.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetAllClientGroupsResponse GetAllClientGroups(
			DataDefinition.GetAllClientGroupsRequest request
		);

		/// <summary>
		/// Whether the answer is a simple flag or richer data is decided by HasPrivilegeResponse,
		/// not by this signature.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.HasPrivilegeResponse HasPrivilege(
			DataDefinition.HasPrivilegeRequest request
		);

		// ************************
		// *   Work With Entities *
		// ************************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.AddEntityRefResponse AddEntityRef(
			DataDefinition.AddEntityRefRequest request
		);

		/// <summary>
		/// Counterpart to AddEntityRef above. The contract does not check that adds and releases
		/// balance; any such rule belongs to the implementation.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ReleaseEntityRefResponse ReleaseEntityRef(
			DataDefinition.ReleaseEntityRefRequest request
		);

		/// <summary>
		/// Reads a count through a response object, so the JSON carries the value inside a field of
		/// GetEntityRefCountResponse.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntityRefCountResponse GetEntityRefCount(
			DataDefinition.GetEntityRefCountRequest request
		);

		/// <summary>
		/// The last of the four entity reference operations. The four entity list operations below
		/// follow the same add, release, count and list layout.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntityRefListResponse GetEntityRefList(
			DataDefinition.GetEntityRefListRequest request
		);

		// ****************************
		// *   Work With Entitylists  *
		// ****************************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.AddEntitylistRefResponse AddEntitylistRef(
			DataDefinition.AddEntitylistRefRequest request
		);

		/// <summary>
		/// Mirrors ReleaseEntityRef for entity lists, with separate types throughout, so entity and
		/// entity-list references can change shape independently.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ReleaseEntitylistRefResponse ReleaseEntitylistRef(
			DataDefinition.ReleaseEntitylistRefRequest request
		);

		/// <summary>
		/// The entity-list counterpart of GetEntityRefCount.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntitylistRefCountResponse GetEntitylistRefCount(
			DataDefinition.GetEntitylistRefCountRequest request
		);

		/// <summary>
		/// The entity-list counterpart of GetEntityRefList. It closes that group with the same
		/// fault pair.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntitylistRefListResponse GetEntitylistRefList(
			DataDefinition.GetEntitylistRefListRequest request
		);

		// ***********************
		// *   Work With Views   *
		// ***********************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SynchronizeEntityWithDbResponse SynchronizeEntityWithDb(
			DataDefinition.SynchronizeEntityWithDbRequest request
		);

		/// <summary>
		/// Follows SynchronizeEntityWithDb and, like it, declares the default fault pair. Both go
		/// through the same fault handling as the rest of the contract.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SetAppIdResponse SetAppId(
			DataDefinition.SetAppIdRequest request
		);

		/// <summary>
		/// The response type alone defines how the returned display colours are encoded in the
		/// JSON.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetEntityDisplayColorsResponse GetEntityDisplayColors(
			DataDefinition.GetEntityDisplayColorsRequest request
		);

		/// <summary>
		/// Like every operation here, its result is serialized as JSON. WebHttpBehavior uses the
		/// data contract JSON serializer for this, so the members of
		/// GetFilterParameterDescriptorsResponse marked for serialization decide what goes over the
		/// wire.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetFilterParameterDescriptorsResponse GetFilterParameterDescriptors(
			DataDefinition.GetFilterParameterDescriptorsRequest request
		);

		/// <summary>
		/// This and the next three operations share the Psl prefix. Each has separate request and
		/// response types, so none of them depends on another's shape.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetListOfPslFiltersResponse GetListOfPslFilters(
			DataDefinition.GetListOfPslFiltersRequest request
		);

		/// <summary>
		/// Returns control descriptors; the two calls that follow return lists of controls selected
		/// in different ways.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetListOfPslControlDescriptorsResponse GetListOfPslControlDescriptors(
			DataDefinition.GetListOfPslControlDescriptorsRequest request
		);

		/// <summary>
		/// Same result family as the next operation, but selected through its own request type.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetListOfPslControlsByControlResponse GetListOfPslControlsByControl(
			DataDefinition.GetListOfPslControlsByControlRequest request
		);

		/// <summary>
		/// Differs from GetListOfPslControlsByControl only in its route and its request and
		/// response types. Each can change without touching the other.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetListOfPslControlsBySearchModeResponse GetListOfPslControlsBySearchMode(
			DataDefinition.GetListOfPslControlsBySearchModeRequest request
		);

		/// <summary>
		/// The last operation in the views group, carrying the default fault pair.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.FindEntityIndexResponse FindEntityIndex(
			DataDefinition.FindEntityIndexRequest request
		);

		// ************************
		// *   Work With Others   *
		// ************************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SelectEntityListHandleFromEntityResponse SelectEntityListHandleFromEntity(
			DataDefinition.SelectEntityListHandleFromEntityRequest request
		);

		/// <summary>
		/// Follows SelectEntityListHandleFromEntity and, unlike the two language list calls below,
		/// declares the default fault pair.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetSystemCultureResponse GetSystemCulture(
			DataDefinition.GetSystemCultureRequest request
		);

		/// <summary>
		/// Its request type defines what the caller sends. The contract declares no fault beyond
		/// the default pair for this call.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CallUserDefinedSafeFunctionResponse CallUserDefinedSafeFunction(
			DataDefinition.CallUserDefinedSafeFunctionRequest request
		);

		/// <summary>
		/// One of only two operations in this group with no fault contract. No typed fault detail
		/// is declared for it, so a failure reaches the client only as an untyped fault.
		/// </summary>
		[OperationContract]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetLoginLanguageListResponse GetLoginLanguageList(
			DataDefinition.GetLoginLanguageListRequest request
		);

		/// <summary>
		/// Also declares no fault contract, the same as GetLoginLanguageList above, while its own
		/// request and response types stay separate.
		/// </summary>
		[OperationContract]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetSystemLanguageListResponse GetSystemLanguageList(
			DataDefinition.GetSystemLanguageListRequest request
		);

		/// <summary>
		/// The only operation whose request type is named for answering a callback query. It still
		/// declares CallbackQueryPendingFault like its neighbours.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.SetCurrentClientCallbackQueryAnswerResponse SetCurrentClientCallbackQueryAnswer(
			DataDefinition.SetCurrentClientCallbackQueryAnswerRequest request
		);

		/// <summary>
		/// This and ConvertUnitValue below are independent routes. A caller can convert a value
		/// without first listing units as far as the contract is concerned.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetUnitListResponse GetUnitList(
			DataDefinition.GetUnitListRequest request
		);

		/// <summary>
		/// The conversion input and result are carried inside the request and response objects
		/// rather than as separate parameters, which the Bare body style would not allow.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ConvertUnitValueResponse ConvertUnitValue(
			DataDefinition.ConvertUnitValueRequest request
		);

		/// <summary>
		/// Declares CallbackQueryPendingFault like every operation since GetSession. The contract
		/// does not say whether this call clears the condition behind that fault.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.ResetAllCallbackQueriesResponse ResetAllCallbackQueries(
			DataDefinition.ResetAllCallbackQueriesRequest request
		);

		/// <summary>
		/// Reads through its own response type, and like every read here it must be sent as a POST
		/// with a JSON body.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetChangedEntitiesInfoResponse GetChangedEntitiesInfo(
			DataDefinition.GetChangedEntitiesInfoRequest request
		);

		// **************************
		// *   Work With Functions  *
		// **************************

		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.GetCallFunctionContextResponse GetCallFunctionContext(
			DataDefinition.GetCallFunctionContextRequest request
		);

		/// <summary>
		/// Follows GetCallFunctionContext, but the contract does not require a context call first;
		/// CallFunction has its own request type and can be posted on its own.
		/// </summary>
		[OperationContract]
		[FaultContract( typeof( GetSessionFault ) )]
		[FaultContract( typeof( CallbackQueryPendingFault ) )]
		[WebInvoke( Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json )]
		DataDefinition.CallFunctionResponse CallFunction(
			DataDefinition.CallFunctionRequest request
		);
	}
}
