/*
 * Error flags for a parameter; All is 63, the six single-bit flags OR-ed together (1+2+4+8+16+32).
 */
using System;

namespace Valrotia.DataHubWebView
{
    [Flags]
    public enum ParameterErrorType
    {
        None = 0,
        Configuration = 1,
        InvalidValue = 2,
        PointBinding = 4,
        SimpleBinding = 8,
        Script = 16,
        ExternallySet = 32,
        All = 63
    }
}
