/*
 * A plain list of tickets returned by BiletDoKarnetu.GetData, with no added behaviour.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    public class BiletDoKarnetuCollection : List<BiletDoKarnetu>
    {
    }
}
