/*
 * Searches a List<UpObj> by GetUpTag, skipping null entries. The string comparison is ordinal and
 * case-sensitive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EscapeSystem
{
    public static class UpObjExtntions
    {
        /// <summary>
        /// Stops at the first matching entry; an empty list gives false.
        /// </summary>
        public static bool ContainsKey( this List<UpObj> self, string key )
        {
            bool ret = false;
            for( int i = 0; i < self.Count; i++ )
            {
                if( self[i] == null )
                {
                    continue;
                }
                else if( self[i].GetUpTag == key )
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// With duplicate tags the earliest entry wins. Returns null when nothing matches or the
        /// list is empty.
        /// </summary>
        public static UpObj GetValue( this List<UpObj> self, string key )
        {
            for( int i = 0; i < self.Count; i++ )
            {
                if( self[i] == null )
                {
                    continue;
                }
                else if( self[i].GetUpTag == key )
                {
                    return self[i];
                }
            }
            return null;
        }
    }
}
