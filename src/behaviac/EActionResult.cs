/*
 * Defines action outcomes as bit flags; EAR_all is 3, both bits set.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace behaviac
{
    [Flags]
    public enum EActionResult
    {
        EAR_none	= 0x0,
        EAR_success	= 0x1,
        EAR_failure	= 0x2,
        EAR_all	= (0x1 | 0x2),
    };

}
