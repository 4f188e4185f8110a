/*
 * Tracks error counts per parameter error type in a dictionary that is only created when needed,
 * plus a separate bitmask of invalidated types. Setting a count clears that type's invalidation
 * bits, so IsValid turns true again after SetErrorCount, while Clear drops the counts but keeps
 * the invalidation bits.
 */
using System.Collections.Generic;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView
{
  public class ParameterErrorContainer
  {
    private Dictionary<ParameterErrorType, int> Errors = null;
    private ParameterErrorType Invalid;

    public ParameterErrorContainer()
    {
    }

    public void Clear() { Errors = null;  /* Reset Error Counts */  }
    public void Invalidate(ParameterErrorType errorType) { Invalid |= errorType; /* Invalidate (Override) bit */ }

    /// <summary>
    /// True only when none of errorType's bits are set in Invalid; for example, Invalid 0b01 with
    /// errorType 0b11 gives ~Invalid &amp; 0b11 = 0b10, so false.
    /// </summary>
    public bool IsValid(ParameterErrorType errorType) { return ((int) (~(int)Invalid) & (int)errorType) == (int)errorType; }
    public bool HasError(ParameterErrorType errorType) { return (GetErrorCount(errorType) > 0);  }
    public bool HasAnyError() { return Errors != null && Errors.Count > 0; /* counts of 0 or less are not stored */ }

    public int GetErrorCount(ParameterErrorType errorType)
    {
      if (Errors == null || !Errors.ContainsKey(errorType)) return 0;

      return Errors[errorType];
    }

    public int SetErrorCount(ParameterErrorType errorType, bool state)
    {
      return SetErrorCount(errorType, state ? 1 : 0);
    }

    public int SetErrorCount(ParameterErrorType errorType, int count)
    { 
      Invalid = (ParameterErrorType)((int)Invalid & ~(int)errorType);

      // Zero or negative counts remove the entry instead of storing it, which keeps HasAnyError a
      // plain Count check; the given count is returned unchanged.
      if (count <= 0)
      {
        if (Errors == null || !Errors.ContainsKey(errorType)) return count;
        Errors.Remove(errorType);
        return count;
      }

      if (Errors == null) Errors = new Dictionary<ParameterErrorType, int>();

      if (Errors.ContainsKey(errorType))
      {
        Errors[errorType] = count;
      }
      else
      {
        Errors.Add(errorType, count);
      }

      return count;
    }
  }
}
