/*
 * Declares an internal marker attribute with no fields or arguments.
 */
using System;

namespace IntelliProtectorService.attributes
{
    class GetIntelliProtectorVersionAttribute : Attribute
    {
        /// <summary>
        /// Its only constructor takes no parameters.
        /// </summary>
        public GetIntelliProtectorVersionAttribute()
        {
        }
    }
}
