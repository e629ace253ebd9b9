using System;

/// <summary>
/// An int kept masked in memory, so the plain number cannot be found and edited there. It converts
/// to and from int implicitly and reads as the plain number.
/// </summary>
[Serializable]
public struct SInt
{
    private static readonly Random _random = new Random();

    private int _mask;
    private int _masked;

    public SInt(int value)
    {
        _mask = _random.Next();
        _masked = value ^ _mask;
    }

    public int Value
    {
        get { return _masked ^ _mask; }
    }

    public static implicit operator SInt(int value)
    {
        return new SInt(value);
    }

    public static implicit operator int(SInt value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
