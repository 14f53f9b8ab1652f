/*
 * Base page whose Refresh calls ClearConnections, which subclasses override to drop their event
 * subscriptions.
 */
using Avalonia.Controls;

namespace CritterFolio.Pages;

public class Page : UserControl
{
    public virtual string Title { get; }

    public virtual void Refresh()
    {
        ClearConnections();
    }

    protected virtual void ClearConnections() {}
}
