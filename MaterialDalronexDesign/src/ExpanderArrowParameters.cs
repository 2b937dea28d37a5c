namespace MaterialDalronexDesign
{
    /// <summary>
    /// Arrow angles of MaterialExpander in degrees.
    /// </summary>
    public enum ExpanderArrowParameters
    {
        Expanded = -180,
        Collapsed = 0
    }
}
