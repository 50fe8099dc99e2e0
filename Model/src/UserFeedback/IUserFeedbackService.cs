/*
 * Reports a SentryFeedback object asynchronously through a single method.
 */
using System.Threading.Tasks;
using Sentry;

namespace Model.UserFeedback
{
    public interface IUserFeedbackService
    {
        public Task ReportFeedback(SentryFeedback feedback);
    }
}
