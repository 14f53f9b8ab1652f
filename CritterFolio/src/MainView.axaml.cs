using System.Collections.Generic;
using Avalonia.Controls;
using CritterFolio.Pages;
using Page = CritterFolio.Pages.Page;

namespace CritterFolio;

public partial class MainView : UserControl
{
    private readonly Stack<Page> _pages = new();

    public MainView()
    {
        InitializeComponent();
        Sys.Navigation = this;
        BackButton.Click += (_, _) => PopPage();
        PushPage(new HomePage());
    }

    public void PushPage(Page page)
    {
        _pages.Push(page);
        ShowTopPage();
    }

    /// <summary>
    /// The first page is never popped; the page below is shown and refreshed.
    /// </summary>
    public void PopPage()
    {
        if (IsLastPage()) return;
        _pages.Pop();
        ShowTopPage();
    }

    public bool IsLastPage() => _pages.Count <= 1;

    public void SetTitle(string title)
    {
        TitleLabel.Content = title;
    }

    public void AddHeaderButton(Button button)
    {
        HeaderButtons.Children.Add(button);
    }

    private void ShowTopPage()
    {
        Page page = _pages.Peek();
        // Header buttons belong to one page, so each change starts without them.
        HeaderButtons.Children.Clear();
        BackButton.IsVisible = !IsLastPage();
        SetTitle(page.Title);
        PageHost.Content = page;
        page.Refresh();
    }
}
