/*
 * Wraps a native point observation that holds a name, a comment and four doubles: AngOriz,
 * AngVert, DistInc and HPrisma. GetData and SetData each move all six values in a single native
 * call. Every property is built on those two methods. A getter reads all six values and returns
 * one of them. A setter reads all six, replaces one and writes all six back. Each property access
 * therefore costs one or two native calls, and no value is cached on the managed side.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public class AnPointCel : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anPointCelSetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iPointCelSetData(UIntPtr hHandle, string csName, string csCom, double dAngOriz, double dAngVert, double dDistInc, double dHPrisma);

        [DllImport("analistjobs.dll", EntryPoint = "anPointCelGetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iPointCelGetData(UIntPtr hHandle, System.Text.StringBuilder csbName, System.Text.StringBuilder csbCom, out double pdAngOriz, out double pdAngVert, out double pdDistInc, out double pdHPrisma);

        //---------------------------------------------------------
        public void GetData(out string csName, out string csCom, out double pdAngOriz, out double pdAngVert, out double pdDistInc, out double pdHPrisma)
        {
            System.Text.StringBuilder csbName = new System.Text.StringBuilder(256);
            System.Text.StringBuilder csbCom = new System.Text.StringBuilder(256);
            // Out parameters come back in the order AngOriz, AngVert, DistInc, HPrisma, which is
            // the db1 to db4 order the properties below rely on.
            AnPointCel.iPointCelGetData(m_hHandle, csbName, csbCom,
                                        out pdAngOriz, out pdAngVert, out pdDistInc,
                                        out pdHPrisma);
            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }
        //---------------------------------------------------------
        public void SetData(string csName, string csCom, double pdAngOriz, double pdAngVert, double pdDistInc, double pdHPrisma)
        {
            // Writes all six values at once; the import returns nothing, so a failure is not
            // reported.
            AnPointCel.iPointCelSetData(m_hHandle, csName, csCom, pdAngOriz, pdAngVert, pdDistInc, pdHPrisma);
        }
        //---------------------------------------------------------
        public double DistIncl
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                return db3;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                // Reading first preserves the other five values, because SetData always writes all
                // six; setting 25.0 on a point holding (P1, c, 10, 90, 20, 1.5) writes (P1, c, 10,
                // 90, 25.0, 1.5).
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                SetData(csName, csCom, db1, db2, value, db4);
            }
        }
        //---------------------------------------------------------
        public double AngOriz
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                return db1;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                SetData(csName,csCom,value,db2,db3,db4);
            }
        }        
        //---------------------------------------------------------
        public double HPrism
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                return db4;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                SetData(csName, csCom, db1, db2, db3, value);
            }
        }
        //---------------------------------------------------------
        public double AngVert
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                return db2;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                SetData(csName, csCom, db1, value, db3, db4);
            }
        }
        //---------------------------------------------------------
        public string Name
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                return csName;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                SetData(value, csCom, db1, db2, db3, db4);
            }
        }
        //---------------------------------------------------------
        public string Commento
        {
            get
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                return csCom;
            }
            set
            {
                string csName = string.Empty, csCom = string.Empty;
                double db1 = 0.0, db2 = 0.0, db3 = 0.0, db4 = 0.0;
                GetData(out csName, out csCom, out db1, out db2, out db3, out db4);
                SetData(csName, value, db1, db2, db3, db4);
            }
        }
        //--------------------------------------------------------
        public AnPointCel(UIntPtr hHandle)
        {
            // A zero handle is ignored, so the wrapper keeps the handle left by its AnObject base.
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
    
    }
}
