namespace EvroLor.Common
{
    public enum NodeType
    {
        OrgUnit,
        User
    }

    /// <summary>
    /// Where a node stands to the node the user clicked.
    /// </summary>
    public enum ClickStatusEnum
    {
        Null,
        KlickNode,
        UnterKlickNode,
        UeberKlickNode
    }

    public enum EnumAbtAuswahlHierarchisch
    {
        Hierarchisch,
        Einzeln
    }
}
