using System.Runtime.Serialization;

// Request and response of each WeltaRo.Web.Service.IModel operation, and its fault details.
// No code of the product reads their members yet, so they are plain contracts.
namespace WeltaRo.Web.Service
{
    [DataContract] public class GetSessionFault { }
    [DataContract] public class CallbackQueryPendingFault { }
    [DataContract] public class NativeFault { }
}

namespace WeltaRo.Web.Service.DataDefinition
{
    [DataContract] public class GetInterfaceVersionRequest { }   [DataContract] public class GetInterfaceVersionResponse { }
    [DataContract] public class GetKernelVersionRequest { }   [DataContract] public class GetKernelVersionResponse { }
    [DataContract] public class GetRuntimeInfoRequest { }   [DataContract] public class GetRuntimeInfoResponse { }
    [DataContract] public class GetDatabaseVersionRequest { }   [DataContract] public class GetDatabaseVersionResponse { }
    [DataContract] public class OpenSessionRequest { }   [DataContract] public class OpenSessionResponse { }
    [DataContract] public class GetSessionRequest { }   [DataContract] public class GetSessionResponse { }
    [DataContract] public class CloseSessionRequest { }   [DataContract] public class CloseSessionResponse { }
    [DataContract] public class SetActiveClientsRequest { }   [DataContract] public class SetActiveClientsResponse { }
    [DataContract] public class GetActiveClientsRequest { }   [DataContract] public class GetActiveClientsResponse { }
    [DataContract] public class GetCurrentWriteableClientRequest { }   [DataContract] public class GetCurrentWriteableClientResponse { }
    [DataContract] public class SetCurrentWriteableClientRequest { }   [DataContract] public class SetCurrentWriteableClientResponse { }
    [DataContract] public class ChangePasswordRequest { }   [DataContract] public class ChangePasswordResponse { }
    [DataContract] public class ChangePasswordSecurelyRequest { }   [DataContract] public class ChangePasswordSecurelyResponse { }
    [DataContract] public class GetCurrentUserEntityDataRequest { }   [DataContract] public class GetCurrentUserEntityDataResponse { }
    [DataContract] public class CommitRequest { }   [DataContract] public class CommitResponse { }
    [DataContract] public class RollbackRequest { }   [DataContract] public class RollbackResponse { }
    [DataContract] public class ClearHandlesRequest { }   [DataContract] public class ClearHandlesResponse { }
    [DataContract] public class CreateEntityRequest { }   [DataContract] public class CreateEntityResponse { }
    [DataContract] public class CloneEntityRequest { }   [DataContract] public class CloneEntityResponse { }
    [DataContract] public class SelectEntityHandleRequest { }   [DataContract] public class SelectEntityHandleResponse { }
    [DataContract] public class GetEntityDataRequest { }   [DataContract] public class GetEntityDataResponse { }
    [DataContract] public class SelectEntityHandleAndGetDataRequest { }   [DataContract] public class SelectEntityHandleAndGetDataResponse { }
    [DataContract] public class SetEntityAttributesRequest { }   [DataContract] public class SetEntityAttributesResponse { }
    [DataContract] public class DeleteEntityRequest { }   [DataContract] public class DeleteEntityResponse { }
    [DataContract] public class BeginEditEntityRequest { }   [DataContract] public class BeginEditEntityResponse { }
    [DataContract] public class CanStoreEntityRequest { }   [DataContract] public class CanStoreEntityResponse { }
    [DataContract] public class GetEntityListDataRequest { }   [DataContract] public class GetEntityListDataResponse { }
    [DataContract] public class SelectEntityListHandleRequest { }   [DataContract] public class SelectEntityListHandleResponse { }
    [DataContract] public class SelectEntityListHandleAndGetDataRequest { }   [DataContract] public class SelectEntityListHandleAndGetDataResponse { }
    [DataContract] public class GetAllClassNamesRequest { }   [DataContract] public class GetAllClassNamesResponse { }
    [DataContract] public class GetEntityDescriptorRequest { }   [DataContract] public class GetEntityDescriptorResponse { }
    [DataContract] public class GetAttributeDescriptorRequest { }   [DataContract] public class GetAttributeDescriptorResponse { }
    [DataContract] public class GetAttributeDescriptorArrayRequest { }   [DataContract] public class GetAttributeDescriptorArrayResponse { }
    [DataContract] public class GetComplexAttributeDescriptorRequest { }   [DataContract] public class GetComplexAttributeDescriptorResponse { }
    [DataContract] public class GetComplexAttributeDescriptorArrayRequest { }   [DataContract] public class GetComplexAttributeDescriptorArrayResponse { }
    [DataContract] public class FindSearchableDisplaynameItemRequest { }   [DataContract] public class FindSearchableDisplaynameItemResponse { }
    [DataContract] public class GetAvailableClientsRequest { }   [DataContract] public class GetAvailableClientsResponse { }
    [DataContract] public class GetAllClientGroupsRequest { }   [DataContract] public class GetAllClientGroupsResponse { }
    [DataContract] public class HasPrivilegeRequest { }   [DataContract] public class HasPrivilegeResponse { }
    [DataContract] public class AddEntityRefRequest { }   [DataContract] public class AddEntityRefResponse { }
    [DataContract] public class ReleaseEntityRefRequest { }   [DataContract] public class ReleaseEntityRefResponse { }
    [DataContract] public class GetEntityRefCountRequest { }   [DataContract] public class GetEntityRefCountResponse { }
    [DataContract] public class GetEntityRefListRequest { }   [DataContract] public class GetEntityRefListResponse { }
    [DataContract] public class AddEntitylistRefRequest { }   [DataContract] public class AddEntitylistRefResponse { }
    [DataContract] public class ReleaseEntitylistRefRequest { }   [DataContract] public class ReleaseEntitylistRefResponse { }
    [DataContract] public class GetEntitylistRefCountRequest { }   [DataContract] public class GetEntitylistRefCountResponse { }
    [DataContract] public class GetEntitylistRefListRequest { }   [DataContract] public class GetEntitylistRefListResponse { }
    [DataContract] public class SynchronizeEntityWithDbRequest { }   [DataContract] public class SynchronizeEntityWithDbResponse { }
    [DataContract] public class SetAppIdRequest { }   [DataContract] public class SetAppIdResponse { }
    [DataContract] public class GetEntityDisplayColorsRequest { }   [DataContract] public class GetEntityDisplayColorsResponse { }
    [DataContract] public class GetFilterParameterDescriptorsRequest { }   [DataContract] public class GetFilterParameterDescriptorsResponse { }
    [DataContract] public class GetListOfPslFiltersRequest { }   [DataContract] public class GetListOfPslFiltersResponse { }
    [DataContract] public class GetListOfPslControlDescriptorsRequest { }   [DataContract] public class GetListOfPslControlDescriptorsResponse { }
    [DataContract] public class GetListOfPslControlsByControlRequest { }   [DataContract] public class GetListOfPslControlsByControlResponse { }
    [DataContract] public class GetListOfPslControlsBySearchModeRequest { }   [DataContract] public class GetListOfPslControlsBySearchModeResponse { }
    [DataContract] public class FindEntityIndexRequest { }   [DataContract] public class FindEntityIndexResponse { }
    [DataContract] public class SelectEntityListHandleFromEntityRequest { }   [DataContract] public class SelectEntityListHandleFromEntityResponse { }
    [DataContract] public class GetSystemCultureRequest { }   [DataContract] public class GetSystemCultureResponse { }
    [DataContract] public class CallUserDefinedSafeFunctionRequest { }   [DataContract] public class CallUserDefinedSafeFunctionResponse { }
    [DataContract] public class GetLoginLanguageListRequest { }   [DataContract] public class GetLoginLanguageListResponse { }
    [DataContract] public class GetSystemLanguageListRequest { }   [DataContract] public class GetSystemLanguageListResponse { }
    [DataContract] public class SetCurrentClientCallbackQueryAnswerRequest { }   [DataContract] public class SetCurrentClientCallbackQueryAnswerResponse { }
    [DataContract] public class GetUnitListRequest { }   [DataContract] public class GetUnitListResponse { }
    [DataContract] public class ConvertUnitValueRequest { }   [DataContract] public class ConvertUnitValueResponse { }
    [DataContract] public class ResetAllCallbackQueriesRequest { }   [DataContract] public class ResetAllCallbackQueriesResponse { }
    [DataContract] public class GetChangedEntitiesInfoRequest { }   [DataContract] public class GetChangedEntitiesInfoResponse { }
    [DataContract] public class GetCallFunctionContextRequest { }   [DataContract] public class GetCallFunctionContextResponse { }
    [DataContract] public class CallFunctionRequest { }   [DataContract] public class CallFunctionResponse { }
}
