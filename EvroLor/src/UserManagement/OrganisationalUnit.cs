using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvroLor.UserManagement
{
    /// <summary>
    /// Eine Organisationseinheit im Baum der Benutzerverwaltung.
    /// </summary>
    [Serializable]
    public class OrganisationalUnit
    {
        public int ID { get; set; }
        public string Name { get; set; } = string.Empty;
        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public OrganisationalUnit Parent { get; set; }
        public OrganisationalUnitList OrganisationalUnits { get; set; } = new OrganisationalUnitList();

        public OrganisationalUnit()
        {
        }

        /// <summary>
        /// Der Pfad von der Wurzel bis zu dieser Einheit, z.B. "Firma / Vertrieb / Nord".
        /// </summary>
        public string GetFullOrgUnitPath()
        {
            return Parent == null ? Name : Parent.GetFullOrgUnitPath() + " / " + Name;
        }
    }

    /// <summary>
    /// Eine Organisationseinheit mit der Stufe, in der der angemeldete Benutzer sie verwaltet.
    /// </summary>
    [Serializable]
    public class AbsenceOrganisationalUnit : OrganisationalUnit
    {
        // 0 keine, 1 OU-Admin, 2 Abt.-Admin
        public int OrgUnitLevelOfLoggedUser { get; set; }
    }

    /// <summary>
    /// Liste von Bäumen von Organisationseinheiten.
    /// </summary>
    [Serializable]
    public class OrganisationalUnitList : List<OrganisationalUnit>
    {
        /// <summary>
        /// Alle Einheiten der Bäume, jeder Knoten vor seinen Kindern; ohne includeChildren nur die Wurzeln.
        /// </summary>
        public List<OrganisationalUnit> FlattenTree(bool includeChildren)
        {
            List<OrganisationalUnit> result = new List<OrganisationalUnit>();
            foreach (OrganisationalUnit unit in this)
            {
                result.Add(unit);
                if (includeChildren)
                    result.AddRange(unit.OrganisationalUnits.FlattenTree(true));
            }
            return result;
        }

        public bool IDExistsInTrees(int id)
        {
            return GetOrganisationalUnitByIDInTrees(id) != null;
        }

        public OrganisationalUnit GetOrganisationalUnitByIDInTrees(int id)
        {
            return FlattenTree(true).Find(x => x.ID == id);
        }
    }
}
