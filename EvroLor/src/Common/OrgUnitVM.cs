/*
 * A checkbox tree view model in which each node is either an org unit or an employee, linked
 * downward through vmOrgUnits and upward through Parent. Checks are tri-state, with null meaning
 * partly checked. In hierarchical mode ClickStatus decides whether a change moves down to children
 * or up to the parent, and the root raises HierarchicalCheckIsFinished; in single mode
 * IsCheckedChanged reports a changed unit instead. One employee may sit under several units, so
 * user checks go through the static AllOrgUnitVM list to keep every copy in step, while the static
 * AllEventsIsOff flag mutes events.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evrolor.Common;
using System.Windows.Media;
using Evrolor.Zeiterfassung.Data;
using System.Windows.Controls;
using EvroLor.Utils;

namespace EvroLor.Common
{
    public class OrgUnitVM : INotifyPropertyChanged, IComparer<OrgUnitVM>
    {
        #region Felder
        private OrgUnitVM _parent;
        private NodeType _type;
        private string _fullName;
        private string _unitName;
        private Gender _gender;
        private UInt64 _userID;
        private int _unitID;
        private string _personnelNumber;
        private string _eMail;
        private Visibility _visibility = Visibility.Visible;
        /// <summary>
        /// Tri-state check: true, false, or null when only some children are checked.
        /// </summary>
        private bool? _isChecked = false;
        private bool _isExpanded = true;
        /// <summary>
        /// Only the org-unit constructor sets the brushes; user nodes leave them null.
        /// </summary>
        private Brush _background = null;
        private Brush _foreColor = null;
        #endregion
        #region Eigenschaften
        public Brush Background
        {
            get { return this._background; }
            set { _background = value; }
        }
        public Brush ForeColor
        {
            get { return this._foreColor; }
            set { _foreColor = value; }
        }
        #endregion
        #region Delegate-Event DefnTitionen
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises this node's own PropertyChanged handlers; node only changes the sender passed to
        /// them.
        /// </summary>
        void NotifyPropertyChanged(string property, OrgUnitVM node = null)
        {
            if (node == null) node = this;
            if (null != PropertyChanged)
            {
                PropertyChanged(node, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
        #region Ereignis DefnTitionen
        public event SelectionChangedEventHandler IsCheckedChanged;
        public event SelectionChangedEventHandler HierarchicalCheckIsFinished;
        public event SelectionChangedEventHandler SelectedChanged;
        #endregion
        #region Eigenschaften
        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                // The notification is raised under IsVisibility, the string form, and on every
                // set, even when the value is unchanged.
                _visibility = value;
                this.NotifyPropertyChanged("IsVisibility");
            }
        }
        public string IsVisibility
        {
            get
            {
                // Only Collapsed maps to "Collapsed"; Hidden is reported as "Visible".
                if (_visibility == Visibility.Collapsed) return "Collapsed";
                return "Visible";
            }
        }
        public OrgUnitVM Parent
        {
            get { return _parent; }
        }
        public NodeType TypeNode
        {
            get { return _type; }
        }
        public string FullName
        {
            get { return _fullName; }
        }
        public Gender Gender
        {
            get { return _gender; }
        }
        public UInt64 UserID
        {
            get { return _userID; }
        }
        public string PersonnelNumber
        {
            get { return _personnelNumber; }
        }

        public int UnitID
        {
            get { return _unitID; }
        }
        public string UnitName
        {
            get { return _unitName; }
            set
            {
                if (value != _unitName)
                {
                    _unitName = value;
                    NotifyPropertyChanged("UnitName");
                }
            }
        }
        public string EMail
        {
            get { return _eMail; }
        }
        public DateListCollection Datelists { get; set; } = new DateListCollection();
        public bool IsEnabled { get; set; }
        /// <summary>
        /// Decides the direction of ClickToDo. KlickNode and UnterKlickNode push a state down to
        /// the children; UeberKlickNode and Null recompute the parent.
        /// </summary>
        public ClickStatusEnum ClickStatus { get; set; } = ClickStatusEnum.Null;
        public ObservableCollection<OrgUnitVM> vmOrgUnits { get; set; } = new ObservableCollection<OrgUnitVM>();
        public bool FlexGridChangedInLastStep { get; set; } = false;
        /// <summary>
        /// Shared by every node of every tree; while true, the three Event helpers return without
        /// raising anything.
        /// </summary>
        private static bool AllEventsIsOff = false;
        /// <summary>
        /// User nodes registered by FillAllOrgUnitVMList across all trees; entries are only ever
        /// appended here.
        /// </summary>
        public static List<OrgUnitVM> AllOrgUnitVM { get; set; } = new List<OrgUnitVM>();
        private EnumAbtAuswahlHierarchisch abtAuswahlHierarchisch { get; set; } = EnumAbtAuswahlHierarchisch.Hierarchisch;
        public EnumAbtAuswahlHierarchisch AbtAuswahlHierarchisch
        {
            get
            {
                return this.abtAuswahlHierarchisch;
            }
            set
            {
                if (abtAuswahlHierarchisch == value) return;
                this.abtAuswahlHierarchisch = value;
                // A partial state has no meaning in single mode, so switching to Einzeln turns it
                // into false through the isChecked setter.
                if (isChecked == null && this.abtAuswahlHierarchisch == EnumAbtAuswahlHierarchisch.Einzeln)
                {
                    this.isChecked = false;
                }
            }
        }
        private bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (this.isSelected == value) return;
                this.isSelected = value;
                this.NotifyPropertyChanged("IsSelected");
                // SelectedChanged fires only when the node becomes selected, not when it is
                // deselected.
                if (value) this.EventSelectedChanged();
            }
        }
        public bool? isChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // A user node never sets its own field directly. Every node in AllOrgUnitVM with
                // the same UserID is updated, this one included if it is registered, so an
                // unregistered user node does not change at all.
                if (TypeNode == NodeType.User)
                {
                    bool isChange = false;
                    // Stays true for the whole cascade, so nested setter calls on units and on
                    // other copies of this user raise none of the three events; it is reset at the
                    // end.
                    AllEventsIsOff = true;
                    foreach (var item in AllOrgUnitVM)
                    {
                        if (item.UserID == this.UserID)
                        {
                            if (item._isChecked != value)
                            {
                                ClickStatusEnum oldValue = item.ClickStatus;
                                // KlickNode makes ClickToDo take only its downward branch for this
                                // copy, and the copy's own status is restored right after. The
                                // parents are recomputed later in one pass.
                                item.ClickStatus = ClickStatusEnum.KlickNode;
                                item._isChecked = value;
                                item.NotifyPropertyChanged("isChecked", item);
                                isChange = true;
                                if (abtAuswahlHierarchisch == EnumAbtAuswahlHierarchisch.Hierarchisch)
                                    this.ClickToDo(item, value);
                                item.ClickStatus = oldValue;
                                this.EventCheckedUnitChanged(item);
                            }
                        }
                    }
                    if (isChange && abtAuswahlHierarchisch == EnumAbtAuswahlHierarchisch.Hierarchisch)
                    {
                        // Recomputes full and partial states bottom-up from the root, instead of
                        // walking upward from each copy.
                        OrgUnitVM rootOrgUnitVM = OrgUnitVM.GetRootOrgUnitVM(this);

                        rootOrgUnitVM.IsCheckedRefresh();
                        this.EventHierarchicalCheckIsFinished();
                    }
                    AllEventsIsOff = false;
                }
                else if (TypeNode == NodeType.OrgUnit)
                {
                    // Going from false to null only updates the display. Going from true to null
                    // also calls EventCheckedUnitChanged and sets FlexGridChangedInLastStep. Null
                    // to null does nothing.
                    if (value == null)
                    {
                        if (_isChecked == false)
                        {
                            this._isChecked = value;
                            this.NotifyPropertyChanged("isChecked");
                        }
                        else if (_isChecked == true)
                        {
                            this._isChecked = value;
                            this.NotifyPropertyChanged("isChecked");
                            this.EventCheckedUnitChanged(this);
                            this.FlexGridChangedInLastStep = true;
                        }
                    }
                    else
                    {
                        if (value != _isChecked)
                        {
                            // Leaving the partial state is not reported. Only a switch between
                            // true and false calls EventCheckedUnitChanged and sets
                            // FlexGridChangedInLastStep.
                            if (isChecked == null)
                            {
                                this._isChecked = value;
                                this.NotifyPropertyChanged("isChecked");
                            }
                            else
                            {
                                this._isChecked = value;
                                this.NotifyPropertyChanged("isChecked");
                                this.EventCheckedUnitChanged(this);
                                this.FlexGridChangedInLastStep = true;
                            }
                        }
                    }
                    // This runs even when the state did not change. With ClickStatus Null at each
                    // level, the upward path sets the parent's isChecked, which runs this setter
                    // again. The walk climbs this way to the root, and only the root raises
                    // HierarchicalCheckIsFinished.
                    if (abtAuswahlHierarchisch == EnumAbtAuswahlHierarchisch.Hierarchisch)
                    {
                        this.ClickToDo(this, value);
                        if (this.Parent == null)
                        {
                            this.EventHierarchicalCheckIsFinished();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Never changes nodeVM itself; it only pushes value to the children or recomputes the
        /// parent, as chosen by nodeVM's ClickStatus.
        /// </summary>
        private void ClickToDo(OrgUnitVM nodeVM, bool? value)
        {
            if (nodeVM.ClickStatus == ClickStatusEnum.UnterKlickNode || nodeVM.ClickStatus == ClickStatusEnum.KlickNode)
            {
                foreach (var item in nodeVM.vmOrgUnits)
                {
                    if (item.isChecked != value)
                    {
                        if (item.TypeNode == NodeType.OrgUnit)
                        {
                            // Goes through the child's setter, so the child's own ClickStatus
                            // decides whether the change moves further down.
                            item.isChecked = value;
                        }
                        else if (item.TypeNode == NodeType.User)
                        {
                            // Disabled users keep their state, and a partial state is never pushed
                            // onto a user.
                            if (item.IsEnabled && value != null)
                            {
                                item.isChecked = value;
                            }
                        }
                    }
                }
            }
            if (nodeVM.ClickStatus == ClickStatusEnum.UeberKlickNode || nodeVM.ClickStatus == ClickStatusEnum.Null)
            {
                if (nodeVM.Parent == null) return;
                // Holds the node's current state, which the caller has already updated.
                bool? oldValue = nodeVM.isChecked;
                bool change = false;
                // Example: enabled siblings true, true and false leave the parent null, and all
                // true make it true. Disabled siblings are ignored; any enabled sibling in the
                // partial state forces null.
                foreach (var item in nodeVM.Parent.vmOrgUnits)
                {
                    if (item.IsEnabled)
                    {
                        if (item.isChecked != oldValue || item.isChecked == null)
                        {
                            change = true;
                            break;
                        }
                    }

                }
                if (change)
                {
                    nodeVM.Parent.isChecked = null;
                }
                else
                {
                    nodeVM.Parent.isChecked = oldValue;
                }
            }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    this.NotifyPropertyChanged("IsExpanded");
                }
            }
        }
        private bool checkBoxIsVisibility = true;
        public bool CheckBoxIsVisibility
        {
            get
            {
                return this.checkBoxIsVisibility;
            }
            set
            {
                if (this.checkBoxIsVisibility != value)
                {
                    this.checkBoxIsVisibility = value;
                    this.NotifyPropertyChanged("CheckBoxIsVisibility");
                }
            }
        }
        public bool? isChecked2 { get; set; } = false;
        #endregion
        #region Konstruktor
        public OrgUnitVM(UserManagement.OrganisationalUnit child, OrgUnitVM parent)
        {
            _unitID = child.ID;
            _unitName = child.Name;
            _parent = parent;
            _type = NodeType.OrgUnit;
            IsEnabled = true;
            _visibility = Visibility.Visible;
            _isChecked = false;
            // Copies the four channels of each of the unit's colors into WPF brushes.
            System.Windows.Media.Color backColor = System.Windows.Media.Color.FromArgb(
                child.BackColor.A,
                 child.BackColor.R,
                child.BackColor.G,
                child.BackColor.B);
            _background = new SolidColorBrush(backColor);
            System.Windows.Media.Color foreColor = System.Windows.Media.Color.FromArgb(
                child.ForeColor.A,
                 child.ForeColor.R,
                child.ForeColor.G,
                child.ForeColor.B);
            this._foreColor = new SolidColorBrush(foreColor);
        }
        /// <summary>
        /// User nodes get no UnitID or UnitName, so UnitID stays 0 and UnitName null. Org-unit
        /// nodes likewise keep UserID 0, which is why the searches also test TypeNode.
        /// </summary>
        public OrgUnitVM(Mitarbeiter user, OrgUnitVM parent)
        {
            _userID = user.ID;
            _parent = parent;
            _personnelNumber = user.PersonnelNumber;
            _type = NodeType.User;
            _fullName = user.FullName;
            _eMail = user.Email;
            _gender = user.Gender;
            IsEnabled = true;
            _visibility = Visibility.Visible;
            _isChecked = false;
        }
        #endregion
        #region Ereignis- und EigenschaftsaufrufMethoden
        /// <summary>
        /// Raised only in single mode and when events are not muted; the sender is the changed unit
        /// and the arguments are null.
        /// </summary>
        void EventCheckedUnitChanged(OrgUnitVM unit)
        {
            if (AllEventsIsOff) return;
            if (this.abtAuswahlHierarchisch != EnumAbtAuswahlHierarchisch.Einzeln) return;

            SelectionChangedEventHandler eh = this.IsCheckedChanged;
            if (eh != null)
            {
                eh(unit, null);
            }
        }
        /// <summary>
        /// The hierarchical counterpart, raised only in Hierarchisch mode, with this node as
        /// sender.
        /// </summary>
        void EventHierarchicalCheckIsFinished()
        {
            if (AllEventsIsOff) return;
            if (this.abtAuswahlHierarchisch != EnumAbtAuswahlHierarchisch.Hierarchisch) return;
            
            SelectionChangedEventHandler eh = this.HierarchicalCheckIsFinished;
            if (eh != null)
            {
                eh(this, null);
            }
        }
        void EventSelectedChanged()
        {
            if (AllEventsIsOff) return;
            
            SelectionChangedEventHandler eh = this.SelectedChanged;
            if (eh != null)
            {
                eh(this, null);
            }
        }
        #endregion
        #region Suchmethoden
        /// <summary>
        /// Searches depth-first, in child order, over the descendants of orgUnits but not orgUnits
        /// itself. Returns the first org unit with the ID, or null.
        /// </summary>
        public OrgUnitVM RekursivFindOrganisationalUnit(int id, OrgUnitVM orgUnits)
        {
            OrgUnitVM OrgUnitVMFind = null;
            foreach (OrgUnitVM child in orgUnits.vmOrgUnits)
            {
                if (child.UnitID == id && child.TypeNode == NodeType.OrgUnit)
                {
                    OrgUnitVMFind = child;
                    return OrgUnitVMFind;
                }
                else if (child.vmOrgUnits.Count > 0)
                {
                    OrgUnitVMFind = RekursivFindOrganisationalUnit(id, child);
                    if (OrgUnitVMFind != null)
                        return OrgUnitVMFind;
                }
            }
            return OrgUnitVMFind;
        }
        public OrgUnitVM FindOrganisationalUnit(int id)
        {
            OrgUnitVM OrgUnitVMFind = null;
            // The own-ID test ignores the node type, unlike the tests on children.
            if (id != UnitID)
            {
                foreach (OrgUnitVM child in this.vmOrgUnits)
                {
                    if (child.UnitID == id && child.TypeNode == NodeType.OrgUnit)
                    {
                        OrgUnitVMFind = child;
                        return OrgUnitVMFind;
                    }
                    else if (child.vmOrgUnits.Count > 0)
                    {
                        OrgUnitVMFind = RekursivFindOrganisationalUnit(id, child);

                        if (OrgUnitVMFind != null)
                            return OrgUnitVMFind;
                    }
                }
            }
            else
            {
                OrgUnitVMFind = this;
            }

            return OrgUnitVMFind;
        }
        /// <summary>
        /// Same walk as RekursivFindOrganisationalUnit, but matches user nodes by UserID. For a
        /// user listed in several units it returns only the first copy.
        /// </summary>
        public OrgUnitVM RekursivUser(UInt64 id, OrgUnitVM orgUnits)
        {
            OrgUnitVM OrgUnitVMFind = null;
            foreach (OrgUnitVM child in orgUnits.vmOrgUnits)
            {

                if (child.UserID == id && child.TypeNode == NodeType.User)
                {
                    OrgUnitVMFind = child;
                    return OrgUnitVMFind;
                }
                else if (child.vmOrgUnits.Count > 0)
                {
                    OrgUnitVMFind = RekursivUser(id, child);

                    if (OrgUnitVMFind != null)
                        return OrgUnitVMFind;
                }
            }
            return OrgUnitVMFind;
        }
        /// <summary>
        /// Searches only this node's subtree, including the node itself.
        /// </summary>
        public bool IDExistsInTrees(int UnitId)
        {
            bool exist = false;

            if (this.FindOrganisationalUnit(UnitId) != null)
                exist = true;


            return exist;
        }
        public OrgUnitVM FindUser(UInt64 id)
        {
            OrgUnitVM OrgUnitVMFind = null;
            // Org-unit nodes have UserID 0, so FindUser(0) on one of them returns that node.
            if (id != UserID)
            {
                foreach (OrgUnitVM child in this.vmOrgUnits)
                {
                    if (child.UserID == id && child.TypeNode == NodeType.User)
                    {
                        OrgUnitVMFind = child;
                        return OrgUnitVMFind;
                    }
                    else if (child.vmOrgUnits.Count > 0)
                    {
                        OrgUnitVMFind = RekursivUser(id, child);

                        if (OrgUnitVMFind != null)
                            return OrgUnitVMFind;
                    }
                }
            }
            else
            {
                OrgUnitVMFind = this;
            }

            return OrgUnitVMFind;
        }
        public static OrgUnitVM GetRootOrgUnitVM(OrgUnitVM unit)
        {
            OrgUnitVM unitVM = unit;
            if (unit.Parent != null)
            {
                unitVM = GetRootOrgUnitVM(unit.Parent);
            }
            return unitVM;
        }
        /// <summary>
        /// Unlike the Find methods, this collects every copy of the user in preorder, unit itself
        /// included, without stopping at the first.
        /// </summary>
        public static List<OrgUnitVM> FindUserUndAliases(UInt64 id, OrgUnitVM unit)
        {

            var matches = new List<OrgUnitVM>();
            if (id == unit.UserID && unit.TypeNode == NodeType.User)
            {
                matches.Add(unit);
            }
            foreach (var item in unit.vmOrgUnits)
            {
                matches.AddRange(FindUserUndAliases(id, item));
            }
            return matches;
        }
        /// <summary>
        /// Matches RekursivUser step for step.
        /// </summary>
        public OrgUnitVM RekursivFindOrganisationalUnitUser(UInt64 id, OrgUnitVM orgUnits)
        {
            OrgUnitVM OrgUnitVMFind = null;

            foreach (OrgUnitVM child in orgUnits.vmOrgUnits)
            {

                if (child.UserID == id && child.TypeNode == NodeType.User)
                {
                    OrgUnitVMFind = child;
                    return OrgUnitVMFind;
                }
                else if (child.vmOrgUnits.Count > 0)
                {
                    OrgUnitVMFind = RekursivFindOrganisationalUnitUser(id, child);
                    if (OrgUnitVMFind != null)
                        return OrgUnitVMFind;
                }
            }
            return OrgUnitVMFind;
        }
        public OrgUnitVM FindOrganisationalUnitUser(UInt64 id)
        {
            OrgUnitVM OrgUnitVMFind = null;
            // An ID of 0 returns this node without searching; any other ID is matched only against
            // descendants, never this node.
            if (id != 0)
            {
                foreach (OrgUnitVM child in this.vmOrgUnits)
                {

                    if (child.UserID == id && child.TypeNode == NodeType.User)
                    {
                        OrgUnitVMFind = child;
                        return OrgUnitVMFind;
                    }
                    else if (child.vmOrgUnits.Count > 0)
                    {
                        OrgUnitVMFind = this.RekursivFindOrganisationalUnitUser(id, child);
                        if (OrgUnitVMFind != null)
                            return OrgUnitVMFind;
                    }
                }
            }
            else
            {
                OrgUnitVMFind = this;
            }

            return OrgUnitVMFind;
        }

        #endregion
        #region AusgewählteNodesUser
        /// <summary>
        /// Appends the user nodes of the subtree in preorder. Nothing here clears the list, so a
        /// second call on the same tree adds each node again.
        /// </summary>
        public static void FillAllOrgUnitVMList(OrgUnitVM unit)
        {
            if (unit.TypeNode == NodeType.User)
            {
                AllOrgUnitVM.Add(unit);
            }

            foreach (var item in unit.vmOrgUnits)
            {
                FillAllOrgUnitVMList(item);
            }
        }
        /// <summary>
        /// Reads the static list, so the result does not depend on the node it is called on.
        /// Duplicates collapse: checked copies with IDs 7, 7 and 9 give [7, 9].
        /// </summary>
        public List<UInt64> GetAllCheckedUser()
        {
            var result = new List<UInt64>();

            foreach (var child in AllOrgUnitVM)
            {
                if ((child.TypeNode == NodeType.User && child.isChecked == true))
                    if (!result.Exists(p => p == child.UserID))
                        result.Add(child.UserID);
            }

            return result;
        }
        #endregion
        public static OrgUnitVM FindNameWithContainsName(string name, OrgUnitVM unitVM)
        {
            OrgUnitVM foundUnit = null;
            // Contains is case-sensitive and ordinal. Returns this node if its own name matches,
            // otherwise the first matching descendant in preorder; user children, whose UnitName
            // is null, never match.
            if (!unitVM.UnitName.Contains(name))
            {                
                foreach (OrgUnitVM child in unitVM.vmOrgUnits)
                {
                    if (child.UnitName != null && child.UnitName.Contains(name))
                    {
                        foundUnit = child;
                        break;
                    }
                    else if (child.vmOrgUnits.Count > 0)
                    {
                        foundUnit = FindNameWithContainsName(name, child);
                        if (foundUnit != null)
                            break;
                    }
                }
            }
            else
            {
                foundUnit = unitVM;
            }
            return foundUnit;
        }

        /// <summary>
        /// With the full path, names run from the root down, e.g. "A / B / C" for a node two levels
        /// below root A; otherwise only this node's name is returned.
        /// </summary>
        public string GetOrganisationName(bool isFullOrgUnitPath = false)
        {
            string result = string.Empty;
            if (isFullOrgUnitPath)
            {
                if (_parent != null)
                {
                    result = _parent.GetOrganisationName(isFullOrgUnitPath) + " / " + _unitName;
                }
                else
                {
                    result = _unitName;
                }
            }
            else
            {
                result = _unitName;
            }

            return result;
        }
        public void FillUsers(List<Mitarbeiter> list)
        {
            foreach (var user in list)
            {
                OrgUnitVM userVM = new OrgUnitVM(user, this);
                vmOrgUnits.Add(userVM);
            }
        }

        /// <summary>
        /// Records only org units that are checked or collapsed, saving a partial state as false,
        /// and recursion skips user children. Example: a collapsed, unchecked unit yields its
        /// UnitId with IsChecked false and IsExpanded false.
        /// </summary>
        public List<TreeViewSettings> GetTreeViewState()
        {
            List<TreeViewSettings> result = new List<TreeViewSettings>();

            if (_isChecked == true || !_isExpanded)
            {
                TreeViewSettings state = new TreeViewSettings();
                state.UnitId = this.UnitID;

                if (_isChecked.HasValue)
                {
                    state.IsChecked = _isChecked.Value;
                }
                else
                    state.IsChecked = false;
                state.IsExpanded = this._isExpanded;
                result.Add(state);
            }
            foreach (var orgUnit in this.vmOrgUnits)
            {
                if (orgUnit.TypeNode == NodeType.OrgUnit)
                    result.AddRange(orgUnit.GetTreeViewState());
            }

            return result;
        }

        public void IsCheckedRefresh()
        {

            // Post-order: enabled children settle first, so each parent is decided from its
            // children's final states.
            foreach (var unit in vmOrgUnits)
            {
                if (unit.IsEnabled)
                    unit.IsCheckedRefresh();
            }

            if (this.Parent != null)
            {
                bool all = true;

                // The loop includes this node itself; only enabled siblings count.
                foreach (var item in this.Parent.vmOrgUnits)
                {

                    if (item.isChecked != this.isChecked && item.IsEnabled)
                    {
                        all = false;
                    }
                }



                // Setting the parent goes through its setter, so it may start that node's own
                // ClickToDo.
                if (all)
                {
                    if (this.Parent.isChecked != this.isChecked)
                    {
                        this.Parent.isChecked = this.isChecked;
                    }
                }
                else
                {
                    if (this.Parent.isChecked != null)
                    {
                        this.Parent.isChecked = null;
                    }
                }
            }
        }
        #region IComparer-Member

        /// <summary>
        /// Only two org units are ordered, by a culture-sensitive name comparison; any pair
        /// involving a user node counts as equal.
        /// </summary>
        public int Compare(OrgUnitVM x, OrgUnitVM y)
        {
            if (x.TypeNode != NodeType.OrgUnit || y.TypeNode != NodeType.OrgUnit) return 0;

            return x.UnitName.CompareTo(y.UnitName);
        }

        #endregion
    }
}
