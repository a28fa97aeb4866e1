/*
 * Contract for objects exposing an Id, a PozycjaCennika, a Cykl and a method returning their
 * KodKreskowy.
 */
using AlraRel.iKSORIS.Common.Transpondery;

namespace AlraRel.iKSORIS.Common
{
    public interface IKodowalnyObiekt
    {
        PozycjaCennika PozycjaCennika { get; set; }

        KodKreskowy KodKreskowyGet();

        Cykl Cykl { get; set; }

        int Id { get; set; }
    }
}
