/*
 * Kinds of variable value: point, integer, double or string.
 */
using System;

namespace Plugin_Notification
{
   public enum VariableType
   {
      Point,
      Integer,
      Double,
      String,
   }
}
