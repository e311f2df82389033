/*
 * Describes one row header in a grid's left column, which is an organisational unit, a person or a
 * date list, and each constructor fills the fields for one source type. RowTyp can be set only by
 * the constructors. ContextId holds the unit, user or date list id, and UnitParentId holds the
 * parent or owning unit, which lets rows be placed under units. Unit rows built from an OrgUnitVM
 * get a white background and black text. Date list rows get brushes converted from the list's
 * stored ARGB integers. Person rows leave both brushes null.
 */
using EvroLor.Common;
using EvroLor.Utils;
using System.Windows.Media;
using System.Diagnostics;
using EvroLor.UserManagement;

namespace Evrolor.Common
{
    public class FlexGrid_LeftHeader
    {
        // Anzeigereihenfolge
        public int No { get; set; } = -1;

        public int Column { get; set; }

        public LeftHeaderTyp RowTyp { get; private set; } = LeftHeaderTyp.ABTEILUNG;

        public long ContextId { get; set; }

        // Id der übergeordneten Abteilung (null wenn es keine gibt)
        public int? UnitParentId
        {
            get => _unitParentId;
            set => _unitParentId = value;
        }


        public string Name { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _unitParentId = null;

        public Brush Background { get; set; }

        public Brush ForeColor { get; set; }

        public bool IsSelected { get; set; } = false;

        public string PersonalNumber { get; set; } = string.Empty;

        public bool IsShowPerSnumber { get; set; } = false;

        public Datelist DList { get; set; } = null;

        public bool IsAlias { get; set; } = false;

        /// <summary>
        /// A node whose TypeNode is neither OrgUnit nor User leaves the defaults: RowTyp ABTEILUNG,
        /// Name null and ContextId 0.
        /// </summary>
        public FlexGrid_LeftHeader(OrgUnitVM node, bool isFullOrgUnitPath = false)
        {
            if (node.TypeNode == NodeType.OrgUnit)
            {
                this.RowTyp = LeftHeaderTyp.ABTEILUNG;
                this.Name = node.GetOrganisationName(isFullOrgUnitPath);
                this.ContextId = node.UnitID;
                if (node.Parent != null)
                {
                    this.UnitParentId = node.Parent.UnitID;
                }
                else
                {
                    this.UnitParentId = null;
                }
                this.Background = Brushes.White;
                this.ForeColor = Brushes.Black;
            }
            else if (node.TypeNode == NodeType.User)
            {
                this.RowTyp = LeftHeaderTyp.MITARBEITER;
                this.Name = node.FullName;
                this.ContextId = (long)node.UserID;
                // A user node must have a Parent, because its UnitID is read without a null check.
                this.UnitParentId = node.Parent.UnitID;
            }
        }

        public FlexGrid_LeftHeader(Zeiterfassung.Data.Mitarbeiter mitarbeiter)
        {
            this.RowTyp = LeftHeaderTyp.MITARBEITER;
            this.Name = mitarbeiter.FullName;
            this.ContextId = (long)mitarbeiter.ID;
            // mitarbeiter.OrgUnit must be set. IsShowPerSnumber stays false even when a personnel
            // number is copied.
            this.UnitParentId = mitarbeiter.OrgUnit.ID;
            this.PersonalNumber = mitarbeiter.PersonnelNumber;
            this.IsAlias = mitarbeiter.IsAlias;
        }

        public FlexGrid_LeftHeader(AbsenceUser user)
        {
            this.RowTyp = LeftHeaderTyp.MITARBEITER;
            this.Name = user.UserFullName;
            this.ContextId = (long)user.ID;
            this.UnitParentId = user.OrgUnit.ID;
            this.PersonalNumber = user.PersonalNumber;
        }

        public FlexGrid_LeftHeader(Datelist datelist, int orgUnitId)
        {
            this.RowTyp = LeftHeaderTyp.DATELIST;
            this.Name = datelist.DateListName;
            this.ContextId = datelist.DateListID;
            // The date list's own id goes into ContextId, while UnitParentId takes the unit id
            // passed in, placing the list under that unit.
            this.UnitParentId = orgUnitId;

            var intcolor = datelist.BackColor;
            // System.Drawing.Color unpacks the int as AARRGGBB. For example, -16711936
            // (0xFF00FF00) gives A=255, R=0, G=255, B=0, which is rebuilt as a WPF colour for the
            // brush.
            var c = System.Drawing.Color.FromArgb(intcolor);
            var cm = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
            this.Background = new SolidColorBrush(cm);

            intcolor = datelist.ForeColor;
            c = System.Drawing.Color.FromArgb(intcolor);
            cm = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
            this.ForeColor = new SolidColorBrush(cm);
        }

        public bool IsAbteilung()
        {
            return this.RowTyp == LeftHeaderTyp.ABTEILUNG;
        }

        public bool IsMitarbeiter()
        {
            return this.RowTyp == LeftHeaderTyp.MITARBEITER;
        }
    }
}
