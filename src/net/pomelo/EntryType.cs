namespace net.pomelo
{
    /// <summary>
    /// The server a PomeloEntry connects to: the gate that names a connector, or the connector the
    /// game talks to.
    /// </summary>
    public enum EntryType
    {
        GATE,
        CONNECTOR
    }
}
