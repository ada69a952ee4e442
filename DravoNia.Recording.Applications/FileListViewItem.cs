namespace DravoNia.Recording.Applications
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  /// <summary>
  /// FileListViewItem
  /// </summary>
  public class FileListViewItem : ListViewItem
  {
    #region Class members

    private bool _doubleClicked = false;

    #endregion

    #region Constructors

    /// <summary>
    /// Static constructor
    /// </summary>
    static FileListViewItem()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(FileListViewItem),
        new FrameworkPropertyMetadata(typeof(FileListViewItem)));
    }

    #endregion

    #region Overridden methods

    /// <summary>
    /// Called before the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> event occurs.
    /// </summary>
    /// <param name="e">The data for the event.</param>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      // The base handler is not called here, so selecting on press is deferred to the button
      // release. Only the double-click flag is reset.
      _doubleClicked = false;
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.UIElement.MouseDoubleClick"/> event occurs.
    /// </summary>
    /// <param name="e">The data for the event.</param>
    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
      _doubleClicked = true;

      base.OnMouseDoubleClick(e);
    }

    /// <summary>
    /// Called before the <see cref="E:System.Windows.UIElement.MouseLeftButtonUp"/> event occurs.
    /// </summary>
    /// <param name="e">The data for the event.</param>
    protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
    {
      // Selection state from before this click, because the base press handler below selects the
      // item.
      var isSelected = IsSelected;

      // Runs the deferred press handling now, on release.
      base.OnMouseLeftButtonDown(e);

      // A plain click on an item that was already selected clears it, while the release that ends
      // a double click keeps the selection.
      if (!_doubleClicked)
      {
        if (isSelected)
        {
          IsSelected = false;
        }
      }

      base.OnMouseLeftButtonUp(e);
    }

    #endregion
  }
}
