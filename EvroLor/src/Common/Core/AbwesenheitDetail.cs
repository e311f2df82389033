/*
 * Carries one absence entry: its identifier, its label, its extent as text, and a flag for
 * illness.
 */
using System;

namespace Evrolor.Common.Core
{
    public class AbwesenheitDetail
    {
        public UInt64 id { get; set; }
        public string bezeichnung { get; set; }
        public string umfang { get; set; }
        public bool istKrankheit { get; set; }
    }
}
