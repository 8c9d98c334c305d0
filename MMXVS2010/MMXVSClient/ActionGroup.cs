namespace MMXVSClient
{
    /// <summary>
    /// The menu group of an action. Root (like the dummy) is the top menu itself; the others are
    /// its submenus, in the order of their captions in CommandHandler.
    /// </summary>
    internal enum ActionGroup
    {
        ActionGroupDummy = 0,
        Root = 0,
        Explorer,
        Indexer,
        AddEntity,
        Clipboard,
        Navigate,
        Surround,
        Conversion,
        Sorting,
        Tools
    }
}
