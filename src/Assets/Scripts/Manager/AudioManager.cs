using UnityEngine;
using Allemex.Minifootball;
using Allemex.Minifootball.Manager;

namespace Allemex.Minifootball.Manager
{
}
