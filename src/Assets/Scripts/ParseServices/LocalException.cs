/*
 * Lists local error kinds; None is 0 and the default value.
 */
using UnityEngine;
using Allemex.Minifootball.Util;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.ParseServices
{
    public enum LocalException
    {
        None,
        Unknown,
        Timeout
    }
}
