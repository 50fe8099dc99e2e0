/*
 * Serializable exception with no members of its own, so only the implicit parameterless
 * constructor exists.
 */
using System;

namespace ControllerServiceModel
{
    [Serializable]
    public class InvalidStateException : Exception
    {
    }
}
