/*
 * Base for objects backed by handles in the native analistjobs library, exposing the handle and
 * forwarding visibility reads and writes to the library.
 */
using System.Runtime.InteropServices;

namespace AnJobs
{   
    //Figure applicative
    public class AnObject
    {
        /// <summary>
        /// Handle passed to every native call; this class itself never creates or frees it.
        /// </summary>
        public UIntPtr m_hHandle;

        [DllImport("analistjobs.dll", EntryPoint = "anObjectIsVisible", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern int IsVisible(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anObjectSetVisible", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void SetVisible(UIntPtr hHandle, int nVal);

        //Metodi
        public virtual void Clear()
        {
        }

        //Proprietà
        public UIntPtr Handle
        {
            get { return m_hHandle; }
            set { m_hHandle = value; }
        }

        /// <summary>
        /// Maps the native integer to bool, where only 1 counts as visible and any other return is
        /// false; the setter sends 1 or 0.
        /// </summary>
        public bool Visible
        {
            get 
            {
                int iVal = IsVisible(m_hHandle);
                if (iVal == 1)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    SetVisible(m_hHandle, 1);
                else
                    SetVisible(m_hHandle, 0);
            }
        }
    }    
}
