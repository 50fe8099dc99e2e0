/*
 * Sends user feedback to Sentry. ReportFeedback first captures an info-level message and links the
 * feedback to that event's ID. It then sends the feedback, putting placeholder text in place of a
 * null, empty or whitespace contact email. All three methods do their work synchronously and
 * return a completed task.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Model.UserFeedback;
using Newtonsoft.Json;
using Sentry;

namespace TelbeVo.Services;

/// <summary>
/// Implementation of the <see cref="IUserFeedbackService"/> interface using the Sentry error tracking service.
/// </summary>
public class UserFeedbackService : IUserFeedbackService
{
    public Task SendUserFeedback(SentryFeedback sentryFeedback)
    {
        SentrySdk.CaptureFeedback(sentryFeedback);
        return Task.CompletedTask;
    }
    
    
    public Task SendUserFeedbackWithoutEmail(SentryFeedback sentryFeedback)
    {
        // Overwrites the email on the caller's own object, so the caller sees the placeholder
        // afterwards.
        sentryFeedback.ContactEmail = "-- no mail provided --";
        SentrySdk.CaptureFeedback(sentryFeedback);
        return Task.CompletedTask;
    }


    public Task ReportFeedback(SentryFeedback sentryFeedback)
    {
        sentryFeedback.AssociatedEventId = SentrySdk.CaptureMessage("New user feedback is available", SentryLevel.Info);
        if (string.IsNullOrWhiteSpace(sentryFeedback.ContactEmail))
        {
            return this.SendUserFeedbackWithoutEmail(sentryFeedback);
        }
        else
        {
            return this.SendUserFeedback(sentryFeedback);
        }
    }
}
