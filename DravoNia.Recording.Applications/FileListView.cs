namespace DravoNia.Recording.Applications
{
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// FileListView
  /// </summary>
  public class FileListView : ListView
  {
    #region Constructors

    /// <summary>
    /// Static constructor
    /// </summary>
    static FileListView()
    {
      // Makes the control look up its default style by the FileListView type instead of the
      // ListView one.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(FileListView),
        new FrameworkPropertyMetadata(typeof(FileListView)));
    }

    #endregion

    #region Overridden methods

    /// <summary>
    /// Use FileListViewItem as container for this control's items
    /// </summary>
    /// <returns>
    /// FileListViewItem instance
    /// </returns>
    protected override DependencyObject GetContainerForItemOverride()
    {
      // Every generated container is a FileListViewItem, which clears the selection when a
      // selected item is clicked again.
      return new FileListViewItem();
    }

    /// <summary>
    /// Is the item itself container ?
    /// </summary>
    /// <param name="item">item to examine</param>
    /// <returns>
    /// true/false
    /// </returns>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      return item is FileListViewItem;
    }

    #endregion
  }
}
