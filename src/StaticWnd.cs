    /// <summary>
    /// A window singleton with no members of its own, so everything it does comes from
    /// Window&lt;StaticWnd&gt;.
    /// </summary>
    public class StaticWnd : Window<StaticWnd>
    {
    }
