using System;

/// <summary>
/// A long kept masked in memory, like SInt. It converts to and from long implicitly.
/// </summary>
[Serializable]
public struct SLong
{
    private static readonly Random _random = new Random();

    private long _mask;
    private long _masked;

    public SLong(long value)
    {
        _mask = _random.NextInt64();
        _masked = value ^ _mask;
    }

    public long Value
    {
        get { return _masked ^ _mask; }
    }

    public static implicit operator SLong(long value)
    {
        return new SLong(value);
    }

    public static implicit operator long(SLong value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
