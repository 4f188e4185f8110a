/*
 * Pairs a stored value with the text shown for it; the one-argument constructor shows the value
 * itself.
 */
namespace RemoteConfig.OpcUa
{
  public class EnumSelection
  {
  public string EnumValue { get; set; }
  public string DisplayString { get; set; }

    public EnumSelection(string enumValue, string displayString)
    {
      EnumValue = enumValue;
      DisplayString = displayString;
    }

    public EnumSelection(string enumValue)
      : this(enumValue, enumValue)
    { }
  }
}
