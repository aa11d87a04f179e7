/*
 * Holds an integer id together with a list of integer point values, and reports how many values
 * the list currently holds.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;

namespace ZenriTra
{
    class AnpPointsList
    {
        /// <summary>
        /// Starts empty, so NumPoints is 0 until values are added or the list is replaced through
        /// Points.
        /// </summary>
        private List<Int32> m_cPoints = new List<Int32>();
        private Int32 m_nId;

        public Int32 Id
        {
            get
            {
                return m_nId;
            }
            set
            {
                m_nId = value;
            }
        }

        public List<Int32> Points
        {
            get
            {
                return m_cPoints;
            }
            set
            {
                m_cPoints = value;
            }
        }


        /// <summary>
        /// Read from whatever list Points holds at the moment, so it follows a replaced list.
        /// </summary>
        public Int32 NumPoints
        {
            get
            {
                return m_cPoints.Count;
            }
        }
    }
}
