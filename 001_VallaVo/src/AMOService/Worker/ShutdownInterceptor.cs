using AMOfficeShared;
using Fennotix.Service;
using Grpc.Core;
using Grpc.Core.Interceptors;

namespace AMOService.Worker
{
    /// <summary>
    /// Tells the service, once a call has set Globals.SHUTDOWN or Globals.HardwareDeactivated,
    /// that it is to end; the call answers first.
    /// </summary>
    public class ShutdownInterceptor : Interceptor
    {
        #region Fields

        private readonly Action _ShutdownRequested;

        #endregion

        #region Constructor

        public ShutdownInterceptor(Action shutdownRequested)
        {
            _ShutdownRequested = shutdownRequested;
        }

        #endregion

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
                    _ShutdownRequested();
                }
            }
        }
    }
}
