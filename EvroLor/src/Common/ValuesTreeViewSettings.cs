namespace Evrolor.Common
{
  /// <summary>
  /// LayoutValues in der TreeView
  /// </summary>
  public class ValuesTreeViewSettings
  {

    /// <summary>
    /// expandiert Baum , default = true
    /// </summary>
    public bool IsExpanded { get; set; } = true;

    /// <summary>
    /// Starts unchecked. The setter only stores the value and raises no change notification.
    /// </summary>
    private bool isChecked = false;
    public bool IsChecked
    {
      get { return isChecked; }
      set { isChecked = value; }
    }
  }
}
