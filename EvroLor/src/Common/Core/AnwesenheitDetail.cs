/*
 * Carries one attendance entry: its identifier, its label and its extent as text.
 */
using System;

namespace Evrolor.Common.Core
{
    public class AnwesenheitDetail
    {
        public UInt64 id { get; set; }
        public string bezeichnung { get; set; }
        public string umfang { get; set; }
    }
}
