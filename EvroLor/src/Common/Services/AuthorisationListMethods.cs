/*
 * An internal class whose only member is an empty public constructor.
 */
using System.Data.SqlClient;
using EvroLor.Common.Database;

namespace EvroLor.Common.Services
{
    class AuthorisationListMethods
    {
        public AuthorisationListMethods()
        {
        }

    }
}
