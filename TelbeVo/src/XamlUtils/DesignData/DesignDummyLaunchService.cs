/*
 * Satisfies IProcessLaunchService for design-time data: Browse and Mail ignore their arguments,
 * start nothing and always return true.
 */
using TelbeVo.ViewModels.Pages;
using TelbeVo.ViewModels.Services.Interfaces;
using System;

namespace TelbeVo.XamlUtils.DesignData {
    public class DesignDummyLaunchService : IProcessLaunchService {
        public bool Browse(Uri link) {
            return true;
        }

        public bool Mail(Uri link, string? subject, string? body, Uri? bodyLink) {
            return true;
        }
    }
}
