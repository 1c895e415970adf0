using System.Diagnostics;
using Fennotix.Service;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// The AMOffice service. One instance serves every call, so the state it keeps is shared by
    /// concurrent requests. RPCs not overridden here answer Unimplemented.
    /// </summary>
    public partial class AMOgRPCServiceImpl : AMOgRPCService.AMOgRPCServiceBase
    {
        #region Status

        public override Task<HelloResponse> SayHello(HelloRequest request, ServerCallContext context)
        {
            return Task.FromResult(new HelloResponse { Message = "Hello " + request.Name });
        }

        /// <summary>
        /// The server's version, its start time and the state flags of Globals.
        /// </summary>
        public override Task<CurrentServiceStatusResponse> CurrentServiceStatus(Empty request, ServerCallContext context)
        {
            return Task.FromResult(new CurrentServiceStatusResponse
            {
                Version = Globals.ServerConfig.AMOVersion,
                StartTime = Timestamp.FromDateTime(Process.GetCurrentProcess().StartTime.ToUniversalTime()),
                NewHardwareID = Globals.NewHardwareID,
                HardwareDeactivated = Globals.HardwareDeactivated,
                Shutdown = Globals.SHUTDOWN
            });
        }

        #endregion
    }
}
