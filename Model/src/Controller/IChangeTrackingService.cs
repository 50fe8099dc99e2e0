/*
 * Startable service exposing an unsaved-changes flag, an event whose argument is a bool, and calls
 * that signal a change or a save.
 */
using System;

namespace Model.Controller;

public interface IChangeTrackingService : IStartableService
{
	event EventHandler<bool> HasUnsavedChangesChanged;
	bool HasUnsavedChanges { get; }

    void NotifyChange();
    void NotifySaveChanges();
}
