using System;

namespace Evrolor.Common
{
  /// <summary>
  /// Klasse zur Anzeige von Mitarbeitergruppen in der TreeView
  /// </summary>
  public class TreeViewSettings
  {
    /// <summary>
    /// Id der Einheit
    /// </summary>
    public int UnitId { get; set; }

    /// <summary>
    /// DBID == PersonnelGroup
    /// </summary>
    public UInt64 treeId { get; set; } = 0;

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
      get
      {
        return isChecked;
      }
      set
      {
        isChecked = value;
      }
    }
  }
}
