/*
 * Declares an empty internal marker attribute that stores nothing.
 */
using System;

namespace IntelliProtectorService.attributes
{
    /// <summary>
    /// Internal by default, so other assemblies cannot apply it.
    /// </summary>
    class SystemFunction1Attribute : Attribute
    {
        public SystemFunction1Attribute()
        {
        }
    }
}
