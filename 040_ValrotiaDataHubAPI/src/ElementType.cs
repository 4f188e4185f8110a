/*
 * Bit flags that qualify the kind of a model element.
 */
using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  [Flags]
  public enum ElementType
  {
    //   <comment value="Element qualifier flags" />

    Assembly = 0x0001,
    Attribute = 0x0002,
    Property = 0x0004,
    Type = 0x0008,
    /// <summary>
    /// Domain has the same bit as Type, so a value carrying either one also tests true for the
    /// other.
    /// </summary>
    Domain = 0x0008
  }
  //////////////////////////////////////////////////////////////////////
}
