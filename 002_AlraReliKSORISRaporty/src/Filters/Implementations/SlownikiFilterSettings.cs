/*
 * Settings that choose the kartoteka whose slowniki are shown, with a Prefix that starts empty.
 */
using AlraRel.iKSORIS.Common;
using System;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    class SlownikiFilterSettings: BaseSettings
    {
        public KARTOTEKA_ENUM Kartoteka { get; set; }
        public String Prefix { get; set; } = "";
    }
}
