/*
 * Holds Dokument objects in a SortableBindingList and adds no members of its own.
 */
using AlraRel.Tools.Collections;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentyCollection : SortableBindingList<Dokument>
    {


    }
}
