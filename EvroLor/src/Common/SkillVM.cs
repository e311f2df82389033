/*
 * Wraps a Skill as a node of a skill tree for WPF binding, with child nodes in SkillsVM plus
 * expansion and visibility state. Each constructor makes one kind of node: the parameterless one
 * makes a root with a placeholder category of ID -1, the Skill one makes a leaf copied from a
 * skill, and the SkillCategory one makes a category node. cboActive exposes Active as the first or
 * second entry of cboYesNo, which only the skill and category constructors fill. SetNoCategoryNode
 * adds a category child with ID 0 under this node.
 */
using EvroLor.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Evrolor.Common
{
  public class SkillVM : Skill
  {
    private bool _isExpanded;
    private System.Windows.Visibility _isVisibility;
    /// <summary>
    /// Percent and NameProperty forward to the base Skill members, giving binding a property
    /// declared on this class.
    /// </summary>
    public int Percent { get { return base.Percent; } set { base.Percent = value; } }
    public int CurrentAttendance { get; set; }
    public String NameProperty { get { return base.Name; } set { base.Name = value; } }

    public string cboActive
    {
      get
      {
        if (Active) { return cboYesNo[0]; }
        else { return cboYesNo[1]; }
      }
      set
      {
        // Only Skill nodes accept a change; for root and category nodes the assignment is ignored
        // and Active stays as it is.
        if (NodeType == NodeTypeSkill.Skill)
        {
          // Any string other than the first entry, Yes, sets Active to false.
          if (value == cboYesNo[0]) { this.Active = true; }
          else { this.Active = false; }
        }
      }
    }
    public System.Collections.Generic.List<string> cboYesNo { get; set; }

    private ObservableCollection<SkillVM> _skills = new ObservableCollection<SkillVM>();
    /// <summary>
    /// Liste von SkillVM
    /// </summary>
    public ObservableCollection<SkillVM> SkillsVM { get => _skills; set => _skills = value; }

    /// <summary>
    /// Baum expandiert
    /// </summary>
    public bool IsExpanded { get => _isExpanded; set => _isExpanded = value; }

    private NodeTypeSkill _nodeType;
    /// <summary>
    /// Typ des Knoten im Baum.  Root, SkillCategori, Skill
    /// </summary>
    public NodeTypeSkill NodeType { get => _nodeType; set => _nodeType = value; }
    /// <summary>
    /// Sichtbarkeit des Knotens im Skillbaum
    /// </summary>
    public System.Windows.Visibility IsVisibiliti { get => _isVisibility; set => _isVisibility = value; }

    /// <summary>
    /// Das Root Element
    /// </summary>
    public SkillVM()
    {
      _nodeType = NodeTypeSkill.Root;
      SkillCategory s = new SkillCategory();
      s.Name = "root";
      s.ID = -1;
      Category = s;
      _isExpanded = true;
      Active = false;
      IsVisibiliti = Visibility.Visible;
    }

    /// <summary>
    /// Ein Skill
    /// </summary>
    /// <param name="skill">Skill</param>
    public SkillVM(Skill skill)
    {
      _nodeType = NodeTypeSkill.Skill;

      ID = skill.ID;
      Name = skill.Name;
      Percent = skill.Percent;
      Category = skill.Category;
      Active = skill.Active;
      // Inactive skills start collapsed, so at first only active skills show in the tree.
      if (Active)
      {
        IsVisibiliti = Visibility.Visible;
      }
      else
      {
        IsVisibiliti = Visibility.Collapsed;
      }
      base.Availability = skill.Availability;
      _isExpanded = true;
      cboYesNo = new List<string>();
      cboYesNo.Add("Yes");
      cboYesNo.Add("No");
    }

    /// <summary>
    /// Eine Skill gruppe
    /// </summary>
    /// <param name="skillCategory">SkillCategory</param>
    public SkillVM(SkillCategory skillCategory)
    {
      NodeType = NodeTypeSkill.SkillCategory;
      ID = skillCategory.ID;
      Name = skillCategory.Name;
      Active = true;
      Category = skillCategory;
      _isExpanded = true;
      cboYesNo = new List<string>();
      cboYesNo.Add("Yes");
      cboYesNo.Add("No");
    }
    /// <summary>
    /// noKategory
    /// </summary>
    public void SetNoCategoryNode()
    {
      // The parameterless constructor yields a root node; its category, node type and Active flag
      // are then replaced to turn it into a category node.
      SkillVM noKategory = new SkillVM();
      SkillCategory categ = new SkillCategory();
      categ.Name = "nNoCategory1";
      categ.ID = 0;
      noKategory.Category = categ;
      noKategory.NodeType = NodeTypeSkill.SkillCategory;
      noKategory.Active = true;
      IsVisibiliti = Visibility.Visible;
      noKategory.IsExpanded = true;
      _skills.Add(noKategory);
    }
  }
}
