namespace RalriLin
{
    /// <summary>
    /// How ObjectXMLSerializer stores an object: as an XML document (the default) or in binary.
    /// </summary>
    public enum SerializedFormatType
    {
        Document,
        Binary
    }
}
