/*
 * Exposes fields of a native record, reached through an opaque handle, as six read-only string
 * properties. Every property makes its own call to the single native entry point
 * anDbParticellaGetName, which fills six caller-supplied text buffers at once. The getter then
 * keeps just one of those buffers and discards the rest. Reading all six properties therefore
 * costs six native calls. If the native data changes between reads, values read one after another
 * may not match each other. A zero result from the native call makes a property return an empty
 * string.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AnJobs
{
    public class AnParticella : AnObject
    {
        /// <summary>
        /// Native reader for all six fields, whose int result the getters treat as success when
        /// nonzero. Each StringBuilder is marshaled as a writable buffer, and its capacity sets how
        /// many characters the native side is given.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anDbParticellaGetName",
                 ExactSpelling = true,
                 CharSet = CharSet.Unicode,
                 CallingConvention = CallingConvention.Cdecl)]
        private static extern int iPartGetName(UIntPtr hHandle,
                                               StringBuilder csbName,
                                               StringBuilder csbClasse,
                                               StringBuilder csbQualita,
                                               StringBuilder csbSN,
                                               StringBuilder csbSR,
                                               StringBuilder csbTipo);
        public string Name
        {
            get
            {
                string csRes = "";

                // All six buffers must be passed even though only the name is returned, because
                // the native signature fills every field. Each buffer gets a capacity of 50
                // characters.
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                int nRes = iPartGetName(m_hHandle, csbName,
                    csbClasse,
                    csbQualita,
                    csbSN,
                    csbSR,
                    csbTipo);            
                
                // On a zero result the buffer contents are ignored and the empty string set above
                // is returned, so a caller cannot tell a failed read from an empty name.
                if (nRes != 0) csRes = csbName.ToString();
                
                return csRes;
            }
        }

        public string Classe
        {
            get
            {
                string csRes = "";

                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                int nRes = iPartGetName(m_hHandle, csbName,
                    csbClasse,
                    csbQualita,
                    csbSN,
                    csbSR,
                    csbTipo);

                // Same full call as Name; only the second buffer is kept, and a zero result gives
                // an empty string.
                if (nRes != 0) csRes = csbClasse.ToString();

                return csRes;
            }
        }

        public string Qualita
        {
            get
            {
                string csRes = "";

                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                int nRes = iPartGetName(m_hHandle, csbName,
                    csbClasse,
                    csbQualita,
                    csbSN,
                    csbSR,
                    csbTipo);

                // Same full call; only the third buffer is kept.
                if (nRes != 0) csRes = csbQualita.ToString();

                return csRes;
            }
        }


        public string SN
        {
            get
            {
                string csRes = "";

                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                int nRes = iPartGetName(m_hHandle, csbName,
                    csbClasse,
                    csbQualita,
                    csbSN,
                    csbSR,
                    csbTipo);

                // Same full call; only the fourth buffer is kept.
                if (nRes != 0) csRes = csbSN.ToString();

                return csRes;
            }
        }

        public string SR
        {
            get
            {
                string csRes = "";

                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                int nRes = iPartGetName(m_hHandle, csbName,
                    csbClasse,
                    csbQualita,
                    csbSN,
                    csbSR,
                    csbTipo);

                // Same full call; only the fifth buffer is kept.
                if (nRes != 0) csRes = csbSR.ToString();

                return csRes;
            }
        }

        public string Tipo
        {
            get
            {
                string csRes = "";

                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                int nRes = iPartGetName(m_hHandle, csbName,
                    csbClasse,
                    csbQualita,
                    csbSN,
                    csbSR,
                    csbTipo);

                // Same full call; only the sixth buffer is kept.
                if (nRes != 0) csRes = csbTipo.ToString();

                return csRes;
            }
        }


        /// <summary>
        /// Stores the handle exactly as given, zero included, with no check. No native call happens
        /// until a property is read.
        /// </summary>
        public AnParticella(UIntPtr hHandle)
        {
            m_hHandle = hHandle;
        }
    }

}
