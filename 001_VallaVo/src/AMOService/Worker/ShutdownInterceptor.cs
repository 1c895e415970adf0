using AMOfficeShared;
using Fennotix.Service;
using Grpc.Core;
using Grpc.Core.Interceptors;

namespace AMOService.Worker
{
    /// <summary>
    /// Carries out Globals.SHUTDOWN and Globals.HardwareDeactivated once a call has set them:
    /// the call answers first, then Program.Shutdown() ends the service. The service stops
    /// gracefully, so the answer on its way still goes out.
    /// </summary>
    public class ShutdownInterceptor : Interceptor
    {
        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation)
        {
            try
            {
                return await continuation(request, context);
            }
            finally
            {
                if (Globals.SHUTDOWN || Globals.HardwareDeactivated)
                {
                    Logging.AMOLogger?.Info(Globals.HardwareDeactivated ? "Hardware deactivated: AMOService shuts down" : "AMOService shuts down");
                    _ = Task.Run(VallaVo.Program.Shutdown);
                }
            }
        }
    }
}
