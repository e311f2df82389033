/*
 * Wraps a user attribute for editing in a view, copying its ID, name, label, value, flags, data
 * type and possible values, and recording in HasPredifined whether any predefined values exist.
 * The one-argument constructor also copies each predefined value into PossibleValuesVM. The
 * two-argument constructor leaves PossibleValuesVM null and instead fills cboYesNo, which
 * cboVisible reads.
 */
using System;
using System.Collections.Generic;

namespace Evrolor.Common
{
  public class UserAttributeVM : EvroLor.UserManagement.UserAttribute
  {
    public Predifined HasPredifined { get; set; }

    public String cboVisible
    {
      get
      {
        if (Visible) { return cboYesNo[0]; }
        else { return cboYesNo[1]; }
      }
      // Any string other than the first entry of cboYesNo sets Visible to false.
      set
      {
        if (value == cboYesNo[0]) { this.Visible = true; }
        else { this.Visible = false; }
      }
    }

    public System.Collections.Generic.List<UserAttributePredefinedValueVM> PossibleValuesVM { get; set; } = null;

    public System.Collections.Generic.List<string> cboYesNo { get; set; }

    public UserAttributeVM(EvroLor.UserManagement.UserAttribute att) : base(att.ID, att.Name, att.Label, att.Value)
    {
      PossibleValuesVM = new System.Collections.Generic.List<UserAttributePredefinedValueVM>();
      // An attribute with at least one possible value counts as predefined; with none,
      // PossibleValuesVM stays an empty list.
      if (att.PossibleValues.Count > 0)
      {
        HasPredifined = Predifined.YesPredifined;

        foreach (EvroLor.UserManagement.UserAttributePredefinedValue u in att.PossibleValues)
        {
          UserAttributePredefinedValueVM p = new UserAttributePredefinedValueVM();
          p.ID = u.ID;
          p.Value = u.Value;
          p.TranslatedValue = u.TranslatedValue;
          PossibleValuesVM.Add(p);
        }
      }
      else
      {
        HasPredifined = Predifined.NoPredifined;
      }
      Visible = att.Visible;
      Locked = att.Locked;
      DataType = att.DataType;
      PossibleValues = att.PossibleValues;
    }
    public UserAttributeVM(EvroLor.UserManagement.UserAttribute att, bool isModeForeSet) : base(att.ID, att.Name, att.Label, att.Value)
    {
      if (att.PossibleValues.Count > 0)
      {
        HasPredifined = Predifined.YesPredifined;
      }
      else
      {
        HasPredifined = Predifined.NoPredifined;
      }
      Visible = att.Visible;
      Locked = att.Locked;
      DataType = att.DataType;
      PossibleValues = att.PossibleValues;
      cboYesNo = new List<string>();
      cboYesNo.Add("Yes");
      cboYesNo.Add("No");

    }
  }
}
