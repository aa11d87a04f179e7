/*
 * Holds the remap dialog passed at construction; geEvent takes latitude, longitude and altitude as
 * strings and puts them in a local array.
 */
using System;
using System.Windows.Forms;
using System.Text.Json;

namespace Melbelix.Class.Utilities
{
    public class BoundObject
    {
        public delegate void InvokeDelegate();

        private AnpGoogleEarthRemapDlg m_cRemapDlg;

        public BoundObject(AnpGoogleEarthRemapDlg cAnpGoogleEarthRemapDlg)
        {
            m_cRemapDlg = cAnpGoogleEarthRemapDlg;
        }

        public void geEvent(String screenLat, String screenLong, String screenAlt)
        {
            String[] snd = new String[] { screenLat, screenLong, screenAlt };
        }
    }
}
