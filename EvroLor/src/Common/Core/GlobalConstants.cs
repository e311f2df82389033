/*
 * Holds shared values: an ID, a default entry date, a default language LCID, a fixed integer
 * setting and string keys for error details and a resource. ADMIN_ID, DEFAULT_USER_ENTRY_DATE and
 * DEFAULT_LANGUAGE_LCDI are plain static fields that any code can reassign at run time, while the
 * string keys are readonly and ARBEITSZEIT_SQL_METHODE is get-only.
 */
using System;

namespace EvroLor.Common.Core
{
    public static class GlobalConstants
    {
        public static UInt64 ADMIN_ID = 0;
        public static DateTime DEFAULT_USER_ENTRY_DATE = new DateTime(1900, 1, 1);

        public static int DEFAULT_LANGUAGE_LCDI = 1031;

        public static int ARBEITSZEIT_SQL_METHODE { get; } = 500;

        public static readonly string ERROR_KEY = "errorKey";
        public static readonly string ERROR_ORG = "orgException";
        public static readonly string ERROR_ORG_MSG = "orgMessage";
        public static readonly string ERROR_PARAM_1 = "errorParam1";
        public static readonly string ERROR_PARAM_2 = "errorParam2";
        public static readonly string ERROR_PARAM_3 = "errorParam3";
        public static readonly string RES_WERT_APPLICATION = "WertApplication";



    }
}
