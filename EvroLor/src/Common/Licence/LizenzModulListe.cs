/*
 * Gives a list of LizenzmodulPP entries its own type name and adds no members.
 */
using System.Collections.Generic;

namespace Evrolor.Common.Licence
{
    public class LizenzModulListe : List<LizenzmodulPP>
    {
    }
}
