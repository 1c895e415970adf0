#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace VallaVo {
  /// <summary>
  ///The main service
  /// </summary>
  
  public static partial class AMOgRPCService
  {
      /// <summary>
      /// The GeneratedCode attribute tags BindService as tool-produced, so code analysis treats it
      /// that way. The method makes one AddMethod call per RPC, in a fixed sequence, and returns
      /// nothing. If serviceImpl is null, every line still registers its descriptor but passes a
      /// null handler, so a binder can list the service's methods and their message types without a
      /// live implementation. If serviceImpl is not null, each delegate captures that one instance,
      /// so all RPCs share whatever state the implementation holds.
      /// </summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public static void BindService(grpc::ServiceBinderBase serviceBinder, AMOgRPCServiceBase serviceImpl)
      {
          // Every line uses the same pattern. The ternary yields null when there is no
          // implementation; otherwise it wraps the instance method in a UnaryServerMethod whose
          // two type arguments are the request and response types. AddMethod is generic over the
          // same pair, so a descriptor whose types differ from the delegate's will not compile.
          // Here the response is the protobuf Empty message, so the caller gets no payload back
          // and learns the outcome only from the call status.
          serviceBinder.AddMethod(__Method_DownloadUpdates, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.DownloadUpdatesRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DownloadUpdates));
          // Requests of type Empty mark an RPC that takes no arguments; the client still sends an
          // Empty message, and the handler receives it along with the call context.
          serviceBinder.AddMethod(__Method_NewUpdatesAvailable, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.NewUpdatesAvailableResponse>(serviceImpl.NewUpdatesAvailable));
          // Because the delegate is built from a virtual method on the instance, the override in
          // the concrete subclass of AMOgRPCServiceBase is the code that runs, not the base
          // version.
          serviceBinder.AddMethod(__Method_RetrieveInstalledDocumentUpdates, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.RetrieveInstalledDocumentUpdatesResponse>(serviceImpl.RetrieveInstalledDocumentUpdates));
          serviceBinder.AddMethod(__Method_RetrieveAvailableMaintenanceManuals, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.RetrieveAvailableMaintenanceManualsResponse>(serviceImpl.RetrieveAvailableMaintenanceManuals));
          // Takes a DownloadMaintenanceManualByGuidRequest and replies with Empty. Any data the
          // download produces is not carried in this RPC's response.
          serviceBinder.AddMethod(__Method_DownloadMaintenanceManualByGuid, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.DownloadMaintenanceManualByGuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DownloadMaintenanceManualByGuid));
          // RemoveDownloadedUpdateVersion has a dedicated response type, unlike the
          // Empty-returning download calls above, so it can report a result to the caller.
          serviceBinder.AddMethod(__Method_RemoveDownloadedUpdateVersion, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.RemoveDownloadedUpdateVersionRequest, global::VallaVo.RemoveDownloadedUpdateVersionResponse>(serviceImpl.RemoveDownloadedUpdateVersion));
          // GetOperationTime and DeleteOperationTime both take an OperationTimeIdRequest. A client
          // can reuse the same request object for a read followed by a delete.
          serviceBinder.AddMethod(__Method_GetOperationTime, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.OperationTimeIdRequest, global::VallaVo.OperationTime>(serviceImpl.GetOperationTime));
          // The delete returns Empty, while the read on the line above returns an OperationTime
          // message.
          serviceBinder.AddMethod(__Method_DeleteOperationTime, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.OperationTimeIdRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DeleteOperationTime));
          // The interval pair mirrors the operation-time pair: an OperationTimeIntervalIdRequest
          // goes in, and the result is either an OperationTimeInterval for the read or Empty for
          // the delete below.
          serviceBinder.AddMethod(__Method_GetOperationTimeInterval, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.OperationTimeIntervalIdRequest, global::VallaVo.OperationTimeInterval>(serviceImpl.GetOperationTimeInterval));
          serviceBinder.AddMethod(__Method_DeleteOperationTimeInterval, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.OperationTimeIntervalIdRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DeleteOperationTimeInterval));
          // SayHello is a plain request/response pair with its own HelloRequest and HelloResponse
          // types, shared with no other RPC here.
          serviceBinder.AddMethod(__Method_SayHello, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.HelloRequest, global::VallaVo.HelloResponse>(serviceImpl.SayHello));
          // CurrentServiceStatus needs no input and returns a CurrentServiceStatusResponse.
          serviceBinder.AddMethod(__Method_CurrentServiceStatus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.CurrentServiceStatusResponse>(serviceImpl.CurrentServiceStatus));
          // Registered under the name SendMessage2Webserver, which must match the implementation's
          // method name exactly for the method group to resolve.
          serviceBinder.AddMethod(__Method_SendMessage2Webserver, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.SendMessage2WebserverRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SendMessage2Webserver));
          serviceBinder.AddMethod(__Method_RetrieveAllAircrafts, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.RetrieveAllAircraftsRequest, global::VallaVo.RetrieveAllAircraftsResponse>(serviceImpl.RetrieveAllAircrafts));
          serviceBinder.AddMethod(__Method_RetrieveSingleAircraft, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.RetrieveSingleAircraftRequest, global::VallaVo.RetrieveSingleAircraftResponse>(serviceImpl.RetrieveSingleAircraft));
          // IsLogbookCustomer, and later IsCommercialVersion and CheckLicenseIsLocked, all take
          // Empty. Their answer depends only on server-side state, not on anything the caller
          // sends.
          serviceBinder.AddMethod(__Method_IsLogbookCustomer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.IsLogbookCustomerResponse>(serviceImpl.IsLogbookCustomer));
          serviceBinder.AddMethod(__Method_RetrieveIssuesByAicraft, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.RetrieveIssuesByAicraftRequest, global::VallaVo.RetrieveIssuesByAicraftResponse>(serviceImpl.RetrieveIssuesByAicraft));
          // Login pairs LoginRequest with LoginResponse. The same LoginRequest type is also the
          // input of CheckAdminPasswordFromTablet at the end of the method, and that RPC returns a
          // SuccessResponse instead.
          serviceBinder.AddMethod(__Method_Login, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LoginRequest, global::VallaVo.LoginResponse>(serviceImpl.Login));
          serviceBinder.AddMethod(__Method_IsCommercialVersion, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.IsCommercialVersionResponse>(serviceImpl.IsCommercialVersion));
          // Logout takes a LogoutRequest and returns Empty, so success or failure is visible only
          // through the call status.
          serviceBinder.AddMethod(__Method_Logout, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LogoutRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.Logout));
          // SetServerHwid has a setter-style name but takes Empty as its request. Whatever value
          // it stores cannot come from the caller's message.
          serviceBinder.AddMethod(__Method_SetServerHwid, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.SetServerHwidResponse>(serviceImpl.SetServerHwid));
          // RefreshSession returns Empty. Any refreshed session data is not sent back in this
          // RPC's response.
          serviceBinder.AddMethod(__Method_RefreshSession, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.RefreshSessionRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.RefreshSession));
          // ConnectServerManager returns its own response type, while DisconnectServerManager on
          // the next line is Empty in both directions.
          serviceBinder.AddMethod(__Method_ConnectServerManager, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ConnectServerManagerRequest, global::VallaVo.ConnectServerManagerResponse>(serviceImpl.ConnectServerManager));
          // An Empty-to-Empty RPC carries no data either way. Only the fact that the call happened
          // and its resulting status reach either side, as with RetrievePatch and
          // LicenseAgreementHasBeenAccepted below.
          serviceBinder.AddMethod(__Method_DisconnectServerManager, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DisconnectServerManager));
          serviceBinder.AddMethod(__Method_GetUserList, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetUserListResponse>(serviceImpl.GetUserList));
          serviceBinder.AddMethod(__Method_GetRegisteredWorkstations, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetRegisteredWorkstationsResponse>(serviceImpl.GetRegisteredWorkstations));
          serviceBinder.AddMethod(__Method_UnlockAllWorkstations, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.UnlockAllWorkstationsResponse>(serviceImpl.UnlockAllWorkstations));
          serviceBinder.AddMethod(__Method_IsDatabaseServerUpgradeAvailable, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.IsDatabaseServerUpgradeAvailableRequest, global::VallaVo.IsDatabaseServerUpgradeAvailableResponse>(serviceImpl.IsDatabaseServerUpgradeAvailable));
          // RetrievePatch is registered with Empty for both request and response. By its signature
          // alone, it returns nothing to the caller.
          serviceBinder.AddMethod(__Method_RetrievePatch, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.RetrievePatch));
          serviceBinder.AddMethod(__Method_GetServerWorkstations, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetServerWorkstationsResponse>(serviceImpl.GetServerWorkstations));
          // GetUserCountFromSameWorkstation takes a request message, unlike the
          // workstation-listing RPCs around it, which take Empty.
          serviceBinder.AddMethod(__Method_GetUserCountFromSameWorkstation, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GetUserCountFromSameWorkstationRequest, global::VallaVo.GetUserCountFromSameWorkstationResponse>(serviceImpl.GetUserCountFromSameWorkstation));
          // DownloadPatch returns a DownloadPatchResponse message. ExistsPatchOnServer and
          // GetLatestProgramVersion below take Empty and answer with their own response types.
          serviceBinder.AddMethod(__Method_DownloadPatch, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.DownloadPatchRequest, global::VallaVo.DownloadPatchResponse>(serviceImpl.DownloadPatch));
          serviceBinder.AddMethod(__Method_ExistsPatchOnServer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.ExistsPatchOnServerResponse>(serviceImpl.ExistsPatchOnServer));
          serviceBinder.AddMethod(__Method_GetLatestProgramVersion, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetLatestProgramVersionResponse>(serviceImpl.GetLatestProgramVersion));
          // SendEmail has dedicated request and response types, so the caller receives a reply
          // message rather than Empty.
          serviceBinder.AddMethod(__Method_SendEmail, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.SendEmailRequest, global::VallaVo.SendEmailResponse>(serviceImpl.SendEmail));
          serviceBinder.AddMethod(__Method_GetMyPackageList, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetMyPackageListResponse>(serviceImpl.GetMyPackageList));
          serviceBinder.AddMethod(__Method_GetAircraftsByCustomer, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAircraftsByCustomerResponse>(serviceImpl.GetAircraftsByCustomer));
          serviceBinder.AddMethod(__Method_GetAircraftData, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GetAircraftDataRequest, global::VallaVo.GetAircraftDataResponse>(serviceImpl.GetAircraftData));
          serviceBinder.AddMethod(__Method_RetrieveAvailablePackageList, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.RetrieveAvailablePackageListResponse>(serviceImpl.RetrieveAvailablePackageList));
          // LockID and UnlockID each take their own request type and return Empty. IsIDLocked, the
          // next line but one, is the only RPC of the three that returns data.
          serviceBinder.AddMethod(__Method_LockID, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LockIDRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.LockID));
          serviceBinder.AddMethod(__Method_UnlockID, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.UnlockIDRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.UnlockID));
          // IsIDLocked returns an IsIDLockedResponse. It is the query counterpart of the lock and
          // unlock RPCs above.
          serviceBinder.AddMethod(__Method_IsIDLocked, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.IsIDLockedRequest, global::VallaVo.IsIDLockedResponse>(serviceImpl.IsIDLocked));
          // GetNumberOfLocks returns the shared IntResponse type. GetNumberOfVacationDaysUntilDate
          // and WriteStampFromTablet also return it, so a change to IntResponse affects all three.
          serviceBinder.AddMethod(__Method_GetNumberOfLocks, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.IntResponse>(serviceImpl.GetNumberOfLocks));
          // The Guid lock group repeats the shape of the ID lock group: LockGuid and UnlockGuid
          // return Empty, and IsGuidLocked returns a dedicated response. Their request types are
          // separate from the ID variants.
          serviceBinder.AddMethod(__Method_LockGuid, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LockGuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.LockGuid));
          serviceBinder.AddMethod(__Method_UnlockGuid, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.UnlockGuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.UnlockGuid));
          serviceBinder.AddMethod(__Method_IsGuidLocked, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.IsGuidLockedRequest, global::VallaVo.IsGuidLockedResponse>(serviceImpl.IsGuidLocked));
          // SetAmoStatistics uses AmoStatisticsRequest and AmoStatisticsResponse, which no other
          // RPC here shares.
          serviceBinder.AddMethod(__Method_SetAmoStatistics, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.AmoStatisticsRequest, global::VallaVo.AmoStatisticsResponse>(serviceImpl.SetAmoStatistics));
          // GetRowsAsStringList has its own request and response types and does not use ERPRequest
          // like the list calls that follow.
          serviceBinder.AddMethod(__Method_GetRowsAsStringList, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GetRowsAsStringListRequest, global::VallaVo.GetRowsAsStringListResponse>(serviceImpl.GetRowsAsStringList));
          // ERPRequest is the input of seven RPCs, from GetListOfArticle through SetLastRetrieval.
          // A field added to ERPRequest is therefore visible to all seven handlers.
          serviceBinder.AddMethod(__Method_GetListOfArticle, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::VallaVo.GetListOfArticleResponse>(serviceImpl.GetListOfArticle));
          serviceBinder.AddMethod(__Method_GetListOfSupplier, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::VallaVo.GetListOfSupplierResponse>(serviceImpl.GetListOfSupplier));
          serviceBinder.AddMethod(__Method_GetListOfProductUnit, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::VallaVo.GetListOfProductUnitResponse>(serviceImpl.GetListOfProductUnit));
          serviceBinder.AddMethod(__Method_GetListOfStockLocation, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::VallaVo.GetListOfStockLocationResponse>(serviceImpl.GetListOfStockLocation));
          // SetTableContentChanged and IsTableContentChanged share ERPRequest as input. The setter
          // returns Empty and the query returns an IsTableContentChangedResponse.
          serviceBinder.AddMethod(__Method_SetTableContentChanged, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetTableContentChanged));
          serviceBinder.AddMethod(__Method_IsTableContentChanged, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::VallaVo.IsTableContentChangedResponse>(serviceImpl.IsTableContentChanged));
          // SetLastRetrieval takes an ERPRequest and returns Empty, like SetTableContentChanged.
          serviceBinder.AddMethod(__Method_SetLastRetrieval, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.ERPRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetLastRetrieval));
          // The four user-list RPCs, from GetListOfAMOUser to GetListOfAllUser, all take Empty and
          // return the same GetListOfUserResponse. A client parses their results with one message
          // type.
          serviceBinder.AddMethod(__Method_GetListOfAMOUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetListOfUserResponse>(serviceImpl.GetListOfAMOUser));
          serviceBinder.AddMethod(__Method_GetListOfWHSalesUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetListOfUserResponse>(serviceImpl.GetListOfWHSalesUser));
          serviceBinder.AddMethod(__Method_GetListOfTimeTrackingUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetListOfUserResponse>(serviceImpl.GetListOfTimeTrackingUser));
          serviceBinder.AddMethod(__Method_GetListOfAllUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetListOfUserResponse>(serviceImpl.GetListOfAllUser));
          // LicenseAgreementHasBeenAccepted is Empty in both directions, so the caller cannot pass
          // any detail of the acceptance through this RPC.
          serviceBinder.AddMethod(__Method_LicenseAgreementHasBeenAccepted, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.LicenseAgreementHasBeenAccepted));
          serviceBinder.AddMethod(__Method_CheckLicenseIsLocked, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.CheckLicenseIsLockedResponse>(serviceImpl.CheckLicenseIsLocked));
          // CheckLicenseKeyStatus is the only license RPC here with a dedicated request type. The
          // license checks around it either take Empty or share LicenseRequest.
          serviceBinder.AddMethod(__Method_CheckLicenseKeyStatus, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.CheckLicenseKeyStatusRequest, global::VallaVo.CheckLicenseKeyStatusResponse>(serviceImpl.CheckLicenseKeyStatus));
          // The three IsLicenseAvailable4 RPCs, for WHSalesUser, AMOUser and TimeTrackingUser, all
          // take Empty and return the shared IsLicenseAvailable4UserResponse.
          serviceBinder.AddMethod(__Method_IsLicenseAvailable4WHSalesUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.IsLicenseAvailable4UserResponse>(serviceImpl.IsLicenseAvailable4WHSalesUser));
          // LicenseRequest is the input of all six Reserve and Release RPCs across the three user
          // kinds, and each of them returns Empty.
          serviceBinder.AddMethod(__Method_ReserveLicense4WHSalesUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LicenseRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReserveLicense4WHSalesUser));
          serviceBinder.AddMethod(__Method_ReleaseLicense4WHSalesUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LicenseRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReleaseLicense4WHSalesUser));
          serviceBinder.AddMethod(__Method_IsLicenseAvailable4AMOUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.IsLicenseAvailable4UserResponse>(serviceImpl.IsLicenseAvailable4AMOUser));
          serviceBinder.AddMethod(__Method_ReserveLicense4AMOUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LicenseRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReserveLicense4AMOUser));
          serviceBinder.AddMethod(__Method_ReleaseLicense4AMOUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LicenseRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReleaseLicense4AMOUser));
          serviceBinder.AddMethod(__Method_IsLicenseAvailable4TimeTrackingUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.IsLicenseAvailable4UserResponse>(serviceImpl.IsLicenseAvailable4TimeTrackingUser));
          // The TimeTrackingUser reserve and release pair has the same signature as the
          // WHSalesUser and AMOUser pairs above; only the descriptor and the target method differ.
          serviceBinder.AddMethod(__Method_ReserveLicense4TimeTrackingUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LicenseRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReserveLicense4TimeTrackingUser));
          serviceBinder.AddMethod(__Method_ReleaseLicense4TimeTrackingUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LicenseRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.ReleaseLicense4TimeTrackingUser));
          // GetLicenseInformation takes Empty and returns a GetLicenseInformationResponse.
          serviceBinder.AddMethod(__Method_GetLicenseInformation, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetLicenseInformationResponse>(serviceImpl.GetLicenseInformation));
          // GetAllAssignments takes Empty and returns a GetAllAssignmentsResponse; other
          // collection reads below follow the same pattern with their own response types.
          serviceBinder.AddMethod(__Method_GetAllAssignments, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllAssignmentsResponse>(serviceImpl.GetAllAssignments));
          // GetDayByGuid and GetDayByEmployeeAndDate both return GetDayResponse but take different
          // requests: a GuidRequest for the first and a GuidAndTimestampRequest for the second.
          serviceBinder.AddMethod(__Method_GetDayByGuid, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetDayResponse>(serviceImpl.GetDayByGuid));
          serviceBinder.AddMethod(__Method_GetDayByEmployeeAndDate, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidAndTimestampRequest, global::VallaVo.GetDayResponse>(serviceImpl.GetDayByEmployeeAndDate));
          // The three GetDays RPCs share GetDaysResponse and differ only in the filter type they
          // take: YearRequest, GuidRequest or EmployeeAndYearRequest.
          serviceBinder.AddMethod(__Method_GetDaysByYear, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.YearRequest, global::VallaVo.GetDaysResponse>(serviceImpl.GetDaysByYear));
          serviceBinder.AddMethod(__Method_GetDaysByEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetDaysResponse>(serviceImpl.GetDaysByEmployee));
          serviceBinder.AddMethod(__Method_GetDaysByEmployeeAndYear, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.EmployeeAndYearRequest, global::VallaVo.GetDaysResponse>(serviceImpl.GetDaysByEmployeeAndYear));
          // GuidRequest and SuccessResponse form the most common pair in this method. They are
          // used here by IsWTMUsed and later by HasDaysInLast2Years, HasTTEmployee,
          // EmployeeIsActive and several deletes, so changing either type touches many RPCs.
          serviceBinder.AddMethod(__Method_IsWTMUsed, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.IsWTMUsed));
          serviceBinder.AddMethod(__Method_GetAllDayTypes, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllDayTypesResponse>(serviceImpl.GetAllDayTypes));
          // GetAllCustomHolidays takes Empty and returns a GetAllCustomHolidaysResponse.
          serviceBinder.AddMethod(__Method_GetAllCustomHolidays, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllCustomHolidaysResponse>(serviceImpl.GetAllCustomHolidays));
          serviceBinder.AddMethod(__Method_HasDaysInLast2Years, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.HasDaysInLast2Years));
          // GetEmployee and GetEmployeeByUser both take a GuidRequest and return
          // GetEmployeeResponse. The two methods differ only in their descriptor and
          // implementation method.
          serviceBinder.AddMethod(__Method_GetEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetEmployeeResponse>(serviceImpl.GetEmployee));
          serviceBinder.AddMethod(__Method_GetEmployeeByUser, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetEmployeeResponse>(serviceImpl.GetEmployeeByUser));
          // GetAllEmployees and GetEmployeesByWorkTimeModel share GetEmployeesResponse. The first
          // takes Empty and the second takes a GuidRequest.
          serviceBinder.AddMethod(__Method_GetAllEmployees, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetEmployeesResponse>(serviceImpl.GetAllEmployees));
          serviceBinder.AddMethod(__Method_GetEmployeesByWorkTimeModel, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetEmployeesResponse>(serviceImpl.GetEmployeesByWorkTimeModel));
          // GetAllEmployeeGroups takes Empty and returns a GetAllEmployeeGroupsResponse.
          serviceBinder.AddMethod(__Method_GetAllEmployeeGroups, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllEmployeeGroupsResponse>(serviceImpl.GetAllEmployeeGroups));
          serviceBinder.AddMethod(__Method_HasTTEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.HasTTEmployee));
          serviceBinder.AddMethod(__Method_EmployeeIsActive, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.EmployeeIsActive));
          // GetNumberOfVacationDaysUntilDate takes the same GuidAndTimestampRequest as
          // GetDayByEmployeeAndDate and returns the shared IntResponse.
          serviceBinder.AddMethod(__Method_GetNumberOfVacationDaysUntilDate, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidAndTimestampRequest, global::VallaVo.IntResponse>(serviceImpl.GetNumberOfVacationDaysUntilDate));
          // GetUserByGuid takes a GuidRequest and returns a GetUserByGuidResponse.
          serviceBinder.AddMethod(__Method_GetUserByGuid, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetUserByGuidResponse>(serviceImpl.GetUserByGuid));
          // GetStamp returns a single GetStampResponse. The seven stamp-list RPCs that follow
          // share GetStampsResponse and differ only in their filter: none, a GuidRequest, a
          // YearRequest or an EmployeeAndYearRequest.
          serviceBinder.AddMethod(__Method_GetStamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetStampResponse>(serviceImpl.GetStamp));
          serviceBinder.AddMethod(__Method_GetAllStamps, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetStampsResponse>(serviceImpl.GetAllStamps));
          serviceBinder.AddMethod(__Method_GetStampsByDay, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetStampsResponse>(serviceImpl.GetStampsByDay));
          serviceBinder.AddMethod(__Method_GetStampsByYear, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.YearRequest, global::VallaVo.GetStampsResponse>(serviceImpl.GetStampsByYear));
          serviceBinder.AddMethod(__Method_GetStampsByEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetStampsResponse>(serviceImpl.GetStampsByEmployee));
          serviceBinder.AddMethod(__Method_GetStampsByEmployeeAndYear, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.EmployeeAndYearRequest, global::VallaVo.GetStampsResponse>(serviceImpl.GetStampsByEmployeeAndYear));
          // GetStampsByTimeClock takes a GuidRequest and returns the shared GetStampsResponse.
          serviceBinder.AddMethod(__Method_GetStampsByTimeClock, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetStampsResponse>(serviceImpl.GetStampsByTimeClock));
          // GetBalanceSnapshot returns the BalanceSnapshot message type itself rather than a
          // wrapping response type.
          serviceBinder.AddMethod(__Method_GetBalanceSnapshot, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.BalanceSnapshot>(serviceImpl.GetBalanceSnapshot));
          // GetSystemSettings returns a GetSystemSettingsResponse, while WriteSettings below takes
          // the SystemSettings message type directly as its request.
          serviceBinder.AddMethod(__Method_GetSystemSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetSystemSettingsResponse>(serviceImpl.GetSystemSettings));
          // GetAllTimeClocks, GetAllTimeClockTypes and GetAllWorkTimeModels each take Empty and
          // return their own response type.
          serviceBinder.AddMethod(__Method_GetAllTimeClocks, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllTimeClocksResponse>(serviceImpl.GetAllTimeClocks));
          serviceBinder.AddMethod(__Method_GetAllTimeClockTypes, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllTimeClockTypesResponse>(serviceImpl.GetAllTimeClockTypes));
          serviceBinder.AddMethod(__Method_GetAllWorkTimeModels, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllWorkTimeModelsResponse>(serviceImpl.GetAllWorkTimeModels));
          // The Write RPCs from WriteAssignment onward take the domain message itself, such as
          // Assignment, Day or DayType, as the request. Most of them reply with the shared
          // SuccessResponse.
          serviceBinder.AddMethod(__Method_WriteAssignment, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.Assignment, global::VallaVo.SuccessResponse>(serviceImpl.WriteAssignment));
          serviceBinder.AddMethod(__Method_WriteDay, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.Day, global::VallaVo.SuccessResponse>(serviceImpl.WriteDay));
          serviceBinder.AddMethod(__Method_WriteDayType, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.DayType, global::VallaVo.SuccessResponse>(serviceImpl.WriteDayType));
          // WriteEmployee takes an EmployeeRequest wrapper, not an Employee message, and
          // DeleteEmployee below takes the same wrapper.
          serviceBinder.AddMethod(__Method_WriteEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.EmployeeRequest, global::VallaVo.SuccessResponse>(serviceImpl.WriteEmployee));
          serviceBinder.AddMethod(__Method_WriteEmployeeGroup, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.EmployeeGroup, global::VallaVo.SuccessResponse>(serviceImpl.WriteEmployeeGroup));
          // WriteStamp, WriteStampFromTablet and WriteStampFromTabletWithBalance all accept the
          // same Stamp request. Their replies differ: SuccessResponse, IntResponse and
          // TabletStampResponse.
          serviceBinder.AddMethod(__Method_WriteStamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.Stamp, global::VallaVo.SuccessResponse>(serviceImpl.WriteStamp));
          // WriteStampFromTablet returns the shared IntResponse rather than SuccessResponse.
          serviceBinder.AddMethod(__Method_WriteStampFromTablet, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.Stamp, global::VallaVo.IntResponse>(serviceImpl.WriteStampFromTablet));
          // WriteStampFromTabletWithBalance returns a TabletStampResponse, a type no other RPC
          // here uses.
          serviceBinder.AddMethod(__Method_WriteStampFromTabletWithBalance, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.Stamp, global::VallaVo.TabletStampResponse>(serviceImpl.WriteStampFromTabletWithBalance));
          // WriteSettings takes a SystemSettings message and returns a SuccessResponse.
          serviceBinder.AddMethod(__Method_WriteSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.SystemSettings, global::VallaVo.SuccessResponse>(serviceImpl.WriteSettings));
          serviceBinder.AddMethod(__Method_WriteTimeClock, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.TimeClock, global::VallaVo.SuccessResponse>(serviceImpl.WriteTimeClock));
          serviceBinder.AddMethod(__Method_WriteWorkTimeModel, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.WorkTimeModel, global::VallaVo.SuccessResponse>(serviceImpl.WriteWorkTimeModel));
          // WriteCustomHoliday takes a CustomHoliday message. Its counterpart,
          // DeleteCustomHoliday, identifies the record with a GuidRequest instead.
          serviceBinder.AddMethod(__Method_WriteCustomHoliday, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.CustomHoliday, global::VallaVo.SuccessResponse>(serviceImpl.WriteCustomHoliday));
          // WriteJoinGroupEmployee and DeleteJoinGroupEmployee both take a whole JoinEmployeeGroup
          // message rather than a GuidRequest.
          serviceBinder.AddMethod(__Method_WriteJoinGroupEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.JoinEmployeeGroup, global::VallaVo.SuccessResponse>(serviceImpl.WriteJoinGroupEmployee));
          // Most Delete RPCs take a GuidRequest and return a SuccessResponse. The two exceptions
          // are DeleteEmployee, which takes an EmployeeRequest, and DeleteJoinGroupEmployee, which
          // takes a JoinEmployeeGroup.
          serviceBinder.AddMethod(__Method_DeleteAssignment, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteAssignment));
          serviceBinder.AddMethod(__Method_DeleteDay, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteDay));
          // DeleteEmployee reuses the EmployeeRequest type from WriteEmployee instead of a
          // GuidRequest, so both employee calls accept the same request shape.
          serviceBinder.AddMethod(__Method_DeleteEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.EmployeeRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteEmployee));
          serviceBinder.AddMethod(__Method_DeleteEmployeeGroup, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteEmployeeGroup));
          serviceBinder.AddMethod(__Method_DeleteStamp, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteStamp));
          serviceBinder.AddMethod(__Method_DeleteTimeClock, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteTimeClock));
          serviceBinder.AddMethod(__Method_DeleteWorkTimeModel, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteWorkTimeModel));
          serviceBinder.AddMethod(__Method_DeleteCustomHoliday, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.DeleteCustomHoliday));
          // DeleteJoinGroupEmployee reuses JoinEmployeeGroup from WriteJoinGroupEmployee and
          // returns a SuccessResponse.
          serviceBinder.AddMethod(__Method_DeleteJoinGroupEmployee, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.JoinEmployeeGroup, global::VallaVo.SuccessResponse>(serviceImpl.DeleteJoinGroupEmployee));
          // GetAllJoinAssignmentDay and GetAllJoinEmployeeGroup take Empty and return their own
          // response types.
          serviceBinder.AddMethod(__Method_GetAllJoinAssignmentDay, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllJoinAssignmentDayResponse>(serviceImpl.GetAllJoinAssignmentDay));
          serviceBinder.AddMethod(__Method_GetAllJoinEmployeeGroup, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::VallaVo.GetAllJoinEmployeeGroupResponse>(serviceImpl.GetAllJoinEmployeeGroup));
          // The terminal RPCs, from GetAllStampsFromTerminal to UpdateAllEmployeesInTerminal, each
          // take a GuidRequest. Some return data and others return Empty.
          serviceBinder.AddMethod(__Method_GetAllStampsFromTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetAllStampsFromTerminalResponse>(serviceImpl.GetAllStampsFromTerminal));
          serviceBinder.AddMethod(__Method_GetAllEmployeesFromTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetAllEmployeesFromTerminalResponse>(serviceImpl.GetAllEmployeesFromTerminal));
          serviceBinder.AddMethod(__Method_GetTimeFromTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.GetTimeFromTerminalResponse>(serviceImpl.GetTimeFromTerminal));
          // SetTimeInTerminal takes only a GuidRequest and returns Empty, so no time value is
          // carried in its request message.
          serviceBinder.AddMethod(__Method_SetTimeInTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.SetTimeInTerminal));
          // ConnectToTerminal returns a ConnectToTerminalResponse, while DisconnectFromTerminal on
          // the next line returns Empty for the same GuidRequest input.
          serviceBinder.AddMethod(__Method_ConnectToTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.ConnectToTerminalResponse>(serviceImpl.ConnectToTerminal));
          serviceBinder.AddMethod(__Method_DisconnectFromTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DisconnectFromTerminal));
          // UpdateAllEmployeesInTerminal takes a GuidRequest and returns Empty.
          serviceBinder.AddMethod(__Method_UpdateAllEmployeesInTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.UpdateAllEmployeesInTerminal));
          // WriteSetupToTerminal is the only terminal RPC whose request is not a GuidRequest. It
          // takes a Setup2Terminal message and returns Empty.
          serviceBinder.AddMethod(__Method_WriteSetupToTerminal, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.Setup2Terminal, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.WriteSetupToTerminal));
          // CheckForNewTimetrackingAppVersion pairs its own request type with
          // TimeTrackingAppResponse.
          serviceBinder.AddMethod(__Method_CheckForNewTimetrackingAppVersion, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.CheckForNewTimetrackingAppVersionRequest, global::VallaVo.TimeTrackingAppResponse>(serviceImpl.CheckForNewTimetrackingAppVersion));
          // CheckIfTimeClockIsOnline replies with a SuccessResponse, and RefreshTimeClock on the
          // next line returns Empty for the same GuidRequest input.
          serviceBinder.AddMethod(__Method_CheckIfTimeClockIsOnline, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::VallaVo.SuccessResponse>(serviceImpl.CheckIfTimeClockIsOnline));
          serviceBinder.AddMethod(__Method_RefreshTimeClock, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.GuidRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.RefreshTimeClock));
          // This is the final registration. A new RPC needs its own AddMethod line with the same
          // null-check pattern, or the binder will never route calls to it.
          serviceBinder.AddMethod(__Method_CheckAdminPasswordFromTablet, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::VallaVo.LoginRequest, global::VallaVo.SuccessResponse>(serviceImpl.CheckAdminPasswordFromTablet));
      }

  }
}
#endregion
