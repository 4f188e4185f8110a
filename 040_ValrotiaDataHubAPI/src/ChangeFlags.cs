using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // Flags bits for a PointChanged event identify something about the cause of the change
  //
  public enum ChangeFlags
  {
    /// <summary>
    /// These are bit values meant to be combined, though the enum has no [Flags] attribute, so
    /// ToString prints a number for combinations.
    /// </summary>
    ECHO = 0x00000001, // point changed due to another client writing it
    WAITING = 0x00000002, // change was echo of our write, and we are waiting for it
    FOREIGN = 0x00000004, // change was from another data hub foreign link
    SYNCING = 0x00000008 // point changed as part of synchronizing with seed
  };
  //////////////////////////////////////////////////////////////////////
}
