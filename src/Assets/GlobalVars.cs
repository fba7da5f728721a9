/*
 * Exposes one process-wide static flag, true by default, about player damage.
 */
using UnityEngine;

namespace Assets
{
    public class GlobalVars : MonoBehaviour
    {
        public static bool CanPlayerTakeDamage = true;
    }
}
