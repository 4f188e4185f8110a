/// <summary>
/// Holds four unsigned 32-bit words, A through D, together in one value type.
/// </summary>
internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
