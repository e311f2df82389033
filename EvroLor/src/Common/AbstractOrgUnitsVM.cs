/*
 * Abstract base that extends OrganisationalUnit and adds only a protected constructor.
 */
using EvroLor.UserManagement;

namespace EvroLor.Common
{
    public abstract class AbstractOrgUnitsVM : OrganisationalUnit
    {
        protected AbstractOrgUnitsVM()
        {
        }
    }
}
