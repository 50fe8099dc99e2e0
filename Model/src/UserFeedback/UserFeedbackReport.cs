/*
 * Carries one feedback report: name, email and description, each possibly null.
 */
namespace Model.UserFeedback;

public record UserFeedbackReport(string? UserName, string? UserEmail, string? Description);
