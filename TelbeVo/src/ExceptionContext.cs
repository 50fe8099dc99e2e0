/*
 * Wraps one asynchronous callback, BPFInstallAction, in a value-compared record.
 */
using System;
using System.Threading.Tasks;

namespace TelbeVo
{
    public record ExceptionContext(Func<Task> BPFInstallAction);
}
