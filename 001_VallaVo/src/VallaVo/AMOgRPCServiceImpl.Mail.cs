using System.Net.Mail;
using System.Text;
using AMOfficeShared;
using Fennotix.Service;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// Mails sent through the SMTP server of the settings (SmtpHost, SmtpPort, SmtpSender).
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region E-mail

        /// <summary>
        /// Sends a mail to the recipients of To (separated by commas). The answer tells whether it
        /// was sent; a failure gives the reason in Message.
        /// </summary>
        public override Task<SendEmailResponse> SendEmail(SendEmailRequest request, ServerCallContext context)
        {
            SendEmailResponse response = new SendEmailResponse();
            try
            {
                using (MailMessage mail = new MailMessage(Globals.ServerConfig.SmtpSender, request.To, request.Subject, request.Body))
                using (SmtpClient client = new SmtpClient(Globals.ServerConfig.SmtpHost, Globals.ServerConfig.SmtpPort))
                {
                    mail.SubjectEncoding = Encoding.UTF8;
                    mail.BodyEncoding = Encoding.UTF8;
                    client.Send(mail);
                }
                response.Success = true;
            }
            catch (Exception ex)
            {
                response.Message = GlobalFunctions.GetCompleteExceptionMessage(ex);
                Logging.AMOLogger?.Error("Mail to '{0}' not sent: {1}", request.To, response.Message);
            }
            return Task.FromResult(response);
        }

        #endregion
    }
}
